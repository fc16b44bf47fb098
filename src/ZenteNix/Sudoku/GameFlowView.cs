/*
 * Drives the app's top-level flow. Once startup hands over the local and remote player, it either
 * resumes a saved round or shows the main menu. A start request builds a grid, taken from a static
 * provider for Expert and generated from difficulty and seed otherwise, and stores it as the
 * player's game in progress. Session events update preferences and save locally. Completion and
 * quit fold play time into per-difficulty stats, report achievements, clear the round and save
 * both locally and remotely. The animator's CurrentState integer picks the screen: 1 for the menu,
 * 2 for play and 3 for results.
 */
using System;
using UnityEngine;

namespace ZenteNix.Sudoku
{
  public class GameFlowView : MonoBehaviour
  {
    [SerializeField]
    private StartupController startupController;

    [SerializeField]
    private GameSessionController gameSessionController;

    [SerializeField]
    private MainMenuView mainMenuView;

    [SerializeField]
    private GameResultsView gameResultsView;

    [SerializeField]
    private SoundBank soundBank;

    private Player player;
    private RemotePlayerStorage remotePlayer;

    private Animator animator;

    private StaticGridProvider expertGridProvider;

    /// <summary>
    /// Expert ignores the seed: it is stored as 0, and the grid comes from the static provider,
    /// whose position is copied into the Expert stats so the sequence resumes from there. If
    /// generation returns null, nothing is stored, counted or saved.
    /// </summary>
    public void BeginRound(Difficulty difficulty, int seed, int cluesOverride = -1)
    {
      Grid grid = null;
      if (difficulty == Difficulty.Expert)
      {
        seed = 0;
        grid = this.expertGridProvider.Next();
        this.player.StatsByDifficulty[(int)Difficulty.Expert].AccessOrderIndex = this.expertGridProvider.CurrentIndex;
      }
      else
      {
        // The generator receives the difficulty's integer value plus one, and the clue override,
        // which defaults to -1.
        TorriRia.LANVAVEX.Sudoku.Grid lanvavexGrid = TorriRia.LANVAVEX.Sudoku.generate((int)difficulty + 1, seed, cluesOverride);
        if (lanvavexGrid != null)
        {
          grid = new Grid();
          var lanvavexSolution = lanvavexGrid.Solution;
          var lanvavexGivens = lanvavexGrid.Givens;
          for (int i = 0; i < grid.Cells.Length; ++i)
          {
            // Solution values are stored as absolute values, so an entry of -7 becomes 7. Givens
            // are copied as the starting guesses, and both arrays are read up to the grid's cell
            // count.
            grid.Cells[i].Solution = Mathf.Abs(lanvavexSolution[i]);
            grid.Cells[i].Guess = lanvavexGivens[i];
          }
        }
      }

      if (grid != null)
      {
        var gameInProgress = new GameState();
        gameInProgress.Difficulty = difficulty;
        gameInProgress.Grid = grid;
        gameInProgress.Seed = seed;

        this.player.GameInProgress = gameInProgress;
        this.player.LastPlayedDifficulty = difficulty;
        // The attempt is counted when the round starts, so a round the player quits still counts
        // as attempted.
        this.player.StatsByDifficulty[(int)difficulty].TotalAttempted++;

        // The round is saved locally before BeginGame, which reads GameInProgress, so a new round
        // survives a restart even before any move.
        this.SavePlayer();
        this.BeginGame();
      }
    }

    private void Awake()
    {
      // All handlers are hooked here so they exist before startup completes; most of them use
      // player, which stays null until OnStartupComplete runs.
      this.startupController.StartupComplete += this.OnStartupComplete;

      this.mainMenuView.RequestedStart += this.OnRequestedStart;

      this.gameSessionController.Completed += this.OnGameplayCompleted;
      this.gameSessionController.Quit += this.OnGameplayQuit;
      this.gameSessionController.SoundToggled += this.OnGameSessionSoundToggled;
      this.gameSessionController.LefthandedToggled += this.OnGameSessionLefthandedToggled;
      this.gameSessionController.AnnotationsOpenStateChanged += this.OnAnnotationsOpenStateChanged;
      this.gameSessionController.StateModified += this.OnGameSessionStateModified;

      this.gameResultsView.Completed += this.OnGameResultsCompleted;

      this.mainMenuView.gameObject.SetActive(true);
      // NOTE: Game session view starts false and is on a digital layer, so we need to activate it in the beginning
      // so that we have everything initialized (specifically preferences that need to be loaded).
      this.gameSessionController.gameObject.SetActive(true);
      this.gameResultsView.gameObject.SetActive(true);

      this.animator = this.GetComponent<Animator>();
    }

