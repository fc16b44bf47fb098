/*
 * Displays a cell's annotations by activating one symbol sprite per annotated digit and hiding the
 * rest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    public class CellAnnotationView : MonoBehaviour
    {
        [SerializeField]
        private SymbolSprite[] symbols; 

        // Removes all annotations from view
        public void ClearAnnotations()
        {
            foreach (var symbol in symbols)
            {
                symbol.gameObject.SetActive(false);
            }
        }

        // Clears existing annotations and shows the new annotations
        public void ShowAnnotations(IEnumerable<int> annotations)
        {
            ClearAnnotations();

            foreach (var annotation in annotations)
            {
                // Annotation d uses slot d - 1, so each value must lie between 1 and
                // symbols.Length; annotation 3 shows symbols[2].
                symbols[annotation - 1].Digit = annotation;
                symbols[annotation - 1].gameObject.SetActive(true);
            }
        }
    }
}
