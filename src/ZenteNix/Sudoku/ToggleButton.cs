/*
 * A tap-driven on/off switch whose look comes from an Animator. ToggledState refreshes only when
 * its value changes and only while the object is active. OnEnable refreshes, so a state set while
 * inactive shows up on re-enable. A tap flips the state, updates the Toggled parameter and raises
 * Toggled with the new value.
 */
using System;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    public class ToggleButton : MonoBehaviour
    {
        private Animator animator;
        private bool toggledState;

        public ToggleButton()
        {
            Toggled += delegate {};
        }

        public Action<ToggleButton, bool> Toggled { get; set; }

        public bool ToggledState
        {
            get
            {
                return toggledState;
            }
            set
            {
                if (toggledState != value)
                {
                    toggledState = value;
                    
                    // While inactive the refresh is deferred; OnEnable applies it later.
                    if (gameObject.activeInHierarchy)
                    {
                        Refresh();
                    }
                }
            }
        }

        public void Refresh()
        {
            if (animator != null)
            {
                // Play jumps straight to the named state, while a tap only sets the Toggled bool.
                animator.Play(toggledState ? "Enabled" : "Disabled");
                animator.SetBool("Toggled", toggledState);
            }
        }

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            Refresh();
        }

        /// <summary>
        /// Unity calls this when a press and release land on the same collider; the state flips
        /// without going through ToggledState.
        /// </summary>
        private void OnMouseUpAsButton()
        {
            toggledState = !toggledState;

            if (animator != null)
            {
                animator.SetBool("Toggled", toggledState);
            }

            Toggled(this, toggledState);
        }
    }
}