    private void OnStartupComplete(StartupController sender)
    {
      this.player = sender.LocalPlayer;
      this.remotePlayer = sender.RemotePlayer;

      this.mainMenuView.Player = sender.LocalPlayer;
      this.gameResultsView.Player = sender.LocalPlayer;

      // The provider is created here because it needs the loaded Expert stats; an Expert
      // BeginRound before startup completes would reach a null provider.
      this.expertGridProvider = new StaticGridProvider("StaticGrids/expert", this.player.StatsByDifficulty[(int)Difficulty.Expert]);

      // A saved unfinished round resumes straight into play and skips the menu.
      if (this.player.GameInProgress != null)
      {
        this.BeginGame();
      }
      else
      {
        this.DisplayMainMenu();
      }

      this.soundBank.Play("game_load");
    }

    private void DisplayMainMenu()
    {
      this.animator.SetInteger("CurrentState", 1);
      this.mainMenuView.Refresh();
    }

    private void OnRequestedStart(MainMenuView sender)
    {
      // Forward event from player input
      this.soundBank.Play("new_game");

      // Each start request draws a fresh seed from a new System.Random.
      int seed = new System.Random().Next();
      this.BeginRound(sender.ChosenDifficulty, seed);
    }

    private void BeginGame()
    {
      // Preferences are pushed into the session controller before it begins, so play starts with
      // the saved sound, hand and annotation settings.
      Metrics.ReportRoundStarted(this.player.GameInProgress.Difficulty);

      this.animator.SetInteger("CurrentState", 2);

      this.gameSessionController.SoundEnabled = this.player.PlayerPreferences.SoundEnabled;
      this.gameSessionController.Lefthanded = this.player.PlayerPreferences.Lefthanded;
      this.gameSessionController.AnnotationsOpen = this.player.PlayerPreferences.AnnotationsOpen;
      this.gameSessionController.BeginGame(this.player);
    }

    private void OnGameplayCompleted(GameSessionController sender)
    {
      this.animator.SetInteger("CurrentState", 3);

      this.soundBank.Play("win");

      this.gameResultsView.Refresh();

      // We're done reporting analytics for the session.
      Metrics.ReportRoundComplete(this.player.GameInProgress.Difficulty);

      // Update difficulty stats
      {
        // Stats are updated before the achievement checks below, so TotalCompleted and TotalTime
        // already include this round when those checks read them.
        var difficultyStats = this.player.StatsByDifficulty[(int)this.player.GameInProgress.Difficulty];
        difficultyStats.TotalTime += this.player.GameInProgress.TotalTime;
        ++difficultyStats.TotalCompleted;
        if (this.player.GameInProgress.Grid.Flawless)
        {
          ++difficultyStats.TotalPerfects;
        }

        // A negative AverageTime means there is no prior average. Otherwise a running mean is
        // kept: an average of 100 over one round plus a new 70 gives 100 × 1/2 + 70 × 1/2 = 85.
        if (difficultyStats.AverageTime < 0)
        {
          difficultyStats.AverageTime = this.player.GameInProgress.TotalTime;
        }
        else
        {
          float oldCompleted = difficultyStats.TotalCompleted - 1;
          float newCompleted = difficultyStats.TotalCompleted;
          difficultyStats.AverageTime = (difficultyStats.AverageTime * (oldCompleted / newCompleted)) + (this.player.GameInProgress.TotalTime * (1f / newCompleted));
        }

        // A BestTime of -1 means no best time has been recorded yet.
        if (difficultyStats.BestTime == -1 || this.player.GameInProgress.TotalTime < difficultyStats.BestTime)
        {
          difficultyStats.BestTime = this.player.GameInProgress.TotalTime;
        }
      }

      // Report metagame services achievements
      this.CheckCompletedPuzzleAchievements();

      // Time-based achievements should be unlocked after completed puzzles
      this.CheckTimeAchievements();

      this.CheckFtueCompletion();

      this.mainMenuView.Refresh();

      // The round is cleared only after reporting, because the checks above read it; the cloud
      // save then stores the player with no round in progress.
      this.player.GameInProgress = null;

      this.SavePlayer(true);
    }

    private void OnGameplayQuit(GameSessionController sender)
    {
      this.animator.SetInteger("CurrentState", 1);

      // Update session-based achievements
      {
        // Quitting adds play time toward the time achievements, but it adds no completion and does
        // not touch the average or best time.
        var difficultyStats = this.player.StatsByDifficulty[(int)this.player.GameInProgress.Difficulty];
        difficultyStats.TotalTime += this.player.GameInProgress.TotalTime;
      }
      this.CheckTimeAchievements();

      this.CheckFtueCompletion();

      this.mainMenuView.Refresh();

      this.player.GameInProgress = null;

      this.SavePlayer(true);
    }

    private void OnGameSessionSoundToggled(GameSessionController sender)
    {
      this.player.PlayerPreferences.SoundEnabled = sender.SoundEnabled;
      // Sound is applied to the whole app by setting the listener volume to full or zero.
      AudioListener.volume = this.player.PlayerPreferences.SoundEnabled ? 1 : 0;
      this.SavePlayer();
    }

