using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZenteNix.Sudoku
{
  /// <summary>
  /// Facade over the store's game service; every call is dropped until the platform reports a
  /// successful sign-in through Connected.
  /// </summary>
  public class Metagame : IStartupInitializable
  {
    private static Metagame instance;

    private IMetagamePlatform metagamePlatform;

    /// <summary>
    /// Starts on the build's platform (Play Games on Android, else the null platform) with a no-op
    /// handler, so Initialized can be raised with no outside subscriber.
    /// </summary>
    public Metagame()
    {
      this.Initialized += _ => { };
#if UNITY_ANDROID
      this.MetagamePlatform = new AndroidPlatform();
#else
      this.MetagamePlatform = new NullPlatform();
#endif
    }

    /// <summary>
    /// Lazily created on first access; not guarded against concurrent first access.
    /// </summary>
    public static Metagame Instance
    {
      get
      {
        if (instance == null)
        {
          instance = new Metagame();
        }
        return instance;
      }
    }

    public Action<IStartupInitializable> Initialized { get; set; }
    public bool Connected { get; private set; }
    public IMetagamePlatform MetagamePlatform
    {
      get
      {
        return metagamePlatform;
      }
      // Unhooks the old platform before hooking the new one, so a replaced platform can no longer
      // flip Connected or raise Initialized.
      set
      {
        if (metagamePlatform != null)
        {
          metagamePlatform.Initialized -= OnPlatformInitialized;
        }
        metagamePlatform = value;
        if (metagamePlatform != null)
        {
          metagamePlatform.Initialized += OnPlatformInitialized;
        }
      }
    }

    /// <summary>
    /// Returns null for any value outside the four cases; ReportScore and ShowLeaderboard then skip
    /// the call.
    /// </summary>
    public static string GetLeaderboardIdForDifficulty(Difficulty difficulty)
    {
      switch (difficulty)
      {
        case Difficulty.Easy:
          return "best_time_easy";
        case Difficulty.Medium:
          return "best_time_medium";
        case Difficulty.Hard:
          return "best_time_hard";
        case Difficulty.Expert:
          return "best_time_expert";
      }
      return null;
    }

    public static string GetCompleteAchievementForDifficulty(Difficulty difficulty)
    {
      switch (difficulty)
      {
        case Difficulty.Easy:
          return "ach_complete_easy";
        case Difficulty.Medium:
          return "ach_complete_med";
        case Difficulty.Hard:
          return "ach_complete_hard";
        case Difficulty.Expert:
          return "ach_complete_expert";
      }
      return null;
    }

    public static string GetComplete25AchiementForDifficulty(Difficulty difficulty)
    {
      switch (difficulty)
      {
        case Difficulty.Easy:
          return "ach_complete_25_easy";
        case Difficulty.Medium:
          return "ach_complete_25_med";
        case Difficulty.Hard:
          return "ach_complete_25_hard";
        case Difficulty.Expert:
          return "ach_complete_25_expert";
      }
      return null;
    }

    public static string GetConsecutiveCompletedPuzzleDaysAchievement()
    {
      return "ach_5_days_played";
    }

    /// <summary>
    /// Tiers are checked in this order, each one reported with the current streak as progress, so
    /// one call can advance several tiers at once.
    /// </summary>
    public static IEnumerable<ConsecutivePerfectsTier> GetConsecutivePerfectsTiers()
    {
      yield return new ConsecutivePerfectsTier { NumRequired = 1, AchievementId = "ach_1_perfect" };
      yield return new ConsecutivePerfectsTier { NumRequired = 10, AchievementId = "ach_10_perfect" };
      yield return new ConsecutivePerfectsTier { NumRequired = 25, AchievementId = "ach_25_perfect" };
      yield return new ConsecutivePerfectsTier { NumRequired = 50, AchievementId = "ach_50_perfect" };
    }

    /// <summary>
    /// Thresholds are in seconds, for example 10 hours gives 36000, cast to float to match the
    /// summed play time.
    /// </summary>
    public static IEnumerable<TimeTier> GetTimeTiers()
    {
      yield return new TimeTier { SecondsRequired = (float)TimeSpan.FromHours(1).TotalSeconds, AchievementId = "ach_play_1_hour" };
      yield return new TimeTier { SecondsRequired = (float)TimeSpan.FromHours(10).TotalSeconds, AchievementId = "ach_play_10_hours" };
      yield return new TimeTier { SecondsRequired = (float)TimeSpan.FromHours(50).TotalSeconds, AchievementId = "ach_play_50_hours" };
    }

    public void Initialize(StartupController startupController)
    {
      MetagamePlatform.Initialize(startupController);
    }

    public void ShowLeaderboards()
    {
      if (Connected)
      {
        MetagamePlatform.ShowLeaderboards();
      }
    }

    public void ShowLeaderboard(string leaderboardId)
    {
      if (Connected && !string.IsNullOrEmpty(leaderboardId))
      {
        MetagamePlatform.ShowLeaderboard(leaderboardId);
      }
    }

    public void ReportScore(long score, string leaderboardId)
    {
      if (Connected && !string.IsNullOrEmpty(leaderboardId))
      {
        MetagamePlatform.ReportScore(score, leaderboardId);
      }
    }

    public void ShowAchievements()
    {
      if (Connected)
      {
        MetagamePlatform.ShowAchievements();
      }
    }

    /// <summary>
    /// Progress is capped at total, so a streak of 30 against the 25 tier is sent as 25 of 25,
    /// which is 100 percent.
    /// </summary>
    public void ReportAchievement(int completed, int total, string achievementId)
    {
      if (Connected && !string.IsNullOrEmpty(achievementId))
      {
        MetagamePlatform.ReportAchievement(Math.Min(completed, total), total, achievementId);
      }
    }

    /// <summary>
    /// A failed sign-in still raises Initialized, so startup goes on with Connected left false.
    /// </summary>
    private void OnPlatformInitialized(IMetagamePlatform platform, bool success)
    {
      Connected = success;
      Initialized(this);
    }

    public interface IMetagamePlatform
    {
      Action<IMetagamePlatform, bool> Initialized { get; set; }
      void Initialize(StartupController startup);
      void ShowLeaderboards();
      void ShowLeaderboard(string leaderboardId);
      void ReportScore(long score, string leaderboardId);
      void ShowAchievements();
      void ReportAchievement(int completed, int total, string achievementId);
    } // IMetagamePlatform

    private class IosPlatform : IMetagamePlatform
    {
      public IosPlatform()
      {
        this.Initialized += (_, __) => { };
      }

      public Action<IMetagamePlatform, bool> Initialized { get; set; }
      public void Initialize(StartupController startup)
      {
        GameCenterManager.OnAuthFinished += OnGameCenterAuthFinished;
        GameCenterManager.init();
      }

      public void ShowLeaderboards()
      {
        GameCenterManager.showLeaderBoards();
      }

      public void ShowLeaderboard(string leaderboardId)
      {
        GameCenterManager.showLeaderBoard(leaderboardId);
      }

      public void ReportScore(long score, string leaderboardId)
      {
        GameCenterManager.reportScore(score, leaderboardId);
      }

      public void ShowAchievements()
      {
        GameCenterManager.showAchievements();
      }

      public void ReportAchievement(int completed, int total, string achievementId)
      {
        // Sends a percentage; total must be nonzero, since 0/0 in float gives NaN rather than an
        // exception.
        GameCenterManager.submitAchievement((((float)completed) / ((float)total)) * 100, achievementId);
      }

      private void OnGameCenterAuthFinished(ISN_Result result)
      {
        Initialized(this, result.IsSucceeded);
      }
    }

    private class AmazonPlatform : IMetagamePlatform
    {
      public AmazonPlatform()
      {
        this.Initialized += (_, __) => { };
      }

      public Action<IMetagamePlatform, bool> Initialized { get; set; }
      /// <summary>
      /// Reports success at once without waiting for any sign-in.
      /// </summary>
      public void Initialize(StartupController startup)
      {
        this.Initialized(this, true);
      }

      public void ShowLeaderboards()
      {
        AGSLeaderboardsClient.ShowLeaderboardsOverlay();
      }

      /// <summary>
      /// Has no single-board view, so it always opens the overview and ignores the id.
      /// </summary>
      public void ShowLeaderboard(string leaderboardId)
      {
        this.ShowLeaderboards();
      }

      public void ReportScore(long score, string leaderboardId)
      {
        // Play Games receives score times 1000 (for example 95 seconds becomes 95000), while
        // GameCenter and Amazon get the raw value.
        AGSLeaderboardsClient.SubmitScore(leaderboardId, score, 0);
      }

      public void ShowAchievements()
      {
        AGSAchievementsClient.ShowAchievementsOverlay();
      }

      public void ReportAchievement(int completed, int total, string achievementId)
      {
        AGSAchievementsClient.UpdateAchievementProgress(achievementId, (((float)completed) / ((float)total) * 100), 0);
      }
    }

    private class AndroidPlatform : IMetagamePlatform
    {
      private PlayServicesResources resourcesManifest;

      public AndroidPlatform()
      {
        this.Initialized += (_, __) => { };
      }

      public Action<IMetagamePlatform, bool> Initialized { get; set; }
      public void Initialize(StartupController startup)
      {
        // The manifest maps achievement and leaderboard names to the ids Play Games expects; if
        // the asset fails to load, every later lookup throws.
        this.resourcesManifest = Resources.Load("PlayServices/PlayServicesResources") as PlayServicesResources;
        this.Initialized(this, true);
      }

      public void ShowLeaderboards()
      {
        UnityEngine.Social.ShowLeaderboardUI();
      }

      public void ShowLeaderboard(string leaderboardId)
      {
        ((GooglePlayGames.PlayGamesPlatform)UnityEngine.Social.Active).ShowLeaderboardUI(this.GetResourceIdByName(leaderboardId));
      }

      public void ReportScore(long score, string leaderboardId)
      {
        UnityEngine.Social.ReportScore(score * 1000, this.GetResourceIdByName(leaderboardId), _ => { });
      }

      public void ShowAchievements()
      {
        UnityEngine.Social.ShowAchievementsUI();
      }

      public void ReportAchievement(int completed, int total, string achievementId)
      {
        // Uses double division, so with a zero total the result is NaN or infinity rather than an
        // exception.
        UnityEngine.Social.ReportProgress(this.GetResourceIdByName(achievementId), ((double)completed / (double)total) * 100, _ => { });
      }

      private string GetResourceIdByName(string name)
      {
        return this.resourcesManifest.GetResourceIdByName(name);
      }
    }

    private class NullPlatform : IMetagamePlatform
    {
      public NullPlatform()
      {
        this.Initialized += (_, __) => { };
      }

      public Action<IMetagamePlatform, bool> Initialized { get; set; }
      public void Initialize(StartupController startup)
      {
        this.Initialized(this, true);
      }

      public void ShowLeaderboards()
      {
      }

      public void ShowLeaderboard(string leaderboardId)
      {
      }

      public void ReportScore(long score, string leaderboardId)
      {
      }

      public void ShowAchievements()
      {
      }

      public void ReportAchievement(int completed, int total, string achievementId)
      {
      }
    } // NullPlatform

    public class TimeTier
    {
      public float SecondsRequired { get; set; }
      public string AchievementId { get; set; }
    } // TimeTier

    public class ConsecutivePerfectsTier
    {
      public int NumRequired { get; set; }
      public string AchievementId { get; set; }
    }

  } // Metagame
} // ZenteNix.Sudoku
