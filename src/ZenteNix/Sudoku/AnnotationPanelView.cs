/*
 * Drives the annotation panel, where the digit buttons mark candidates for the selected cell and
 * three utility buttons offer undo, clear and redo. Setting Grid or SelectedCellIndex to a new
 * value calls Refresh. Refresh marks a digit button Selected where the selected cell already has
 * that annotation. It disables every digit button when there is no grid or no selection, and
 * enables undo and redo from the grid's stacks. Awake subscribes to each button's Touched event.
 * Digit touches go out as DigitPicked with the button's digit, and utility touches go out only
 * while that button is Selectable.
 */
using System;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    public class AnnotationPanelView : MonoBehaviour
    {
        [SerializeField]
        private DigitButtonView[] buttons;
        [SerializeField]
        private AnnotationUtilityButton undoButton;
        [SerializeField]
        private AnnotationUtilityButton clearButton;
        [SerializeField]
        private AnnotationUtilityButton redoButton;

        private Grid grid;
        /// <summary>
        /// -1 means no cell is selected; Refresh checks it before indexing grid.Cells.
        /// </summary>
        private int selectedCellIndex = -1;

        /// <summary>
        /// Empty handlers let the events be invoked without a null check, even when nothing has
        /// subscribed.
        /// </summary>
        public AnnotationPanelView()
        {
            DigitPicked += delegate {};
            UndoAnnotationSelected += delegate {};
            RedoAnnotationSelected += delegate {};
            ClearAnnotationSelected += delegate {};
        }

        public Action<AnnotationPanelView, int> DigitPicked { get; set; }

        public Action<AnnotationPanelView> UndoAnnotationSelected { get; set; }

        public Action<AnnotationPanelView> RedoAnnotationSelected { get; set; }

        public Action<AnnotationPanelView> ClearAnnotationSelected { get; set; }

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

        public void Refresh()
        {
            // Toggle buttons
            if (grid != null && selectedCellIndex != -1)
            {
                var selectedCell = grid.Cells[selectedCellIndex];

                for (var i = 0; i < buttons.Length; i++)
                {
                    // Button i stands for digit i + 1, so buttons must be ordered by digit; for
                    // example, buttons[0] reflects annotation 1.
                    buttons[i].CurrentUIState = selectedCell.HasAnnotation(i + 1) ? UIState.Selected : UIState.Enabled;
                }

                clearButton.Selectable = selectedCell.Annotations.Count > 0;
            }
            else
            {
                foreach (var digitButton in buttons)
                {
                    digitButton.CurrentUIState = UIState.Disabled;
                }
            }

            // Undo and redo depend only on the grid, so they update even when no cell is selected.
            if (grid != null)
            {
                undoButton.Selectable = grid.UndoStack.Count > 0;
                redoButton.Selectable = grid.RedoStack.Count > 0;
            }
        }

        private void Awake()
        {
            foreach (var button in buttons)
            {
                button.Touched += OnDigitButtonTouched;
            }

            undoButton.Touched += OnUndoButtonTouched;
            clearButton.Touched += OnClearButtonTouched;
            redoButton.Touched += OnRedoButtonTouched;
        }

        private void OnDigitButtonTouched(Button sender)
        {
            // The cast holds because only the DigitButtonView entries of buttons are wired to this
            // handler.
            DigitPicked(this, (sender as DigitButtonView).Digit);
        }

        private void OnUndoButtonTouched(Button sender)
        {
            // A touch on a utility button that is not Selectable is ignored and raises nothing.
            if ((sender as AnnotationUtilityButton).Selectable)
            {
                UndoAnnotationSelected(this);
            }
        }

        private void OnClearButtonTouched(Button sender)
        {
            if ((sender as AnnotationUtilityButton).Selectable)
            {
                ClearAnnotationSelected(this);
            }
        }

        private void OnRedoButtonTouched(Button sender)
        {
            if ((sender as AnnotationUtilityButton).Selectable)
            {
                RedoAnnotationSelected(this);
            }
        }
    }
}
