/*
 * Shows a TextMesh's text built by filling a serialized composite format string with the caller's
 * arguments, and shows or hides the text by activating or deactivating its GameObject.
 */
using UnityEngine;

namespace ZenteNix.Sudoku
{
  public class BasicTextFormatter : TextFormatter
  {
    [SerializeField]
    private TextMesh text;

    [SerializeField]
    private string format;

    public override bool Visible
    {
      get
      {
        return this.text.gameObject.activeSelf;
      }
      set
      {
        this.text.gameObject.SetActive(value);
      }
    }

    public override void SetText(params object[] replacements)
    {
      this.text.text = string.Format(this.format, replacements);
    }
  } // BasicTextFormatter
} // ZenteNix.Sudoku
