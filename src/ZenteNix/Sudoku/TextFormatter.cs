/*
 * Base for components that write formatted values into text and show or hide that text.
 */
using UnityEngine;

namespace ZenteNix.Sudoku
{
  public abstract class TextFormatter : MonoBehaviour
  {
    public abstract void SetText(params object[] replacements);

    abstract public bool Visible { get; set; }
  } // TextFormatter
} // ZenteNix.Sudoku
