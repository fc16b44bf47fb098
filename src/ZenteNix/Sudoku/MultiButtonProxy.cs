/*
 * A Button that re-raises a touch on any of its listed buttons as its own Touched event, with
 * itself as the sender.
 */
using UnityEngine;

namespace ZenteNix.Sudoku
{
    public class MultiButtonProxy : Button
    {
        [SerializeField]
        private Button[] buttons;

        private void Awake()
        {
            foreach (var button in buttons)
            {
                button.Touched += OnButtonTouched;
            }
        }

        private void OnButtonTouched(Button sender)
        {
            Touched(this);
        }
    }
}
