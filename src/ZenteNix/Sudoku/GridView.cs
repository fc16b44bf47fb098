using System;
using System.Linq;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    /// <summary>
    /// Provides a UI for playing a game of Sudoku.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public class GridView : MonoBehaviour
    {
        [SerializeField]
        private CellView[] cells;
        private Grid grid;
        /// <summary>
        /// -1 means no cell is selected. GetCellByIndex maps it to null.
        /// </summary>
        private int selectedCellIndex = -1;
        /// <summary>
        /// -1 turns highlighting off. Any other value, 0 included, is compared with cell guesses.
        /// </summary>
        private int highlightedDigit = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridView"/> class.
        /// </summary>
        public GridView()
        {
            // A no-op subscriber lets CellPicked be invoked without a null check.
            CellPicked += _ => { };
        }

        #region Properties

        /// <summary>
        /// Gets the cells.
        /// </summary>
        public CellView[] Cells
        {
            get { return this.cells; }
        }

        /// <summary>
        /// Gets or sets the grid model.
        /// </summary>
        public Grid Grid
        {
            get { return this.grid; }
            set
            {
                if (this.grid != value)
                {
                    this.grid = value;
                    // Cells are mapped before Refresh so each view holds its model cell when
                    // states are applied.
                    MapCells();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the highlighted digit.
        /// </summary>
        public int HighlightedDigit
        {
            get { return this.highlightedDigit; }
            set
            {
                if (highlightedDigit != value)
                {
                    this.highlightedDigit = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the selected cell.
        /// </summary>
        public int SelectedCellIndex
        {
            get { return selectedCellIndex; }
            set
            {
                if (this.selectedCellIndex != value)
                {
                    this.selectedCellIndex = value;
                    Refresh();
                }
            }
        }

        public Action<int> CellPicked { get; set; }

        #endregion

        /// <summary>
        /// Gets the cell view by its index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>CellView.</returns>
        public CellView GetCellByIndex(int index)
        {
            // Only -1 means no cell. Any other out-of-range index throws.
            return index == -1 ? null : Cells[index];
        }

        /// <summary>
        /// Refreshes the grid.
        /// </summary>
        public void Refresh()
        {
            // Walks the nine subgrids. Each cell's state is set while its subgrid is visited.
            for (int consIndex = 0; consIndex < 9; consIndex++)
            {
                bool digitFoundInSet = false;
                // First pass: checks whether this subgrid already holds the highlighted digit. If
                // not, its other cells are shown as hinted.
                if (highlightedDigit != -1)
                {
                    foreach (var cell in this.grid.EnumerateCells(this.grid.GetSubgrid(consIndex)))
                    {
                        if (cell.Guess == highlightedDigit)
                        {
                            digitFoundInSet = true;
                            break;
                        }
                    }
                }

                foreach (int index in this.grid.GetSubgrid(consIndex))
                {
                    // Priority is selected, then highlighted, then hinted. A selected cell holding
                    // the highlighted digit shows as Selected.
                    if (index == selectedCellIndex)
                    {
                        cells[index].CurrentState = UIState.Selected;
                    }
                    else if (highlightedDigit != -1 && grid.Cells[index].Guess == highlightedDigit)
                    {
                        cells[index].CurrentState = UIState.Highlighted;
                    }
                    else if (highlightedDigit != -1 && !digitFoundInSet)
                    {
                        cells[index].CurrentState = UIState.Hinted;
                    }
                    else
                    {
                        cells[index].CurrentState = UIState.Default;
                    }

                    // The CurrentState setter redraws only on change. This call also redraws cells
                    // whose state stayed the same but whose guess changed.
                    cells[index].Refresh();
                }
            }
        }

        /// <summary>
        /// The grid's own collider takes the touch: the cell view nearest to it (x and y) is picked.
        /// </summary>
        private void OnMouseUpAsButton()
        {
            var point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            CellPicked(Enumerable.Range(0, cells.Length).OrderBy(i => new Vector3(cells[i].transform.position.x - point.x, cells[i].transform.position.y - point.y, 0).sqrMagnitude).First());
        }

        /// <summary>
        /// Maps the cell models to views.
        /// </summary>
        private void MapCells()
        {
            // Pairs views with model cells in order and stops at the shorter sequence. Extra views
            // keep their previous cell.
            using (var viewCellEnumerator = this.cells.Cast<CellView>().GetEnumerator())
            using (var modelCellEnumerator = this.grid.Cells.Cast<Cell>().GetEnumerator())
            {
                while (viewCellEnumerator.MoveNext() && modelCellEnumerator.MoveNext())
                {
                    viewCellEnumerator.Current.Cell = modelCellEnumerator.Current;
                }
            }
        }
    }
}
