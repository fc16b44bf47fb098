using UnityEngine;

namespace ZenteNix.Sudoku
{
    /// <summary>
    /// An in-game button.
    /// </summary>
    public class DifficultyButton : Button
    {
        /// <summary>
        /// Set in the Inspector. This button only exposes the difficulty and adds no behaviour.
        /// </summary>
        [SerializeField]
        private Difficulty difficulty;

        /// <summary>
        /// Gets the difficulty.
        /// </summary>
        public Difficulty Difficulty
        {
            get { return this.difficulty; }
        }
    }
}
