using UnityEngine;

namespace ZenteNix.UnityExtensions
{
    /// <summary>
    /// Materials color passthrough script. Will set the object's material color to the given color value.
    /// </summary>
    public class MaterialColor : MonoBehaviour
    {
        [SerializeField]
        private Color color = Color.white;
        [SerializeField]
        private bool recursive;
        /// <summary>
        /// Forces the first LateUpdate to apply the colour even when it equals lastColor's default.
        /// </summary>
        private bool initialized;
        private Color lastColor;

        /// <summary>
        /// LateUpdate is called every frame, if the MonoBehaviour is enabled.
        /// </summary>
        private void LateUpdate()
        {
            // Reapplies only when the field changes. A colour set elsewhere stays until this field
            // is edited.
            if (!initialized || lastColor != color)
            {
                initialized = true;
                lastColor = color;

                gameObject.SetColor(color, recursive);
            }
        }
    }
}
