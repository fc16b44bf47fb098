// Stand-in for the Google Play Games plug-in: sign-in always succeeds; scores and achievement
// progress are kept in memory and printed; cloud save slots are files in the folder named by
// PLAY_GAMES_CLOUD_PATH, else the folder "cloud" in the persistent data path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        private readonly Dictionary<int, byte[]> known = new Dictionary<int, byte[]>();

        public ILocalUser localUser
        {
            get { return this; }
        }

        public static PlayGamesPlatform Activate()
        {
            var platform = new PlayGamesPlatform();
            Social.Active = platform;
            return platform;
        }

        public void Authenticate(Action<bool> callback)
        {
            Console.WriteLine("[Play Games] signed in");
            callback(true);
        }

        /// <summary>
        /// Keeps the lowest score for each leaderboard, as the game's best-time boards rank them.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            scores[board] = scores.TryGetValue(board, out best) ? Math.Min(best, score) : score;
            Console.WriteLine("[Play Games] score " + score + " on " + board);
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            double best;
            this.progress[achievementID] = this.progress.TryGetValue(achievementID, out best) ? Math.Max(best, progress) : progress;
            Console.WriteLine("[Play Games] achievement " + achievementID + " " + progress + "%");
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("[Play Games] leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            long best;
            Console.WriteLine("[Play Games] leaderboard " + leaderboardId + ": " + (scores.TryGetValue(leaderboardId, out best) ? best.ToString() : "no score"));
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[Play Games] achievements: " + string.Join(", ", progress.Select(p => p.Key + " " + p.Value + "%")));
        }

        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            var file = SlotFile(slot);
            known[slot] = File.Exists(file) ? File.ReadAllBytes(file) : null;
            Console.WriteLine("[Play Games] cloud slot " + slot + (known[slot] != null ? " loaded" : " empty"));
            listener.OnStateLoaded(true, slot, known[slot]);
        }

        /// <summary>
        /// Where the stored data changed since this platform last loaded or stored it, the
        /// listener resolves the conflict first and its answer is stored.
        /// </summary>
        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
        {
            var file = SlotFile(slot);
            byte[] last;
            var stored = File.Exists(file) ? File.ReadAllBytes(file) : null;
            if (stored != null && !(known.TryGetValue(slot, out last) && last != null && last.SequenceEqual(stored)))
            {
                Console.WriteLine("[Play Games] cloud slot " + slot + " conflict");
                data = listener.OnStateConflict(slot, data, stored);
            }
            File.WriteAllBytes(file, data);
            known[slot] = data;
            Console.WriteLine("[Play Games] cloud slot " + slot + " saved");
            listener.OnStateSaved(true, slot);
        }

        private static string SlotFile(int slot)
        {
            var folder = Environment.GetEnvironmentVariable("PLAY_GAMES_CLOUD_PATH");
            folder = string.IsNullOrEmpty(folder) ? Path.Combine(Application.persistentDataPath, "cloud") : folder;
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, "slot" + slot);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public interface OnStateLoadedListener
    {
        void OnStateLoaded(bool success, int slot, byte[] data);
        byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);
        void OnStateSaved(bool success, int slot);
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }

    public class TurnBasedMatch
    {
    }
}
