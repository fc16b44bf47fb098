/*
 * Draws one Sudoku cell model. Assigning a different Cell or CurrentState calls Refresh, which
 * copies the guess into the symbol sprite and the annotations into the annotation view, then sets
 * the Animator's "Solved" bool and "SecondaryState" integer. The three Play methods clone
 * serialized feedback prefabs as children of this cell. Awake caches the Animator that Refresh
 * depends on, so a cell should be assigned only after Awake has run.
 */
using UnityEngine;
using ZenteNix.UnityExtensions;

namespace ZenteNix.Sudoku
{
    /// <summary>
    /// A component that handles displaying of a cell in Unity.
    /// </summary>
    public class CellView : MonoBehaviour
    {
        /// <summary>
        /// Inspector-assigned references. Refresh uses solvedSymbol and annotationView without null
        /// checks, while the feedback prefabs are optional and are checked before use.
        /// </summary>
        [SerializeField]
        private SymbolSprite solvedSymbol;
        [SerializeField]
        private CellAnnotationView annotationView;
        [SerializeField]
        private IncorrectFeedbackView incorrectFeedback;
        [SerializeField]
        private SolvedFeedbackView correctFeedback;
        [SerializeField]
        private CompletedScopeFeedbackView completedScopeFeedback;

        /// <summary>
        /// Set in Awake and null until then, so Refresh must not run with a non-null cell before
        /// Awake.
        /// </summary>
        private Animator animator;
        private Cell cell;
        private UIState currentState;

        #region Properties

        /// <summary>
        /// Gets or sets the cell.
        /// </summary>
        public Cell Cell
        {
            get { return this.cell; }
            set
            {
                // Reference comparison, so assigning the same cell again does not redraw.
                if (this.cell != value)
                {
                    this.cell = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the current state.
        /// </summary>
        public UIState CurrentState
        {
            get { return this.currentState; }
            set
            {
                if (this.currentState != value)
                {
                    this.currentState = value;
                    Refresh();
                }
            }
        }

        #endregion

        /// <summary>
        /// Redraws the cell.
        /// </summary>
        public void Refresh()
        {
            if (this.cell != null)
            {
                // A guess of 0 means the cell is empty, which is why "Solved" below is Guess > 0;
                // for example, Guess 5 gives true and Guess 0 gives false.
                solvedSymbol.Digit = cell.Guess;
                annotationView.ShowAnnotations(cell.Annotations);

                animator.SetBool("Solved", cell.Guess > 0);
                // Maps the state to an integer for the Animator: Hinted is 1, Highlighted is 2,
                // Selected is 3, and any other state, Default included, is 0.
                switch (currentState)
                {
                    case UIState.Hinted:
                        animator.SetInteger("SecondaryState", 1);
                        break;
                    case UIState.Highlighted:
                        animator.SetInteger("SecondaryState", 2);
                        break;
                    case UIState.Selected:
                        animator.SetInteger("SecondaryState", 3);
                        break;
                    default:
                        animator.SetInteger("SecondaryState", 0);
                        break;
                }
            }
        }

        /// <summary>
        /// Plays the incorrect feedback.
        /// </summary>
        /// <param name="addedTime">The added time.</param>
        public void PlayIncorrectFeedback(float addedTime)
        {
            // A null prefab means no feedback is configured, and the call does nothing.
            if (incorrectFeedback != null)
            {
                // The clone is parented to this cell's GameObject, and the prefab itself is left
                // unchanged.
                IncorrectFeedbackView newFeedback = incorrectFeedback.InstantiateChild<IncorrectFeedbackView>(gameObject);
                newFeedback.Formatter.SetText(addedTime);
                // The time text is always set, but it is shown only when addedTime is positive, so
                // 0 or a negative value hides it.
                newFeedback.Formatter.Visible = addedTime > 0f;
            }
        }

        /// <summary>
        /// Plays the solved feedback.
        /// </summary>
        public void PlaySolvedFeedback()
        {
            if (correctFeedback != null)
            {
                // The clone is not stored here; what happens to it afterwards depends on its own
                // component.
                correctFeedback.InstantiateChild<SolvedFeedbackView>(gameObject);
            }
        }

        /// <summary>
        /// Plays the completed scope feedback.
        /// </summary>
        public void PlayCompletedScopeFeedback()
        {
            if (completedScopeFeedback != null)
            {
                completedScopeFeedback.InstantiateChild<CompletedScopeFeedbackView>(gameObject);
            }
        }

        /// <summary>
        /// Called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            // GetComponent returns null when no Animator is attached, and Refresh dereferences
            // this field whenever a cell is set.
            this.animator = GetComponent<Animator>();
        }
    }
}
