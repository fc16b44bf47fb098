using System;
using UnityEngine;

namespace ZenteNix.Sudoku
{
  public class HowToPlayButtonResponder : MonoBehaviour
  {
    [SerializeField]
    private Button button;

    [SerializeField]
    private FtueDialogViewSequence dialogSequence;

    public Player Player { get; set; }
    public Action<HowToPlayButtonResponder> Touched { get; set; }

    private void Awake()
    {
      this.button.Touched += this.OnButtonTouched;
    }

    private void OnButtonTouched(Button sender)
    {
      // Touched has no default handler here, unlike Button, so it is checked for null.
      if (Touched != null)
      {
        Touched(this);
      }

      // Launching this tutorial marks certain dialogs as "seen" so that they don't also pop up
      // when the player beats their first board.
      if (this.dialogSequence != null && this.Player != null)
      {
        this.Player.SeenFlags.MarkSeen("ftueDialogIntro");
        this.Player.SeenFlags.MarkSeen("ftueDialogHighlightDigit");
        this.Player.SeenFlags.MarkSeen("ftueDialogAnnotations");
        this.dialogSequence.Show();
      }
    }
  } // HowToPlayButtonResponder
} // ZenteNix.Sudoku
