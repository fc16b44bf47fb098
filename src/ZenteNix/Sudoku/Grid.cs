/*
 * Holds a 9x9 sudoku board as a flat array of 81 cells in row-major order, plus undo and redo
 * stacks of annotation actions, all serialized through DataContract. Helpers convert flat indices
 * to rows, columns and 3x3 boxes. Enumerators yield the indices of a row, a column, a box or a
 * cell's peers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ZenteNix.Sudoku {
	[DataContract]
	public class Grid {

		[DataMember]
		private Cell[] cells;

		[DataMember]
		private Stack<AnnotationAction> undoStack = new Stack<AnnotationAction>();

		[DataMember]
		private Stack<AnnotationAction> redoStack = new Stack<AnnotationAction>();

		public Grid() {
			cells = new Cell[COLUMNS * ROWS];
			for (int i = 0; i < cells.Length; i++) {
				cells[i] = new Cell();
			}
		}

		/// <summary>
		/// COLUMNS and ROWS are computed from these as 3*3 = 9. Static initializers run in textual
		/// order, so these must stay above them.
		/// </summary>
		public static readonly int BOX_WIDTH = 3;
		public static readonly int BOX_HEIGHT = 3;
		public static readonly int BAND_SIZE = 3;
		public static readonly int STACK_SIZE = 3;
		public static readonly int COLUMNS = BOX_WIDTH * BAND_SIZE;
		public static readonly int ROWS = BOX_HEIGHT * STACK_SIZE;

		public Cell[] Cells {
			get { return cells; }
			set { cells = value; }
		}

		public Stack<AnnotationAction> UndoStack {
			get { return undoStack; }
			set { undoStack = value; }
		}

		public Stack<AnnotationAction> RedoStack {
			get { return redoStack; }
			set { redoStack = value; }
		}

		public bool Flawless {
			get {
				foreach (Cell cell in cells) {
					if (cell.FailedGuesses.Count > 0)
						return false;
				}
				return true;
			}
		}

		public bool HasCompletedDigit(int digit) {
			// A digit counts as complete when 9 cells (BOX_WIDTH * BOX_HEIGHT) hold it as a guess;
			// guesses are not compared with solutions here.
			return GetSolvedByDigit(digit).Count() == BOX_WIDTH * BOX_HEIGHT;
		}

		public int GetCellDistance(int firstIndex, int secondIndex) {
			// Manhattan distance in cells: index 0 (row 0, column 0) to index 20 (row 2, column 2)
			// gives 4.
			return Math.Abs(GetRowFromIndex(firstIndex) - GetRowFromIndex(secondIndex)) + Math.Abs(GetColumnFromIndex(firstIndex) - GetColumnFromIndex(secondIndex));
		}

		public int GetRowFromIndex(int index) {
			return index / COLUMNS;
		}

		public int GetColumnFromIndex(int index) {
			return index % COLUMNS;
		}

		public int GetSubgridFromIndex(int index) {
			// Boxes are numbered row by row. Index 40 is row 4, column 4, so 4/3*3 + 4/3 = 4, the
			// centre box.
			return GetRowFromIndex(index) / BOX_HEIGHT * BAND_SIZE + GetColumnFromIndex(index) / BOX_WIDTH;
		}

		public Cell GetCellAt(int row, int column) {
			// Out-of-range coordinates return null instead of throwing.
			if (row < 0 || column < 0 || row >= ROWS || column >= COLUMNS) {
				return null;
			} else {
				return cells[RCToIndex(row, column)];
			}
		}

		public IEnumerable<int> GetRow(int row) {
			for (int column = 0; column < COLUMNS; column++) {
				yield return RCToIndex(row, column);
			}
		}

		public IEnumerable<int> GetColumn(int column) {
			for (int row = 0; row < ROWS; row++) {
				yield return RCToIndex(row, column);
			}
		}

		public IEnumerable<int> GetSubgrid(int subgridIndex) {
			// Inverse of GetSubgridFromIndex: box 5 starts at row 5/3*3 = 3 and column 5%3*3 = 6.
			int startRow = subgridIndex / BAND_SIZE * BOX_HEIGHT;
			int startColumn = subgridIndex % BAND_SIZE * BOX_WIDTH;
			for (int row = startRow; row < startRow + BOX_HEIGHT; row++) {
				for (int column = startColumn; column < startColumn + BOX_WIDTH; column++) {
					yield return RCToIndex(row, column);
				}
			}
		}

		public IEnumerable<int> GetSolvedByDigit(int digit) {
			for (int i = 0; i < cells.Length; i++) {
				if (cells[i].Guess == digit) {
					yield return i;
				}
			}
		}

		public IEnumerable<int> GetInfluences(int cellIndex) {
			IEnumerable<int> row = GetRow(GetRowFromIndex(cellIndex));
			IEnumerable<int> column = GetColumn(GetColumnFromIndex(cellIndex));
			IEnumerable<int> subgrid = GetSubgrid(GetSubgridFromIndex(cellIndex));
			// Distinct removes the box cells already listed by the row or column. After the cell
			// itself is dropped, 20 peers remain (8 + 8 + 4).
			foreach (int index in row.Concat(column).Concat(subgrid).Distinct()) {
				if (index != cellIndex) yield return index;
			}
		}

		public IEnumerable<Cell> EnumerateCells(IEnumerable<int> indices) {
			foreach (int index in indices) {
				yield return cells[index];
			}
		}

		private int RCToIndex(int row, int column) {
			return (row * COLUMNS) + column;
		}
	}
}
