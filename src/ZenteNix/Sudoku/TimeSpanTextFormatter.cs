/*
 * Writes a duration in seconds as compact unit text, or a placeholder for negative values.
 */
using System;
using UnityEngine;

namespace ZenteNix.Sudoku
{
  public class TimeSpanTextFormatter : TextFormatter
  {
    [SerializeField]
    private TextMesh text;

    [SerializeField]
    private string negativeTimeDisplay = "--";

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
      // Any argument count other than one leaves the text unchanged, and the single argument must
      // be a boxed float or the cast throws.
      if (replacements.Length == 1)
      {
        float seconds = (float)replacements[0];
        if (seconds < 0f)
        {
          this.text.text = this.negativeTimeDisplay;
        }
        else
        {
          // Fractions are dropped and larger units are added only once reached: 45.9 gives "45s",
          // 125 gives "2m 5s", and 90000 gives "25h 0m 0s" because hours are counted in total.
          var timeSpan = TimeSpan.FromSeconds(Mathf.Floor(seconds));
          string timeString = string.Format("{0}s", timeSpan.Seconds);
          if (timeSpan.TotalMinutes >= 1)
          {
            timeString = string.Format("{0}m {1}", timeSpan.Minutes, timeString);
          }
          if (timeSpan.TotalHours >= 1)
          {
            timeString = string.Format("{0}h {1}", Math.Floor(timeSpan.TotalHours), timeString);
          }

          this.text.text = timeString;
        }
      }
    }
  } // TimeSpanTextFormatter
} // ZenteNix.Sudoku
