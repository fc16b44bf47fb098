/*
 * Shows elapsed seconds as a clock, M:SS under an hour and H:MM:SS from one hour up, with
 * fractions dropped.
 */
using UnityEngine;
using System;

namespace ZenteNix.Sudoku
{
  public class TimerTextFormatter : MonoBehaviour
  {
    [SerializeField]
    private TextMesh text;

    public void SetTime(float seconds)
    {
      var timeSpan = TimeSpan.FromSeconds(Mathf.Floor(seconds));
      if (timeSpan.TotalHours >= 1)
      {
        // Hours are counted in total, so 3725.4 seconds shows "1:02:05", while 125 would show
        // "2:05".
        this.text.text = string.Format("{0}:{1:d2}:{2:d2}", Mathf.Floor((float)timeSpan.TotalHours), timeSpan.Minutes, timeSpan.Seconds);
      }
      else
      {
        this.text.text = string.Format("{0}:{1:d2}", timeSpan.Minutes, timeSpan.Seconds);
      }
    }
  } // TimerTextFormatter
} // ZenteNix.Sudoku
