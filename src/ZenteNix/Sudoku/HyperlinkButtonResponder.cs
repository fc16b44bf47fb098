/*
 * When the linked button is tapped, plays an optional tap sound, reports a help-access metric and
 * opens the serialized URL if one is set; if no button is assigned, nothing is subscribed.
 */
using UnityEngine;

namespace ZenteNix.Sudoku
{
  public class HyperlinkButtonResponder : MonoBehaviour
  {
    [SerializeField]
    private Button button;

    [SerializeField]
    private string url;

    [SerializeField]
    private SoundBank soundBank;

    private void Awake()
    {
      if (button != null)
      {
        this.button.Touched += this.OnButtonTouched;
      }
    }

    private void OnButtonTouched(Button sender)
    {
      if (this.soundBank != null)
      {
        this.soundBank.Play("ui_tap");
      }
      Metrics.ReportHelpAccessed();

      if (!string.IsNullOrEmpty(this.url))
      {
        Application.OpenURL(this.url);
      }
    }
  } // HyperlinkButtonResponder
} // ZenteNix.Sudoku
