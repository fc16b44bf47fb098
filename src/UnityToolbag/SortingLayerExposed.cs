/*
 * Declares an empty property attribute and an empty component that appears under a custom Add
 * Component menu path.
 */
using UnityEngine;

namespace UnityToolbag
{
    public class SortingLayerAttribute : PropertyAttribute
    {
    }

    [AddComponentMenu("UnityToolbag/Sorting Layer Exposed")]
    public class SortingLayerExposed : MonoBehaviour
    {
    }
}
