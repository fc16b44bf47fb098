using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    /// <summary>
    /// A component that plays the feedback for a completed scope and removes itself when done.
    /// </summary>
    public class CompletedScopeFeedbackView : MonoBehaviour
    {
        /// <summary>
        /// Starts this instance.
        /// </summary>
        /// <returns>IEnumerator.</returns>
        private IEnumerator Start()
        {
            // Destroys the object after the current layer-0 state has played through once, at
            // normalizedTime 1.
            var animator = GetComponent<Animator>();
            do
            {
                // Yield first, so the state is read only after the animator has updated.
                yield return 0;
                // Without an Animator, the object is removed after a single frame.
                if (animator == null) { break; }
            } while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f);
            Destroy(gameObject);
        }
    }
}
