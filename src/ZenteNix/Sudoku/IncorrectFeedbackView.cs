using UnityEngine;

namespace ZenteNix.Sudoku
{
    /// <summary>
    /// A component that handles showing negative feedback to the player.
    /// </summary>
    public class IncorrectFeedbackView : MonoBehaviour
    {
        /// <summary>
        /// CellView fills this with the added time and hides it when that time is zero or less.
        /// </summary>
        [SerializeField]
        private TextFormatter formatter;

        /// <summary>
        /// Gets the formatter.
        /// </summary>
        public TextFormatter Formatter
        {
            get { return this.formatter; }
        }
    }
}
