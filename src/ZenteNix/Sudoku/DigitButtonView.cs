/*
 * A Button bound to one digit, whose look is driven by the Animator's integer parameters for UI
 * state and guess state. On Start it pushes its serialized digit into each child SymbolSprite, so
 * they draw that digit's sprite. It can also spawn a completion effect as its child.
 */
using ZenteNix.UnityExtensions;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class DigitButtonView : Button
    {
        [SerializeField]
        private SymbolSprite[] digitSprites;
        [SerializeField]
        private GameObject completedNumberFeedback;

        /// <summary>
        /// Set in the inspector; NumberPickerView and AnnotationPanelView report this value as the
        /// picked digit.
        /// </summary>
        [SerializeField]
        private int digit;

        public int Digit
        {
            get
            {
                return digit;
            }
        }

        public UIState CurrentUIState
        {
            set
            {
                // The enum's integer value is written to the parameter; the write is skipped when
                // Animator is null.
                if (Animator != null)
                {
                    Animator.SetInteger("CurrentUIState", (int)value);
                }
            }
        }

        public GuessState CurrentGuessState
        {
            set
            {
                if (Animator != null)
                {
                    Animator.SetInteger("CurrentGuessState", (int)value);
                }
            }
        }

        public void PlayCompletedScopeFeedback()
        {
            if (completedNumberFeedback != null)
            {
                completedNumberFeedback.InstantiateChild(gameObject);
            }
        }
        
        private void Start()
        {
            // Runs on Start, so the sprites show the inspector digit without any code setting it.
            foreach (var sprite in digitSprites)
            {
                sprite.Digit = digit;
            }
        }
    }
}
