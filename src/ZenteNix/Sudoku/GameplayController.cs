/*
 * Drives play on a Sudoku board. In Awake it wires input events from the grid view and digit
 * panels. It checks picked digits against cell solutions, records annotation edits on the grid's
 * undo and redo stacks, and raises Completed once every cell's guess matches its solution. Solving
 * a cell strips that digit's annotations from the cells it influences and prunes stack actions so
 * undo cannot bring them back. It then starts coroutines for scope feedback and for filling lone
 * empty cells. The Grid must be set before input arrives, isCompleted blocks further input, and
 * delays stop advancing while Paused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    public class GameplayController : MonoBehaviour
    {
        [SerializeField]
        private GridView gridView;

        [SerializeField]
        private DigitPanelsView digitPanels;

        [SerializeField]
        private SoundBank soundBank;

        /// <summary>
        /// Scaled by the running count of wrong guesses, so with the default of 5 the third wrong
        /// guess reports 15 seconds.
        /// </summary>
        [SerializeField]
        private float secondsPerWrongGuess = 5f;

        [SerializeField]
        private float autoSolveDelay = 0.6f;

        [SerializeField]
        private float completeDelay = 1.2f;

        /// <summary>
        /// Counts distinct wrong digits across the whole game; only Reset sets it back to zero.
        /// </summary>
        private int incorrectGuesses;
        private Grid grid;
        private bool isCompleted;
        private bool paused;

        public Grid Grid
        {
            get { return grid; }
            // Pushes the same instance to both views, so they render and edit one shared model.
            set { grid = value; gridView.Grid = value; digitPanels.Grid = value; }
        }

        public bool IsCompleted
        {
            get { return isCompleted; }
        }

        public bool Paused
        {
            get { return paused;  }
            set { paused = value;  }
        }

        public bool AnnotationsOpen
        {
            get { return digitPanels.AnnotationsOpen; }
            set { digitPanels.AnnotationsOpen = value; }
        }

        public int HighlightedDigit
        {
            get { return gridView.HighlightedDigit; }
            set { gridView.HighlightedDigit = value; digitPanels.HighlightedDigit = value; }
        }

        public Action Completed { get; set; }
        public Action<GameplayController> GuessedCorrectly { get; set; }
        public Action<GameplayController, float> GuessedIncorrectly { get; set; }
        public Action<GameplayController> AnnotationsOpenStateChanged { get; set; }
        public Action<GameplayController> HighlightedDigitChanged { get; set; }
        public Action<GameplayController> StateModified { get; set; }

        public GameplayController()
        {
            // Empty delegates keep every callback non-null, so events can be invoked without null
            // checks.
            Completed += delegate { };
            GuessedCorrectly += delegate { };
            GuessedIncorrectly += delegate { };
            AnnotationsOpenStateChanged += delegate { };
            HighlightedDigitChanged += delegate { };
            StateModified += delegate { };
        }

        /// <summary>
        /// Stops pending fills and a pending Completed, clears selection, highlight, wrong-guess
        /// count and completion so a new or reloaded grid starts fresh, then redraws.
        /// </summary>
        public void Reset()
        {
            this.StopAllCoroutines();
            this.HighlightedDigit = -1;
            this.gridView.SelectedCellIndex = -1;
            this.digitPanels.SelectedCellIndex = -1;
            this.incorrectGuesses = 0;

            this.isCompleted = false;
            this.paused = false;

            this.Refresh();
        }

        public void Refresh()
        {
            gridView.Refresh();
            digitPanels.Refresh();
        }

        public void PlayIncorrectFeedback(float seconds)
        {
            gridView.GetCellByIndex(gridView.SelectedCellIndex).PlayIncorrectFeedback(seconds);
        }

        private void Awake()
        {
            // Handlers are attached once, here in Awake, so nothing before Awake reaches this
            // controller.
            digitPanels.NumberPickerDigitPicked += this.OnNumberPickerDigitPicked;
            digitPanels.AnnotationPicked += this.OnAnnotationPicked;
            digitPanels.UndoAnnotationSelected += this.OnUndoAnnotationSelected;
            digitPanels.RedoAnnotationSelected += this.OnRedoAnnotationSelected;
            digitPanels.ClearAnnotationSelected += this.OnClearAnnotationSelected;
            digitPanels.AnnotationsOpenStateChanged += this.OnAnnotationsOpenStateChanged;
            gridView.CellPicked += this.OnCellPicked;
        }

        private void OnNumberPickerDigitPicked(DigitPanelsView sender, int pickedDigit)
        {
            if (isCompleted)
            {
                return;
            }

            // With a cell selected and the digit not yet fully placed, the pick counts as a guess;
            // otherwise it toggles the highlight. For example, picking 4 while 4 is highlighted
            // and no cell is selected sets the highlight to -1.
            if (this.gridView.SelectedCellIndex != -1 && !grid.HasCompletedDigit(pickedDigit)) // Current selected cell
            {
                var selectedCell = Grid.Cells[gridView.SelectedCellIndex];

                if (selectedCell.Solution == pickedDigit)
                {
                    this.GuessedCorrectly(this);
                    // Solving runs with auto-complete on, so any row, column or subgrid left with
                    // one empty cell is filled after a delay.
                    this.SolveCell(gridView.SelectedCellIndex, true);
                    this.gridView.SelectedCellIndex = -1;
                    this.HighlightedDigit = pickedDigit;
                    this.digitPanels.SelectedCellIndex = -1;

                    
                }
                // If this digit hasn't already been guessed, increment number of incorrect guesses and record it
                // as a failed guess
                else if (!selectedCell.FailedGuesses.Contains(pickedDigit))
                {
                    // Picking a digit that already failed in this cell skips this branch, so the
                    // penalty applies once per digit per cell.
                    this.incorrectGuesses++;
                    this.GuessedIncorrectly(this, incorrectGuesses * secondsPerWrongGuess);
                    selectedCell.FailedGuesses.Add(pickedDigit);
                    this.StateModified(this);
                    this.digitPanels.Refresh();

                    this.soundBank.Play("incorrect");
                }
            }
            else if (this.HighlightedDigit != pickedDigit)
            {
                this.HighlightedDigit = pickedDigit;
                this.HighlightedDigitChanged(this);
            }
            else
            {
                this.HighlightedDigit = -1;
                this.HighlightedDigitChanged(this);
            }
        }

        private void OnAnnotationPicked(DigitPanelsView sender, int pickedAnnotation)
        {
            if (isCompleted)
            {
                return;
            }

            if (this.gridView.SelectedCellIndex != -1)
            {
                // Any new edit discards the redo history.
                Grid.RedoStack.Clear();

                var cell = Grid.Cells[gridView.SelectedCellIndex];

                if (cell.HasAnnotation(pickedAnnotation))
                {
                    // The action is pushed before the cell changes, recording the direction of
                    // this edit.
                    Grid.UndoStack.Push(AnnotationAction.FromSingleRemove(gridView.SelectedCellIndex, pickedAnnotation));
                    cell.ClearAnnotation(pickedAnnotation);
                }
                else
                {
                    Grid.UndoStack.Push(AnnotationAction.FromSingleAdd(gridView.SelectedCellIndex, pickedAnnotation));
                    cell.SetAnnotation(pickedAnnotation);
                }

                this.soundBank.Play("edit_notation");
                this.StateModified(this);
                this.Refresh();
            }
        }

        private void OnUndoAnnotationSelected(DigitPanelsView sender)
        {
            if (isCompleted)
            {
                return;
            }

            if (Grid.UndoStack.Count > 0)
            {
                // Moved to RedoStack before undoing, so the same object can be redone later.
                var undoAction = Grid.UndoStack.Pop();
                Grid.RedoStack.Push(undoAction);
                undoAction.Undo(Grid);

                this.StateModified(this);
                this.Refresh();

                this.soundBank.Play("utility_notation");
            }
        }

        private void OnRedoAnnotationSelected(DigitPanelsView sender)
        {
            if (isCompleted)
            {
                return;
            }

            if (Grid.RedoStack.Count > 0)
            {
                var redoAction = Grid.RedoStack.Pop();
                Grid.UndoStack.Push(redoAction);
                redoAction.Redo(Grid);

                this.StateModified(this);
                this.Refresh();

                this.soundBank.Play("utility_notation");
            }
        }

        private void OnClearAnnotationSelected(DigitPanelsView sender)
        {
            if (isCompleted)
            {
                return;
            }

            if (gridView.SelectedCellIndex != -1)
            {
                var cell = Grid.Cells[gridView.SelectedCellIndex];

                // Clearing an empty annotation set pushes nothing, so the undo stack never holds
                // an empty clear.
                if (cell.Annotations.Count > 0)
                {
                    Grid.RedoStack.Clear();
                    Grid.UndoStack.Push(AnnotationAction.FromClear(gridView.SelectedCellIndex, cell));

                    cell.Annotations.Clear();
                    this.StateModified(this);
                    this.Refresh();

                    this.soundBank.Play("utility_notation");
                }
            }
        }

        private void OnAnnotationsOpenStateChanged(DigitPanelsView sender)
        {
            this.AnnotationsOpenStateChanged(this);
        }

        private void OnCellPicked(int cellIndex)
        {
            if (isCompleted)
            {
                return;
            }

            // A cell with a guess above zero counts as filled. Picking it toggles the highlight
            // for its digit instead of selecting it, so filled cells are never left selected.
            var digit = Grid.Cells[cellIndex].Guess;

            // Picking the already selected cell deselects it.
            if (this.gridView.SelectedCellIndex == cellIndex)
            {
                this.gridView.SelectedCellIndex = -1;
                this.digitPanels.SelectedCellIndex = -1;
            }
            else
            {
                if (digit > 0)
                {
                    this.gridView.SelectedCellIndex = -1;
                    this.digitPanels.SelectedCellIndex = -1;

                    if (this.HighlightedDigit != digit)
                    {
                        this.HighlightedDigit = digit;
                    }
                    else
                    {
                        this.HighlightedDigit = -1;
                    }
                }
                else
                {
                    this.gridView.SelectedCellIndex = cellIndex;
                    this.digitPanels.SelectedCellIndex = cellIndex;
                }
            }
        }

        private void SolveCell(int cellIndex, bool autoCompleteInScope)
        {
            var cell = Grid.Cells[cellIndex];

            // The guard makes solving a no-op for a cell that is already correct, including
            // auto-solve repeats.
            if (cell.Guess != cell.Solution)
            {
                cell.Guess = cell.Solution;
                // Drops every undo and redo action for this cell, since its annotations no longer
                // matter.
                RemoveStackActionsAtIndex(cellIndex);

                foreach (int influenceIndex in Grid.GetInfluences(cellIndex))
                {
                    var influenceCell = Grid.Cells[influenceIndex];
                    influenceCell.ClearAnnotation(cell.Solution);
                    // In influenced cells only the solved digit is stripped from stack actions,
                    // which keeps their other annotation history.
                    RemoveStackActionsAtIndex(influenceIndex, cell.Solution);
                }

                gridView.GetCellByIndex(cellIndex).PlaySolvedFeedback();
                StartCoroutine(PlayCompletedScopesFeedback(cellIndex));

                this.Refresh();

                if (autoCompleteInScope)
                {
                    StartCoroutine(SolveRemainingSingles(cellIndex));
                }

                this.StateModified(this);

                // On a full board this sets isCompleted and starts the delayed Completed.
                this.CheckComplete();

                this.soundBank.Play("correct");
            }
        }

        /// <summary>
        /// Scans every cell and returns at the first mismatch. isCompleted is set immediately, so
        /// input is blocked during the delay before Completed fires.
        /// </summary>
        private void CheckComplete()
        {
            foreach (var cell in Grid.Cells)
            {
                if (cell.Guess != cell.Solution)
                {
                    return;
                }
            }

            isCompleted = true;

            StartCoroutine(DispatchComplete(completeDelay));
        }

        private IEnumerator DispatchComplete(float delay)
        {
            yield return StartCoroutine(Delay(delay));
            this.Completed();
        }

        /// <summary>
        /// Rebuilds each stack from its reversed contents because a Stack enumerates top first and
        /// the constructor pushes in order. For a stack with A at the bottom and B on top,
        /// enumeration gives B,A; reversed that is A,B; pushing A then B puts B back on top.
        /// </summary>
        private void RemoveStackActionsAtIndex(int cellIndex, int specificAnnotation = -1)
        {
            // Put it in another collection to avoid exception about enumerating modified collections
            Grid.UndoStack = new Stack<AnnotationAction>(CullStackActions(Grid.UndoStack.Reverse(), cellIndex, specificAnnotation));
            Grid.RedoStack = new Stack<AnnotationAction>(CullStackActions(Grid.RedoStack.Reverse(), cellIndex, specificAnnotation));
        }

        /// <summary>
        /// Yields actions that do not match. With specificAnnotation -1, every action for the cell
        /// is dropped. With a digit, matching actions lose that digit in place and are kept only if
        /// others remain. For example, a clear record [3,5] culled for 5 becomes [3], while a
        /// single add of 5 is dropped.
        /// </summary>
        private IEnumerable<AnnotationAction> CullStackActions(IEnumerable<AnnotationAction> actions, int cellIndex, int specificAnnotation)
        {
            foreach (var action in actions)
            {
                if (!(action.CellIndex == cellIndex && (specificAnnotation == -1 || action.Annotations.Contains(specificAnnotation))))
                {
                    yield return action;
                }
                else if (specificAnnotation != -1)
                {
                    if (action.Annotations.Count > 1)
                    {
                        action.Annotations.Remove(specificAnnotation);
                        yield return action;
                    }
                }
            }
        }

        private IEnumerator SolveRemainingSingles(int cellIndex)
        {
            // Check each scope to see if there's exactly one empty cell. If so, that cell is also solved
            var scopes = new IEnumerable<int>[]
            {
                Grid.GetRow(Grid.GetRowFromIndex(cellIndex)),
                Grid.GetColumn(Grid.GetColumnFromIndex(cellIndex)),
                Grid.GetSubgrid(Grid.GetSubgridFromIndex(cellIndex))
            };

            var toSolve = new List<int>();

            foreach (var scopeIndices in scopes)
            {
                // -1 means no empty cell has been found yet. A second empty cell resets it and
                // stops the scan, so only scopes with exactly one gap are queued.
                int unsolved = -1;

                foreach (int scopeIndex in scopeIndices)
                {
                    if (Grid.Cells[scopeIndex].Guess <= 0)
                    {
                        if (unsolved == -1)
                        {
                            unsolved = scopeIndex;
                        }
                        else
                        {
                            unsolved = -1;
                            break;
                        }
                    }
                }

                if (unsolved != -1)
                {
                    // A cell that is the lone gap in several scopes is added more than once;
                    // SolveCell's guess check turns the repeats into no-ops.
                    toSolve.Add(unsolved);
                }
            }

            foreach (int index in toSolve)
            {
                yield return StartCoroutine(Delay(autoSolveDelay));
                // A selected cell filled here is deselected, as a cell holding a digit never stays
                // selected.
                if (this.gridView.SelectedCellIndex == index)
                {
                    this.gridView.SelectedCellIndex = -1;
                    this.digitPanels.SelectedCellIndex = -1;
                }
                // Passing false stops cells filled here from starting further cascades.
                this.SolveCell(index, false);
            }
        }

        private IEnumerator PlayCompletedScopesFeedback(int cellIndex)
        {
            var cellDigit = Grid.Cells[cellIndex].Solution;

            var row = Grid.GetRow(Grid.GetRowFromIndex(cellIndex));
            var column = Grid.GetColumn(Grid.GetColumnFromIndex(cellIndex));
            var subgrid = Grid.GetSubgrid(Grid.GetSubgridFromIndex(cellIndex));
            var empty = Enumerable.Empty<int>();

            // A scope is complete when none of its cells has a guess of zero or less.
            bool completedRow = !Grid.EnumerateCells(row).Any(x => x.Guess <= 0);
            bool completedColumn = !Grid.EnumerateCells(column).Any(x => x.Guess <= 0);
            bool completedSubgrid = !Grid.EnumerateCells(subgrid).Any(x => x.Guess <= 0);

            bool completedAllOfNumber = Grid.HasCompletedDigit(cellDigit);

            var allCells = (completedRow ? row : empty)
                .Concat(completedColumn ? column : empty)
                .Concat(completedSubgrid ? subgrid : empty)
                .Concat(completedAllOfNumber ? Grid.GetSolvedByDigit(cellDigit) : empty);

            // Groups the cells by distance from the solved cell and plays the groups nearest
            // first, 0.05 s apart. Distinct keeps a cell that lies in several completed scopes
            // from playing twice in one group.
            foreach (var distanceGroup in allCells.GroupBy(x => Grid.GetCellDistance(cellIndex, x)).OrderBy(x => x.Key))
            {
                foreach (var otherIndex in distanceGroup.Distinct())
                {
                    gridView.GetCellByIndex(otherIndex).PlayCompletedScopeFeedback();
                }
                // WaitForSeconds does not check paused, unlike Delay.
                yield return new WaitForSeconds(0.05f);
            }

            if (completedAllOfNumber)
            {
                digitPanels.PlayCompletedScopeFeedback(Grid.Cells[cellIndex].Solution);
            }
        }

        /// <summary>
        /// Adds Time.deltaTime each frame but adds zero while paused, so the wait stretches over
        /// pauses. A delay of zero or less finishes at once.
        /// </summary>
        private IEnumerator Delay(float delay)
        {
            if (delay > 0)
            {
                float elapsedTime = 0;
                while (elapsedTime < delay)
                {
                    yield return null;
                    elapsedTime += (paused ? 0 : Time.deltaTime);
                }
            }
        }
    }
}
