/*
 * Extension helpers for GameObjects: enumerating children, filtering components, cloning prefabs
 * while keeping their local transform, toggling colliders across a hierarchy, and reading or
 * writing a color. The generic InstantiateChild and the parentless Instantiate both delegate to
 * the GameObject InstantiateChild, which does the cloning. GetColor and SetColor look at a
 * TextMesh first, then a SpriteRenderer, then material properties. They attach AutoDestroyMaterial
 * before touching renderer.material, so the per-object material copy is destroyed along with the
 * object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenteNix.UnityExtensions
{
    /// <summary>
    /// Extension methods for the GameObject class.
    /// </summary>
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Returns an enumerator of the GameObject's immediate children.
        /// </summary>
        /// <param name="container">Container.</param>
        public static IEnumerable<GameObject> ImmediateChildren(this GameObject container)
        {
            // Runs lazily, and childCount is read again on every step, so children added or
            // removed during enumeration change how far it goes.
            for (int childIndex = 0; childIndex < container.transform.childCount; ++childIndex)
            {
                yield return container.transform.GetChild(childIndex).gameObject;
            }
        }

        /// <summary>
        /// Gets the components of type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection">The collection.</param>
        /// <returns>IEnumerable&lt;T&gt;.</returns>
        public static IEnumerable<T> ComponentsOfType<T>(this IEnumerable<GameObject> collection) where T : MonoBehaviour
        {
            foreach(var go in collection)
            {
                // Null entries are skipped; Unity's overloaded equality also treats destroyed
                // objects as null.
                if (go != null)
                {
                    var component = go.GetComponent<T>();
                    // Objects without a T are dropped, so the result can be shorter than the
                    // input, and only the first T on each object is returned.
                    if (component != null)
                    {
                        yield return component;
                    }
                }
            }
        }

        /// <summary>
        /// The reverse of ComponentsOfType: it maps components to their GameObjects and skips null
        /// components.
        /// </summary>
        public static IEnumerable<GameObject> GameObjects<T>(this IEnumerable<T> collection) where T : MonoBehaviour
        {
            foreach (var component in collection)
            {
                if (component != null)
                {
                    yield return component.gameObject;
                }
            }
        }

        /// <summary>
        /// Passes no parent, so the clone stays at the scene root.
        /// </summary>
        public static GameObject Instantiate(this GameObject prefab)
        {
            return prefab.InstantiateChild(null);
        }

        public static GameObject InstantiateChild(this GameObject prefab, GameObject parent)
        {
            if (prefab != null)
            {
                // Object.Instantiate copies the whole hierarchy together with its components.
                var instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
                if (parent != null)
                {
                    // Changing transform.parent keeps the world position, so the local values are
                    // copied from the prefab afterwards. For example, a prefab localPosition of
                    // (0,1,0) under an unrotated, unscaled parent at (5,0,0) places the clone at
                    // world (5,1,0).
                    instance.transform.parent = parent.transform;
                }

                instance.transform.localPosition = prefab.transform.localPosition;
                instance.transform.localRotation = prefab.transform.localRotation;
                instance.transform.localScale = prefab.transform.localScale;

                return instance;
            }
            return null;
        }

        /// <summary>
        /// If parent is left null, the clone is placed at the root; the method returns the first T
        /// found on the clone.
        /// </summary>
        public static T InstantiateChild<T>(this T prefab, GameObject parent = null) where T : MonoBehaviour
        {
            var instance = prefab.gameObject.InstantiateChild(parent);
            // This passes on the null that the GameObject overload returns for a null prefab.
            if (instance != null)
            {
                return instance.GetComponent<T>();
            }
            return null;
        }

        /// <summary>
        /// Sets the colliders on a gameObject and it's children/entire hierarchy to be enabled.
        /// </summary>
        /// <param name="go">G.</param>
        /// <param name="collidersEnabled">If set to <c>true</c> colliders enabled.</param>
        public static void SetCollidersEnabled(this GameObject go, bool collidersEnabled)
        {
            // The 3D and 2D collider shortcuts are checked separately, so an object with both has
            // both changed.
            if (go.collider != null)
            {
                go.collider.enabled = collidersEnabled;
            }

            if (go.collider2D != null)
            {
                go.collider2D.enabled = collidersEnabled;
            }

            // A depth-first recursion over the whole hierarchy, with each level's child count read
            // once before its loop.
            int numChildren = go.transform.childCount;
            for (int childIndex = 0; childIndex < numChildren; ++childIndex)
            {
                SetCollidersEnabled(go.transform.GetChild(childIndex).gameObject, collidersEnabled);
            }
        }

        /// <summary>
        /// Gets the color of the GameObject.
        /// </summary>
        /// <param name="go">The go.</param>
        /// <returns>Nullable&lt;Color&gt;.</returns>
        public static Color? GetColor(this GameObject go)
        {
            // Order of precedence: TextMesh color, then SpriteRenderer color, then the material's
            // _TintColor, then its _Color; null if none of these apply.
            var textMesh = go.GetComponent<TextMesh>();
            if (textMesh != null)
            {
                return textMesh.color;
            }

            if (go.renderer != null)
            {
                // The as-cast gives null for renderers that are not sprites, and those fall
                // through to the material lookup.
                var flatRenderer = go.renderer as SpriteRenderer;
                if (flatRenderer != null)
                {
                    return flatRenderer.color;
                }

                // Don't taint the original.
                AutoDestroyMaterial.Attach(go);

                // _TintColor is checked first, so it wins when a shader has both properties.
                if (go.renderer.material.HasProperty("_TintColor"))
                {
                    return go.renderer.material.GetColor("_TintColor");
                }
                else if (go.renderer.material.HasProperty("_Color"))
                {
                    return go.renderer.material.GetColor("_Color");
                }
            }

            // Also reached when a renderer exists but its material has neither color property.
            return null;
        }

        /// <summary>
        /// Sets the color on a GameObject.
        /// </summary>
        /// <param name="go">The go.</param>
        /// <param name="color">The color.</param>
        /// <param name="recursive">if set to <c>true</c> [recursive].</param>
        public static void SetColor(this GameObject go, Color color, bool recursive = false)
        {
            // A TextMesh takes precedence, and the renderer branch is skipped entirely when one is
            // present.
            var textMesh = go.GetComponent<TextMesh>();
            if (textMesh != null)
            {
                textMesh.color = color;
            }
            else if (go.renderer != null)
            {
                var flatRenderer = go.renderer as SpriteRenderer;
                // Only sprites still using the shared "Sprites-Default" material get their color
                // set directly; sprites with any other material go through the material copy.
                if (flatRenderer != null && flatRenderer.sharedMaterial.name == "Sprites-Default")
                {
                    // Shouldn't need to create a copy.
                    flatRenderer.color = color;
                }
                else
                {
                    // Don't taint the original.
                    AutoDestroyMaterial.Attach(go);

                    // Only one property is written, and _TintColor is preferred over _Color.
                    if (go.renderer.material.HasProperty("_TintColor"))
                    {
                        go.renderer.material.SetColor("_TintColor", color);
                    }
                    else if (go.renderer.material.HasProperty("_Color"))
                    {
                        go.renderer.material.SetColor("_Color", color);
                    }
                }
            }

            // Each child goes through the same precedence on its own, and children are colored
            // even when this object matched nothing.
            if (recursive)
            {
                int childCount = go.transform.childCount;
                for (int childIndex = 0; childIndex < childCount; ++childIndex)
                {
                    SetColor(go.transform.GetChild(childIndex).gameObject, color, recursive);
                }
            }
        }
    }
}
