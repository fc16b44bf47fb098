/*
 * Stores sound, handedness and annotation-panel preferences as a DataContract type.
 */
using System.Runtime.Serialization;

namespace ZenteNix.Sudoku {
	[DataContract]
	public class PlayerPreferences {

		[DataMember]
		private bool soundEnabled = true;

		[DataMember]
		private bool lefthanded;

		[DataMember]
		private bool annotationsOpen;

		public PlayerPreferences() {
		}

		public bool SoundEnabled {
			get { return soundEnabled; }
			set { soundEnabled = value; }
		}

		public bool Lefthanded {
			get { return lefthanded; }
			set { lefthanded = value; }
		}

		public bool AnnotationsOpen {
			get { return annotationsOpen; }
			set { annotationsOpen = value; }
		}

		/// <summary>
		/// Every value is copied from other, so after a merge the other copy's preferences win
		/// outright.
		/// </summary>
		public void Merge(PlayerPreferences other) {
			this.SoundEnabled = other.SoundEnabled;
			this.Lefthanded = other.Lefthanded;
			this.AnnotationsOpen = other.AnnotationsOpen;
		}
	}
}
