/*
 * Holds a player's persistent data: the game in progress, per-difficulty stats, last difficulty,
 * preferences, seen flags and streak counters. It is a DataContract type. Getters rebuild missing
 * preferences, flags and stats, because DataContract deserialization does not run field
 * initializers. Merge folds another copy into this one.
 */
using System;
using System.Runtime.Serialization;

namespace ZenteNix.Sudoku {
	[DataContract]
	public class Player {

		[DataMember]
		private GameState gameInProgress;

		[DataMember]
		private DifficultyStats[] statsByDifficulty;

		[DataMember]
		private Difficulty lastPlayedDifficulty;

		[DataMember]
		private PlayerPreferences playerPreferences = new PlayerPreferences();

		[DataMember]
		private SeenFlags seenFlags = new SeenFlags();

		[DataMember]
		private int consecutivePerfects;

		[DataMember]
		private int consecutiveCompletedPuzzleDays;

		public Player() {
		}

		public GameState GameInProgress {
			get { return gameInProgress; }
			set { gameInProgress = value; }
		}

		public DifficultyStats[] StatsByDifficulty {
			get {
				// Built lazily with one entry per Difficulty name, each with its own random
				// shuffle seed, so new or older saves still get stats.
				if (statsByDifficulty == null || statsByDifficulty.Length == 0) {
					InitializeStatsByDifficulty();
				}
				return statsByDifficulty;
			}
		}

		public Difficulty LastPlayedDifficulty {
			get { return lastPlayedDifficulty; }
			set { lastPlayedDifficulty = value; }
		}

		public PlayerPreferences PlayerPreferences {
			get {
				if (playerPreferences == null) {
					playerPreferences = new PlayerPreferences();
				}
				return playerPreferences;
			}
			set { playerPreferences = value; }
		}

		public SeenFlags SeenFlags {
			get {
				if (seenFlags == null) {
					seenFlags = new SeenFlags();
				}
				return seenFlags;
			}
			set { seenFlags = value; }
		}

		public int ConsecutivePerfects {
			get { return consecutivePerfects; }
			set { consecutivePerfects = value; }
		}

		public int ConsecutiveCompletedPuzzleDays {
			get { return consecutiveCompletedPuzzleDays; }
			set { consecutiveCompletedPuzzleDays = value; }
		}

		/// <summary>
		/// A null other is ignored. A game in progress is adopted only when this side has none.
		/// Stats merge pairwise by index, up to the shorter array. Preferences and last difficulty
		/// are overwritten by other. Streaks keep the larger value, so 3 and 5 give 5.
		/// </summary>
		public void Merge(Player other) {
			if (other == null) return;

			if (GameInProgress == null && other.GameInProgress != null) {
				GameInProgress = other.GameInProgress;
			}

			for (int i = 0; i < StatsByDifficulty.Length; i++) {
				if (i < other.StatsByDifficulty.Length) {
					StatsByDifficulty[i].Merge(other.StatsByDifficulty[i]);
				}
			}

			PlayerPreferences.Merge(other.PlayerPreferences);
			SeenFlags.Merge(other.SeenFlags);
			LastPlayedDifficulty = other.LastPlayedDifficulty;
			ConsecutivePerfects = Math.Max(ConsecutivePerfects, other.ConsecutivePerfects);
			ConsecutiveCompletedPuzzleDays = Math.Max(ConsecutiveCompletedPuzzleDays, other.ConsecutiveCompletedPuzzleDays);
		}

		private void InitializeStatsByDifficulty() {
			Random r = new Random();
			statsByDifficulty = new DifficultyStats[Enum.GetNames(typeof(Difficulty)).Length];
			for (int i = 0; i < statsByDifficulty.Length; i++) {
				statsByDifficulty[i] = new DifficultyStats();
				statsByDifficulty[i].AccessOrderSeed = r.Next();
			}
		}
	}
}
