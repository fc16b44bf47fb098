/*
 * Shows a serialized list of dialogs one after another. Show creates a SequenceContext that walks
 * the dialogs with an enumerator. Each dialog's Hidden event advances to the next, after
 * unsubscribing from the dialog that just closed. When the enumerator runs out, the context raises
 * Finished, which the sequence turns into its own Hidden event. An empty list finishes at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenteNix.Sudoku
{
    public class FtueDialogViewSequence : MonoBehaviour
    {
        private class SequenceContext
        {
            private IEnumerator<FtueDialogView> enumerator;

            public Action<FtueDialogViewSequence.SequenceContext> Finished { get; set; }

            public void Begin(IEnumerable<FtueDialogView> dialogs)
            {
                enumerator = dialogs.GetEnumerator();
                
                // Null means there is no previous dialog to unsubscribe from.
                ShowNext(null);
            }

            private void ShowNext(FtueDialogView lastDialog)
            {
                if (lastDialog != null)
                {
                    // Unsubscribing stops a dialog that is shown again later from advancing this
                    // finished walk.
                    lastDialog.Hidden -= ShowNext;
                }

                if (enumerator.MoveNext())
                {
                    enumerator.Current.Hidden += ShowNext;
                    enumerator.Current.Show();
                }
                else
                {
                    if (Finished != null)
                    {
                        Finished(this);
                    }
                }
            }
        }

        [SerializeField]
        private FtueDialogView[] dialogs;

        public Action<FtueDialogViewSequence> Hidden { get; set; }

        public void Show()
        {
            // Each call makes a fresh context, so a second Show starts its own walk from the first
            // dialog.
            var context = new SequenceContext();
            context.Finished += OnSequenceFinished;
            context.Begin(dialogs);
        }

        private void OnSequenceFinished(SequenceContext context)
        {
            if (context != null)
            {
                context.Finished -= OnSequenceFinished;
            }

            if (Hidden != null)
            {
                Hidden(this);
            }
        }
    }
}
