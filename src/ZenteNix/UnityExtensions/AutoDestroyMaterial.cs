using UnityEngine;

namespace ZenteNix.UnityExtensions
{
    /// <summary>
    /// AutoDestroyMaterial destroys the renderer's material instance when this object is destroyed.
    /// </summary>
    /// <remarks>
    /// Instances of materials created by objects with Renderer components are not destroyed when exiting play mode. This script fixes that.
    /// </remarks>
    public class AutoDestroyMaterial : MonoBehaviour
    {
        /// <summary>
        /// Attach an instance of AutoDestroyMaterial to the given GameObject.
        /// </summary>
        /// <param name="go">The go.</param>
        /// <returns>GameObject.</returns>
        public static GameObject Attach(GameObject go)
        {
            // Do nothing when go is null or it doesn't have a Renderer.
            if (go != null && go.renderer != null && go.GetComponent<AutoDestroyMaterial>() == null)
            {
                // At most one instance per object, so repeated calls add nothing.
                go.AddComponent<AutoDestroyMaterial>();
            }

            // Returns the input for chaining. A null input comes back as null.
            return go;
        }

        /// <summary>
        /// Called when this object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (renderer != null)
            {
                // Reading material returns this renderer's own copy, creating one if none exists.
                // That copy is destroyed with the object.
                DestroyImmediate(renderer.material);
            }
        }
    }
}
