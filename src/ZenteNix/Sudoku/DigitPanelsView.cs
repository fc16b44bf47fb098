/*
 * Combines the number picker and the annotation panel into one view and relays their events
 * outward with itself as the sender. Each set of Grid and SelectedCellIndex is pushed to both
 * children, even when the value is unchanged; the children refresh only on a real change. Awake
 * caches the Animator and subscribes to the children and to the annotation toggle button. Touching
 * the toggle plays a tap, flips AnnotationsOpen, which drives the Animator's Open flag, and raises
 * AnnotationsOpenStateChanged. HighlightedDigit lives only in the number picker.
 */
using System;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    public class DigitPanelsView : MonoBehaviour
    {
        [SerializeField]
        private NumberPickerView numberPicker;
        [SerializeField]
        private AnnotationPanelView annotationPanel;
        [SerializeField]
        private Button annotationToggleButton;
        [SerializeField]
        private SoundBank soundBank;

        private Animator animator;
        private Grid grid;
        /// <summary>
        /// -1 means no selection, the same sentinel the child views use.
        /// </summary>
        private int selectedCellIndex = -1;
        private bool annotationsOpen;

        /// <summary>
        /// Empty handlers let each relay invoke its event without a null check.
        /// </summary>
        public DigitPanelsView()
        {
            NumberPickerDigitPicked += delegate {};
            AnnotationPicked += delegate {};
            UndoAnnotationSelected += delegate {};
            RedoAnnotationSelected += delegate { };
            ClearAnnotationSelected += delegate { };
            AnnotationsOpenStateChanged += delegate { };
        }

        public Action<DigitPanelsView, int> NumberPickerDigitPicked { get; set; }

        public Action<DigitPanelsView, int> AnnotationPicked { get; set; }

        public Action<DigitPanelsView> UndoAnnotationSelected { get; set; }

        public Action<DigitPanelsView> RedoAnnotationSelected { get; set; }

        public Action<DigitPanelsView> ClearAnnotationSelected { get; set; }

        public Action<DigitPanelsView> AnnotationsOpenStateChanged { get; set; }


        public Grid Grid
        {
            get
            {
                return grid;
            }

            set
            {
                grid = value;

                numberPicker.Grid = grid;
                annotationPanel.Grid = grid;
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
                selectedCellIndex = value;

                numberPicker.SelectedCellIndex = selectedCellIndex;
                annotationPanel.SelectedCellIndex = selectedCellIndex;
            }
        }

        public int HighlightedDigit
        {
            get
            {
                return numberPicker.HighlightedDigit;
            }
            set
            {
                numberPicker.HighlightedDigit = value;
            }
        }
        public bool AnnotationsOpen
        {
            get
            {
                return annotationsOpen;
            }
            set
            {
                annotationsOpen = value;

                // The Animator is fetched only in Awake, so this setter needs Awake to have run
                // first.
                animator.SetBool("Open", annotationsOpen);
            }
        }

        /// <summary>
        /// The child setters refresh only when a value changes, so a change inside the same Grid
        /// object needs this explicit call.
        /// </summary>
        public void Refresh()
        {
            numberPicker.Refresh();
            annotationPanel.Refresh();
        }
        public void PlayCompletedScopeFeedback(int digit)
        {
            numberPicker.PlayCompletedScopeFeedback(digit);
        }

        private void Awake()
        {
            animator = GetComponent<Animator>();

            numberPicker.DigitPicked += OnNumberPickerDigitPicked;
            annotationPanel.DigitPicked += OnAnnotationPanelDigitPicked;
            annotationPanel.UndoAnnotationSelected += OnUndoAnnotationSelected;
            annotationPanel.ClearAnnotationSelected += OnClearAnnotationSelected;
            annotationPanel.RedoAnnotationSelected += OnRedoAnnotationSelected;

            annotationToggleButton.Touched += OnAnnotationToggleTouched;
        }

        private void OnNumberPickerDigitPicked(NumberPickerView sender, int digit)
        {
            // Only events from the configured picker are forwarded.
            if (sender == numberPicker)
            {
                NumberPickerDigitPicked(this, digit);
            }
        }

        private void OnAnnotationPanelDigitPicked(AnnotationPanelView sender, int digit)
        {
            if (sender == annotationPanel)
            {
                AnnotationPicked(this, digit);
            }
        }

        /// <summary>
        /// Undo, clear and redo are forwarded without a sender check.
        /// </summary>
        private void OnUndoAnnotationSelected(AnnotationPanelView sender)
        {
            UndoAnnotationSelected(this);
        }

        private void OnClearAnnotationSelected(AnnotationPanelView sender)
        {
            ClearAnnotationSelected(this);
        }

        private void OnRedoAnnotationSelected(AnnotationPanelView sender)
        {
            RedoAnnotationSelected(this);
        }

        private void OnAnnotationToggleTouched(Button sender)
        {
            soundBank.Play("ui_tap");
            // Goes through the property rather than the field, so the Animator's Open flag follows
            // the new value.
            AnnotationsOpen = !AnnotationsOpen;

            AnnotationsOpenStateChanged(this);
        }
    }
}
