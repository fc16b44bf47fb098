/*
 * Serializable snapshot of a game in progress, holding the difficulty, elapsed time, the Grid of
 * cells, a seed and the number of correct guesses as DataContract members. Each is a plain get/set
 * property with no validation, so whatever the caller stores is written and read back as is.
 */
using System.Runtime.Serialization;

namespace ZenteNix.Sudoku
{
    [DataContract]
    public class GameState
    {
        [DataMember]
        Difficulty difficulty;

        [DataMember]
        float totalTime;

        [DataMember]
        Grid grid;

        [DataMember]
        int seed;

        [DataMember]
        int numCorrectGuesses;

        public Difficulty Difficulty
        {
            get { return this.difficulty; }
            set { this.difficulty = value; }
        }

        public float TotalTime
        {
            get { return this.totalTime; }
            set { this.totalTime = value; }
        }

        public Grid Grid
        {
            get { return this.grid; }
            set { this.grid = value; }
        }

        public int Seed
        {
            get { return this.seed; }
            set { this.seed = value; }
        }

        public int NumCorrectGuesses
        {
            get { return this.numCorrectGuesses; }
            set { this.numCorrectGuesses = value; }
        }
    }
}
