// Stand-in for the Unity engine's own work: the object lifecycle (Awake, OnEnable, Start, Update,
// LateUpdate, OnDestroy), messages, coroutines, copies of objects, frames of game time and mouse
// messages to 2D box colliders. The host (the example, the tests) drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> doomed = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int frame;
        private static bool wasDown;
        private static Collider2D hovered;
        private static Collider2D pressed;

        /// <summary>
        /// Every live object, in the order they were made.
        /// </summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return objects.ToArray(); }
        }

        /// <summary>
        /// Empties the scene and sets time, input and the social platform back to their start.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            frame = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Input.mousePosition = new Vector3();
            Input.mouseDown = false;
            Input.deviceOrientation = DeviceOrientation.Unknown;
            wasDown = false;
            hovered = pressed = null;
            AudioListener.volume = 1;
            Social.Active = null;
        }

        /// <summary>
        /// Sets where the mouse is, in screen units, and whether its button is held.
        /// </summary>
        public static void Mouse(Vector3 screenPosition, bool down)
        {
            Input.mousePosition = screenPosition;
            Input.mouseDown = down;
        }

        /// <summary>
        /// Sends a message to every component of every active object.
        /// </summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var component in Live())
            {
                Invoke(component, message, args);
            }
        }

        /// <summary>
        /// Runs one frame of the given step of game time.
        /// </summary>
        public static void Frame(float step)
        {
            frame++;
            Time.deltaTime = step;
            Time.time += step;
            foreach (var component in Live().OfType<MonoBehaviour>())
            {
                if (!component.started && component.awoken && component.enabled && component.gameObject.activeInHierarchy && !component.destroyed)
                {
                    component.started = true;
                    var routine = Invoke(component, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        StartCoroutine(component, routine, null);
                    }
                }
            }
            MouseMessages();
            Call("Update");
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.Owner.destroyed || !coroutine.Owner.gameObject.activeInHierarchy)
                {
                    coroutine.Stopped = true;
                }
                else if (!coroutine.Stopped && coroutine.Ready(frame))
                {
                    Step(coroutine);
                }
                if (coroutine.Stopped || coroutine.Done)
                {
                    coroutines.Remove(coroutine);
                }
            }
            Call("LateUpdate");
            foreach (var obj in doomed.ToArray())
            {
                DestroyNow(obj);
            }
            doomed.Clear();
        }

        internal static Component Attach(GameObject gameObject, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = gameObject;
            gameObject.components.Add(component);
            return component;
        }

        internal static void Activate(GameObject gameObject)
        {
            foreach (var component in gameObject.components.ToArray())
            {
                if (!gameObject.activeInHierarchy || component.destroyed)
                {
                    return;
                }
                if (!component.awoken)
                {
                    component.awoken = true;
                    Invoke(component, "Awake");
                }
                var behaviour = component as Behaviour;
                if (behaviour != null && behaviour.enabled && !behaviour.onEnabled)
                {
                    behaviour.onEnabled = true;
                    Invoke(component, "OnEnable");
                }
            }
            foreach (var child in gameObject.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject gameObject)
        {
            // Only the enable flag is cleared here, while Unity also calls OnDisable on each
            // enabled behaviour of the object and of its children when they go inactive.
            foreach (var component in gameObject.components)
            {
                component.onEnabled = false;
            }
            foreach (var child in gameObject.transform.children)
            {
                Deactivate(child.gameObject);
            }
        }

        internal static void Send(GameObject gameObject, string message, params object[] args)
        {
            foreach (var component in gameObject.components.ToArray())
            {
                Invoke(component, message, args);
            }
        }

        /// <summary>
        /// Calls the most derived method of that name and parameter count, private ones included;
        /// a component without one is skipped.
        /// </summary>
        internal static object Invoke(Component component, string name, params object[] args)
        {
            var type = component.GetType();
            MethodInfo method;
            if (!methods.TryGetValue((type, name), out method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= args.Length);
                }
                methods[(type, name)] = method;
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(component, args.Take(method.GetParameters().Length).ToArray());
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if ((object)obj != null && !doomed.Contains(obj))
            {
                doomed.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            var gameObject = obj as GameObject;
            if (gameObject != null)
            {
                foreach (var child in gameObject.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                // Only OnDestroy is sent here, while Unity calls OnDisable on the enabled
                // behaviours of an active object before OnDestroy when it is destroyed.
                foreach (var component in gameObject.components.Where(c => c.awoken))
                {
                    Invoke(component, "OnDestroy");
                }
                foreach (var component in gameObject.components)
                {
                    component.destroyed = true;
                }
                gameObject.transform.parent = null;
                objects.Remove(gameObject);
            }
            else if (obj is Component)
            {
                Invoke((Component)obj, "OnDestroy");
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Copies a GameObject with its children and components; references into the copied
        /// hierarchy point at the copies. The copy is a root and wakes as any new object.
        /// </summary>
        internal static Object Copy(Object original)
        {
            var component = original as Component;
            var source = component != null ? component.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(source, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            if (copy.activeInHierarchy)
            {
                Activate(copy);
            }
            return component != null ? (Object)map[component] : copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name + (map.Count == 0 ? "(Clone)" : ""));
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
            {
                map[component] = Attach(copy, component.GetType());
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parent = copy.transform;
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            return copy;
        }

        private static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            for (var type = source.GetType(); type != typeof(Component) && type != typeof(Transform); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                    {
                        // Values are mapped but not deep copied, so a List or a plain serializable
                        // class held in a field is shared by the original and the copy, while
                        // Unity's Instantiate gives the copy its own serialized lists and objects.
                        field.SetValue(copy, MapValue(field.GetValue(source), map));
                    }
                }
            }
        }

        private static object MapValue(object value, Dictionary<object, object> map)
        {
            object mapped;
            var array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(MapValue(copy.GetValue(i), map), i);
                }
                return copy;
            }
            return value != null && map.TryGetValue(value, out mapped) ? mapped : value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var coroutine = new Coroutine { Owner = owner, Routine = routine, Name = name };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, string name)
        {
            foreach (var coroutine in coroutines.Where(c => c.Owner == owner && (name == null || c.Name == name)))
            {
                coroutine.Stopped = true;
            }
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.Done = !coroutine.Routine.MoveNext();
            coroutine.Current = coroutine.Done ? null : coroutine.Routine.Current;
            coroutine.Frame = frame;
            var wait = coroutine.Current as WaitForSeconds;
            coroutine.ResumeAt = wait != null ? Time.time + wait.seconds : 0;
        }

        private static IEnumerable<Component> Live()
        {
            return objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToArray());
        }

        private static void Call(string message)
        {
            foreach (var component in Live().OfType<MonoBehaviour>())
            {
                if (component.started && component.enabled && !component.destroyed && component.gameObject.activeInHierarchy)
                {
                    Invoke(component, message);
                }
            }
        }

        /// <summary>
        /// Sends OnMouseEnter, OnMouseExit, OnMouseDown, OnMouseUp and OnMouseUpAsButton to the
        /// collider under the mouse: the one nearest the camera, then the one made last.
        /// </summary>
        private static void MouseMessages()
        {
            var point = Camera.main != null ? Camera.main.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition;
            // Only enabled BoxCollider2D components are hit-tested here, while Unity's mouse
            // messages also reach objects with other 2D and 3D colliders.
            var hit = Live().OfType<BoxCollider2D>()
                .Where(c => c.enabled && c.Contains(point))
                .OrderBy(c => c.transform.position.z).ThenByDescending(c => c.order)
                .FirstOrDefault();
            // Unity also sends OnMouseOver each frame the mouse rests on a collider and
            // OnMouseDrag while the pressed button is held, and this stub sends neither.
            if (hit != hovered)
            {
                if (hovered != null)
                {
                    Send(hovered.gameObject, "OnMouseExit");
                }
                hovered = hit;
                if (hit != null)
                {
                    Send(hit.gameObject, "OnMouseEnter");
                }
            }
            if (Input.mouseDown && !wasDown && hit != null)
            {
                pressed = hit;
                Send(hit.gameObject, "OnMouseDown");
            }
            if (!Input.mouseDown && wasDown && pressed != null)
            {
                var released = pressed;
                pressed = null;
                Send(released.gameObject, "OnMouseUp");
                if (released == hit)
                {
                    Send(released.gameObject, "OnMouseUpAsButton");
                }
            }
            wasDown = Input.mouseDown;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string Name;
        internal object Current;
        internal int Frame;
        internal float ResumeAt;
        internal bool Done;
        internal bool Stopped;

        internal bool Ready(int frame)
        {
            var inner = Current as Coroutine;
            return frame > Frame && Time.time >= ResumeAt && (inner == null || inner.Done || inner.Stopped);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        internal static bool mouseDown;

        public static Vector3 mousePosition { get; internal set; }

        public static DeviceOrientation deviceOrientation { get; set; }

        public static bool GetMouseButton(int button)
        {
            // Any button other than 0 always reads as not held here, while Unity also reports the
            // right and middle buttons as 1 and 2.
            return button == 0 && mouseDown;
        }
    }

    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown,
    }
}