    private void OnGameSessionLefthandedToggled(GameSessionController sender)
    {
      this.player.PlayerPreferences.Lefthanded = sender.Lefthanded;
      this.SavePlayer();
    }

    private void OnAnnotationsOpenStateChanged(GameSessionController sender)
    {
      this.player.PlayerPreferences.AnnotationsOpen = sender.AnnotationsOpen;
      this.SavePlayer();
    }

    /// <summary>
    /// Every state change in the session is saved locally only.
    /// </summary>
    private void OnGameSessionStateModified(GameSessionController sender)
    {
      this.SavePlayer();
    }

    private void OnGameResultsCompleted(GameResultsView sender)
    {
      this.DisplayMainMenu();
    }

    private void SavePlayer(bool withCloud = false)
    {
      // The local save always happens; the remote copy is written only at the end of a round.
      LocalPlayerStorage.Save(this.player);

      if (withCloud)
      {
        this.remotePlayer.Save(this.player);
      }
    }

    private void CheckCompletedPuzzleAchievements()
    {
      // The leaderboard score below is TotalTime cast to long, which drops fractions, so 95.7
      // seconds is reported as 95.
      var difficulty = this.player.GameInProgress.Difficulty;
      var difficultyStats = this.player.StatsByDifficulty[(int)difficulty];

      // Save our best time to the leaderboard
      Metagame.Instance.ReportScore((long)this.player.GameInProgress.TotalTime, Metagame.GetLeaderboardIdForDifficulty(difficulty));

      // Complete 1 puzzle achievements
      Metagame.Instance.ReportAchievement(1, 1, Metagame.GetCompleteAchievementForDifficulty(difficulty));

      // Complete 25 puzzle achievements
      Metagame.Instance.ReportAchievement(difficultyStats.TotalCompleted, 25, Metagame.GetComplete25AchiementForDifficulty(difficulty));

      // Consecutive perfects achievements
      if (this.player.GameInProgress.Grid.Flawless)
      {
        // A flawless round extends the streak and reports every tier with the new count; any
        // flawed round resets the streak to 0.
        ++this.player.ConsecutivePerfects;

        foreach (var consecutivePerfectsTier in Metagame.GetConsecutivePerfectsTiers())
        {
          Metagame.Instance.ReportAchievement(this.player.ConsecutivePerfects, consecutivePerfectsTier.NumRequired, consecutivePerfectsTier.AchievementId);
        }
      }
      else
      {
        this.player.ConsecutivePerfects = 0;
      }

      // Complete a puzzle for 5 consecutive days achievement
      {
        // LastSeen returns -1 when the flag was never marked, and the first completion is then
        // treated as one day since the last. Otherwise the stored value is read as UTC ticks and
        // compared by local calendar date, so 23:00 yesterday against 08:00 today gives 1.
        long lastSeenCompletedPuzzleDay = this.player.SeenFlags.LastSeen("lastCompletedPuzzleDay");
        int daysSinceLastCompleted = 1;
        if (lastSeenCompletedPuzzleDay != -1)
        {
          var now = DateTime.Now.Date;
          var lastSeenDate = new DateTime(lastSeenCompletedPuzzleDay, DateTimeKind.Utc).ToLocalTime().Date;
          daysSinceLastCompleted = (int)(now - lastSeenDate).TotalDays;
        }

        // A gap of one day extends the streak, the same day leaves it unchanged, and a larger gap
        // resets it to 1. A negative gap, from a clock set back, also leaves the streak unchanged.
        if (daysSinceLastCompleted == 1)
        {
          ++this.player.ConsecutiveCompletedPuzzleDays;
          Metagame.Instance.ReportAchievement(
            this.player.ConsecutiveCompletedPuzzleDays,
            5,
            Metagame.GetConsecutiveCompletedPuzzleDaysAchievement());
        }
        else if (daysSinceLastCompleted > 1)
        {
          this.player.ConsecutiveCompletedPuzzleDays = 1;
        }

        // The day is marked after the comparison, so the next completion is measured from today.
        this.player.SeenFlags.MarkSeen("lastCompletedPuzzleDay");
      }
    }

    private void CheckTimeAchievements()
    {
      // Time-based achievements
      float totalTime = 0;
      // Play time is summed over all difficulties and truncated to whole seconds before each tier
      // comparison.
      foreach (var stats in this.player.StatsByDifficulty)
      {
        totalTime += stats.TotalTime;
      }

      foreach (var timeTier in Metagame.GetTimeTiers())
      {
        Metagame.Instance.ReportAchievement((int)totalTime, (int)timeTier.SecondsRequired, timeTier.AchievementId);
      }
    }

    private void CheckFtueCompletion()
    {
      if (!this.player.SeenFlags.HasSeen("completedFtueRound"))
      {
        this.player.SeenFlags.MarkSeen("completedFtueRound");
      }
    }
  } // GameFlowView
} // ZenteNix.Sudoku
