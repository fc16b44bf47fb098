/*
 * Shows one button per digit and reports taps as DigitPicked. Grid, SelectedCellIndex and
 * HighlightedDigit call Refresh only when the value actually changes. Refresh has two modes,
 * signalled through the Animator's Selecting flag. With a cell selected, it disables each digit
 * that is completed or has already failed in that cell and shows the rest Selected. With no
 * selection, it shows only the highlighted digit as Selected and gives completed digits the
 * Completed guess state.
 */
using System;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    public class NumberPickerView : MonoBehaviour
    {
        [SerializeField]
        private DigitButtonView[] digitButtons;

        private Animator animator;
        private Grid grid;

        /// <summary>
        /// -1 means no cell is selected and switches Refresh to its highlight mode.
        /// </summary>
        private int selectedCellIndex = -1;
        /// <summary>
        /// Starts at 0, which matches no button, because button i is compared with HighlightedDigit
        /// - 1.
        /// </summary>
        private int highlightedDigit;

        public NumberPickerView()
        {
            DigitPicked += delegate {};
        }

        public Action<NumberPickerView, int> DigitPicked { get; set; }

        public Grid Grid
        {
            get
            {
                return grid;
            }
            set
            {
                if (grid != value)
                {
                    grid = value;

                    Refresh();
                }
            }
        }

        public int SelectedCellIndex
        {
            get
            {
                return selectedCellIndex;
            }
            set
            {
                if (selectedCellIndex != value)
                {
                    selectedCellIndex = value;

                    Refresh();
                }
            }
        }

        public int HighlightedDigit
        {
            get
            {
                return highlightedDigit;
            }
            set
            {
                if (highlightedDigit != value)
                {
                    highlightedDigit = value;

                    Refresh();
                }
            }
        }

        public void Refresh()
        {
            // Both branches read grid and animator, so a Grid must be assigned and Awake must have
            // run before Refresh.
            if (selectedCellIndex != -1)
            {
                animator.SetBool("Selecting", true);

                for (var i = 0; i < digitButtons.Length; i++)
                {
                    // The completion check comes first, so a digit that is both completed and
                    // failed in this cell shows Completed.
                    if (grid.HasCompletedDigit(i + 1))
                    {
                        digitButtons[i].CurrentUIState = UIState.Disabled;
                        digitButtons[i].CurrentGuessState = GuessState.Completed;
                    }
                    else if (grid.Cells[selectedCellIndex].FailedGuesses.Contains(i + 1))
                    {
                        digitButtons[i].CurrentUIState = UIState.Disabled;
                        digitButtons[i].CurrentGuessState = GuessState.Attempted;
                    }
                    else
                    {
                        digitButtons[i].CurrentUIState = UIState.Selected;
                        digitButtons[i].CurrentGuessState = GuessState.Default;
                    }
                }
            }
            else
            {
                animator.SetBool("Selecting", false);

                for (var i = 0; i < digitButtons.Length; i++)
                {
                    // HighlightedDigit 4 marks digitButtons[3] Selected and leaves the rest
                    // Enabled; 0 selects none.
                    digitButtons[i].CurrentUIState = i == HighlightedDigit - 1 ? UIState.Selected : UIState.Enabled;
                    digitButtons[i].CurrentGuessState = grid.HasCompletedDigit(i + 1) ? GuessState.Completed : GuessState.Default;
                }
            }
        }

        public void PlayCompletedScopeFeedback(int digit)
        {
            // The digit is 1-based, so digit 1 plays on digitButtons[0].
            digitButtons[digit - 1].PlayCompletedScopeFeedback();
        }

        private void Awake()
        {
            foreach (var button in digitButtons)
            {
                button.Touched += OnDigitButtonTouched;
            }

            animator = GetComponent<Animator>();
        }

        private void OnDigitButtonTouched(Button sender)
        {
            DigitPicked(this, (sender as DigitButtonView).Digit);
        }
    }
}
