using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenteNix.Sudoku {
	[DataContract]
	public class SeenFlags {

		[DataMember]
		private Dictionary<string, long> flags = new Dictionary<string, long>();

		public SeenFlags() {
		}

		public Dictionary<string, long> Flags {
			get { return flags; }
		}

		public bool HasSeen(string flag) {
			return flags.ContainsKey(flag);
		}

		/// <summary>
		/// The default DateTime has zero ticks and means "now"; a timestamp at exactly tick zero
		/// cannot be set.
		/// </summary>
		public void MarkSeen(string flag, DateTime seenTime = new DateTime()) {
			if (seenTime.Ticks == 0) {
				seenTime = DateTime.UtcNow;
			}
			flags[flag] = seenTime.Ticks;
		}

		/// <summary>
		/// Clears a seen tag, or does nothing if the tag has not be seen.
		/// </summary>
		/// <param name="flag">The tag to clear.</param>
		public void ClearSeen(string flag) {
			flags.Remove(flag);
		}

		/// <summary>
		/// Returns the time at which a flag was last seen, in UTC ticks.  If the tag is not seen, returns -1.
		/// </summary>
		public long LastSeen(string flag) {
			long time;
			if (flags.TryGetValue(flag, out time)) {
				return time;
			} else {
				return -1;
			}
		}

		/// <summary>
		/// Returns the amount of time since a flag was last set, or TimeSpan.MaxValue if the flag is unset.
		/// </summary>
		public TimeSpan TimeSince(string flag) {
			long seen = LastSeen(flag);
			if (seen == -1) {
				return TimeSpan.MaxValue;
			} else {
				return DateTime.UtcNow - new DateTime(seen, DateTimeKind.Utc);
			}
		}

		/// <summary>
		/// Shifts every stored time by delta; adding past DateTime's range throws.
		/// </summary>
		public void Warp(TimeSpan delta) {
			Dictionary<string, long> newFlags = new Dictionary<string, long>();
			foreach (KeyValuePair<string, long> kvp in flags) {
				newFlags[kvp.Key] = new DateTime(kvp.Value, DateTimeKind.Utc).Add(delta).Ticks;
			}
			flags = newFlags;
		}

		/// <summary>
		/// Flags seen only in other are added; flags in both take the later time.
		/// </summary>
		public void Merge(SeenFlags other) {
			foreach (KeyValuePair<string, long> kvp in other.Flags) {
				long oldTime;
				if (flags.TryGetValue(kvp.Key, out oldTime)) {
					flags[kvp.Key] = Math.Max(oldTime, kvp.Value);
				} else {
					flags[kvp.Key] = kvp.Value;
				}
			}
		}
	}
}
