/*
 * Records one reversible change to a single grid cell's pencil-mark annotations: the cell index,
 * the digits affected and whether they were added or removed. The factory methods build a
 * single-digit add, a single-digit remove or a clear-all record. Undo applies the opposite of the
 * recorded direction, and Redo applies that direction again, each looping over every stored digit.
 * All fields are DataContract members, so a record can be serialized along with whatever holds it.
 */
using System.Collections.Generic;
using System.Linq;

using System.Runtime.Serialization;

namespace ZenteNix.Sudoku
{
    [DataContract]
    public class AnnotationAction
    {
        [DataMember]
        private int cellIndex;

        [DataMember]
        private List<int> annotations = new List<int>();

        [DataMember]
        private bool added;

        public int CellIndex
        {
            get { return this.cellIndex; }
            set { this.cellIndex = value; }
        }

        public List<int> Annotations
        {
            get { return this.annotations; }
            set { this.annotations = value; }
        }

        public bool Added
        {
            get { return this.added; }
            set { this.added = value; }
        }

        public static AnnotationAction FromSingleAdd(int cellIndex, int annotation)
        {
            var action = new AnnotationAction();
            action.CellIndex = cellIndex;
            action.Annotations.Add(annotation);
            action.Added = true;

            return action;
        }

        public static AnnotationAction FromSingleRemove(int cellIndex, int annotation)
        {
            // Builds on the add factory so the single digit is stored the same way, then flips the
            // direction.
            var action = FromSingleAdd(cellIndex, annotation);
            action.Added = false;
            return action;
        }

        public static AnnotationAction FromClear(int cellIndex, Cell cell)
        {
            var newAction = new AnnotationAction();
            newAction.CellIndex = cellIndex;
            // Copies into a new list because GameplayController clears cell.Annotations right
            // after pushing this action. Sharing that list would leave the record empty.
            newAction.Annotations = new List<int>(cell.Annotations);
            // With Added false, undo restores every listed digit and redo clears them all again.
            newAction.Added = false;

            return newAction;
        }

        public void Undo(Grid grid)
        {
            foreach (int annotation in annotations)
            {
                if (Added)
                {
                    // Undoing an add clears the digit. Because SetAnnotation skips digits already
                    // present, replaying a record never adds a duplicate.
                    grid.Cells[cellIndex].ClearAnnotation(annotation);
                }
                else
                {
                    grid.Cells[cellIndex].SetAnnotation(annotation);
                }
            }
        }

        public void Redo(Grid grid)
        {
            foreach (int annotation in annotations)
            {
                if (Added)
                {
                    grid.Cells[cellIndex].SetAnnotation(annotation);
                }
                else
                {
                    grid.Cells[cellIndex].ClearAnnotation(annotation);
                }
            }
        }

        public override string ToString()
        {
            return string.Format("{{ CellIndex : {0}, Annotations : [{1}] }}",
                cellIndex, string.Join(", ", annotations.Select(x => x.ToString()).ToArray()));
        }
    }
}
