// Stand-in for the Unity engine's value types, attributes and built-in components that the game
// calls: maths, cameras, animators, audio, text, renderers, colliders and particles. Sounds and
// opened addresses are printed, so a run shows them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Here identity is the all-zero default struct, while Unity's Quaternion.identity has w
        /// set to 1, the rotation that turns nothing.
        /// </summary>
        public static readonly Quaternion identity = new Quaternion();
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1, 1, 1); }
        }

        public static bool operator ==(Color first, Color second)
        {
            return first.r == second.r && first.g == second.g && first.b == second.b && first.a == second.a;
        }

        public static bool operator !=(Color first, Color second)
        {
            return !(first == second);
        }
    }

    public static class Mathf
    {
        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static float Abs(float value)
        {
            return Math.Abs(value);
        }

        public static float Floor(float value)
        {
            return (float)Math.Floor(value);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public static class Application
    {
        /// <summary>
        /// The folder named by UNITY_PERSISTENT_DATA_PATH, else PersistentData in the working folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                path = string.IsNullOrEmpty(path) ? Path.GetFullPath("PersistentData") : path;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("[OpenURL] " + url);
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the Camera of the first active object in creation order, whatever its tag or
        /// enabled flag, while Unity's Camera.main looks only for an enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var gameObject in Engine.objects)
                {
                    var camera = gameObject.GetComponent<Camera>();
                    if (camera != null && gameObject.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// One screen unit is one world unit.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        /// <summary>
        /// Gives the point back unchanged in this stub, while Unity maps world points to pixel
        /// coordinates through the camera's transform and projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>
    /// Keeps the parameters it is given; the current state's time rises by one a second since the
    /// last state or parameter change. An event sends a message to the GameObject when a parameter
    /// takes a given value, as a clip's animation event would.
    /// </summary>
    public class Animator : Behaviour
    {
        [SerializeField]
        private List<(string parameter, object value, string message)> events = new List<(string, object, string)>();

        private readonly SortedDictionary<string, object> parameters = new SortedDictionary<string, object>();
        private float stateStart = Time.time;

        public IDictionary<string, object> Parameters
        {
            get { return parameters; }
        }

        public void AddEvent(string parameter, object value, string message)
        {
            events.Add((parameter, value, message));
        }

        public void SetBool(string name, bool value)
        {
            Set(name, value);
        }

        public void SetInteger(string name, int value)
        {
            Set(name, value);
        }

        public void Play(string stateName)
        {
            parameters["state"] = stateName;
            stateStart = Time.time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // The layer index is ignored here, and the time is raw seconds, while in Unity each
            // layer has its own state and normalizedTime counts plays of the clip, reaching 1
            // after one full play.
            return new AnimatorStateInfo { normalizedTime = Time.time - stateStart };
        }

        private void Set(string name, object value)
        {
            object old;
            if (parameters.TryGetValue(name, out old) && old.Equals(value))
            {
                return;
            }
            parameters[name] = value;
            stateStart = Time.time;
            foreach (var e in events.ToArray())
            {
                if (e.parameter == name && e.value.Equals(value))
                {
                    Engine.Send(gameObject, e.message);
                }
            }
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("[sound] " + clip.name + (AudioListener.volume == 0 ? " (muted)" : ""));
        }

        /// <summary>
        /// Does nothing in this stub, while Unity's Stop halts the source's playback.
        /// </summary>
        public void Stop()
        {
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string name, params string[] colorProperties)
        {
            this.name = name;
            foreach (var property in colorProperties)
            {
                colors[property] = Color.white;
            }
        }

        public bool HasProperty(string property)
        {
            return colors.ContainsKey(property);
        }

        public Color GetColor(string property)
        {
            return colors[property];
        }

        public void SetColor(string property, Color color)
        {
            colors[property] = color;
        }

        internal Material Copy()
        {
            var copy = new Material(name + " (Instance)");
            copy.colors = new Dictionary<string, Color>(colors);
            return copy;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        private Material instance;

        /// <summary>
        /// This renderer's own copy of the shared material, made on first read.
        /// </summary>
        public Material material
        {
            get
            {
                if (instance == null)
                {
                    instance = sharedMaterial.Copy();
                }
                return instance;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public SpriteRenderer()
        {
            sharedMaterial = new Material("Sprites-Default", "_Color");
        }
    }

    public class Collider : Behaviour
    {
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        /// <summary>
        /// Tests only the box's size and offset around the transform's position and ignores scale
        /// and rotation, which Unity's collider follows.
        /// </summary>
        internal bool Contains(Vector3 point)
        {
            var center = transform.position + new Vector3(offset.x, offset.y);
            return Math.Abs(point.x - center.x) <= size.x / 2 && Math.Abs(point.y - center.y) <= size.y / 2;
        }
    }

    /// <summary>
    /// Plays from the moment it is made for its duration, then stops.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        private readonly float startTime = Time.time;

        public bool isPlaying
        {
            get { return Time.time - startTime < duration; }
        }
    }
}
