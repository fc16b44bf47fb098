/*
 * Keeps a solved-feedback object alive until none of its particle systems are playing, checking
 * once per frame, and then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    /// <summary>
    /// A component that handles showing solved feedback to the player.
    /// </summary>
    public class SolvedFeedbackView : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem[] pfx;

        /// <summary>
        /// Unity runs an IEnumerator Start as a coroutine.
        /// </summary>
        private IEnumerator Start()
        {
            bool stillPlaying;
            do
            {
                // Because the yield comes before the check, the object always lives for at least
                // one frame.
                yield return 0;
                stillPlaying = false;
                // With an empty pfx array, stillPlaying stays false and the object is destroyed
                // after the first frame.
                foreach (var particleSystem in pfx)
                {
                    if (particleSystem.isPlaying)
                    {
                        stillPlaying = true;
                        break;
                    }
                }
            } while (stillPlaying);

            Destroy(gameObject);
        }
    }
}
