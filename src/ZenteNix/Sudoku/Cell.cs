/*
 * Holds one grid square's state: the correct digit, the player's entered digit, the pencil-mark
 * annotations and the wrong digits already tried. The annotation helpers keep the list free of
 * duplicates when adding and do nothing when asked to remove an absent digit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ZenteNix.Sudoku
{
    [DataContract]
    public class Cell
    {
        [DataMember]
        private int solution;

        /// <summary>
        /// The gameplay code treats a guess of zero or less as an empty cell and anything above
        /// zero as filled.
        /// </summary>
        [DataMember]
        private int guess;

        [DataMember]
        private List<int> annotations = new List<int>();

        [DataMember]
        private List<int> failedGuesses = new List<int>();

        public int Solution
        {
            get { return this.solution; }
            set { this.solution = value; }
        }

        public int Guess
        {
            get { return this.guess; }
            set { this.guess = value; }
        }

        public List<int> Annotations
        {
            get { return this.annotations; }
            set { this.annotations = value; }
        }

        public List<int> FailedGuesses
        {
            get { return this.failedGuesses; }
            set { this.failedGuesses = value; }
        }

        public bool HasAnnotation(int digit)
        {
            return annotations.Contains(digit);
        }

        public void SetAnnotation(int digit)
        {
            // This check keeps each digit at most once, so repeated set or redo calls never stack
            // duplicates.
            if (!HasAnnotation(digit))
            {
                annotations.Add(digit);
            }
        }

        public void ClearAnnotation(int digit)
        {
            annotations.Remove(digit);
        }
    }
}
