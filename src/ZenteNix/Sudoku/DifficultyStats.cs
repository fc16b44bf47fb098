/*
 * Keeps play statistics for one difficulty as persisted data members: completion, perfect and
 * attempt counts, best and average times, total time, and a seed with an index for access order.
 * Merge combines this record with another field by field. It keeps the larger counts, the smaller
 * best and average times and the larger total time, and treats -1 as a time not yet recorded.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace ZenteNix.Sudoku
{
    [DataContract]
    public class DifficultyStats
    {
        [DataMember]
        private int totalCompleted;

        [DataMember]
        private int totalPerfects;

        [DataMember]
        private int totalAttempted;

        /// <summary>
        /// -1 is the "no time yet" marker; CompareFloat relies on this exact value.
        /// </summary>
        [DataMember]
        private float bestTime = -1;

        [DataMember]
        private float averageTime = -1;

        [DataMember]
        private float totalTime;

        [DataMember]
        private int accessOrderSeed;

        [DataMember]
        private int accessOrderIndex;

        public int TotalCompleted
        {
            get { return this.totalCompleted; }
            set { this.totalCompleted = value; }
        }

        public int TotalPerfects
        {
            get { return this.totalPerfects; }
            set { this.totalPerfects = value; }
        }

        public int TotalAttempted
        {
            get { return this.totalAttempted; }
            set { this.totalAttempted = value; }
        }

        public float BestTime
        {
            get { return this.bestTime; }
            set { this.bestTime = value; }
        }

        public float AverageTime
        {
            get { return this.averageTime; }
            set { this.averageTime = value; }
        }

        public float TotalTime
        {
            get { return this.totalTime; }
            set { this.totalTime = value; }
        }

        public int AccessOrderSeed
        {
            get { return this.accessOrderSeed; }
            set { this.accessOrderSeed = value; }
        }

        public int AccessOrderIndex
        {
            get { return this.accessOrderIndex; }
            set { this.accessOrderIndex = value; }
        }

        public void Merge(DifficultyStats other)
        {
            // Counts take the maximum rather than the sum, so merging the same record twice leaves
            // the result unchanged.
            TotalCompleted = Math.Max(TotalCompleted, other.TotalCompleted);
            TotalPerfects = Math.Max(TotalPerfects, other.TotalPerfects);
            TotalAttempted = Math.Max(TotalAttempted, other.TotalAttempted);
            BestTime = CompareFloat(BestTime, other.BestTime, Math.Min);
            AverageTime = CompareFloat(AverageTime, other.AverageTime, Math.Min);
            TotalTime = CompareFloat(TotalTime, other.TotalTime, Math.Max);

            // Unlike every other field, the seed is taken from other unconditionally.
            AccessOrderSeed = other.AccessOrderSeed;
            AccessOrderIndex = Math.Max(AccessOrderIndex, other.AccessOrderIndex);
        }

        /// <summary>
        /// Returns the other value when one side is -1; otherwise it applies comparer. For example,
        /// BestTime -1 merged with 42 gives 42, while 50 with 42 under Math.Min gives 42. If both
        /// sides are -1, the result stays -1.
        /// </summary>
        private float CompareFloat(float first, float second, Func<float, float, float> comparer)
        {
            if (first == -1)
            {
                return second;
            }
            else if (second == -1)
            {
                return first;
            }

            return comparer(first, second);
        }
    }
}
