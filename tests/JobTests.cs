using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZenteNix.Sudoku;

/// <summary>
/// One short test a job, through the example's scene.
/// </summary>
public class JobTests : SceneTest
{
    [Fact]
    public void Job01_Start_RunsTheChainInOrderThenShowsTheMenuOrResumesTheRound()
    {
        Start();
        var printed = Output.ToString();
        var steps = new[] { "[Play Games] signed in", "[Play Games] cloud slot 0", "[AdColony] configured", "[AdMob] banner",
            "[AdMob] interstitial loaded", "[Kontagent] session started", "[CrossPromotion] initialized", "[sound] game_load" };
        // IndexOf finds each step's first print, so the sorted check proves that the chain ran in
        // this order.
        var at = steps.Select(s => printed.IndexOf(s)).ToArray();
        Assert.DoesNotContain(-1, at);
        Assert.Equal(at.OrderBy(i => i), at);
        // State 1 is the menu in these tests; 2 is a round and 3 the results.
        Assert.Equal(1, Parameter("Game", "CurrentState"));
        Assert.Equal(1f, AudioListener.volume);

        Run("tap Menu/Hard/Play");
        var seed = Show("Session/Seed");
        Player.PlayerPreferences.SoundEnabled = false;
        LocalPlayerStorage.Save(Player);
        // A restart with a round in progress goes straight back to it (state 2) with the same
        // seed. It also applies the saved sound preference to AudioListener.volume.
        Start();
        Assert.Equal(2, Parameter("Game", "CurrentState"));
        Assert.Equal(seed, Show("Session/Seed"));
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void Job02_Menu_TilesShowTheirStatsAndSelectExpandAndContract()
    {
        var saved = new Player { LastPlayedDifficulty = Difficulty.Hard };
        var stats = saved.StatsByDifficulty[(int)Difficulty.Medium];
        stats.BestTime = 65;
        stats.AverageTime = 3725.9f;
        stats.TotalCompleted = 4;
        stats.TotalPerfects = 2;
        stats.TotalTime = 45;
        Start(saved);
        // 65 s shows as "1m 5s" and 3725.9 s as "1h 2m 5s". A difficulty with no best time shows
        // "--".
        Assert.Equal("Menu/Medium/Best/Tile \"1m 5s\"", Show("Menu/Medium/Best/Tile"));
        Assert.Equal("Menu/Medium/Best/Info \"1m 5s\"", Show("Menu/Medium/Best/Info"));
        Assert.Equal("Menu/Medium/Average \"1h 2m 5s\"", Show("Menu/Medium/Average"));
        Assert.Equal("Menu/Medium/Completed \"4\"", Show("Menu/Medium/Completed"));
        Assert.Equal("Menu/Medium/Perfect \"2\"", Show("Menu/Medium/Perfect"));
        Assert.Equal("Menu/Medium/Played \"45s\"", Show("Menu/Medium/Played"));
        Assert.Equal("Menu/Easy/Best/Tile \"--\"", Show("Menu/Easy/Best/Tile"));
        // The tile of the last played difficulty starts selected.
        Assert.Equal(true, Parameter("Menu/Hard", "Selected"));
        Assert.Equal(false, Parameter("Menu/Easy", "Selected"));

        // Selecting another tile both moves the selection and contracts the tile that was
        // expanded.
        Run("tap Menu/Hard/Info", "tap Menu/Easy/Select");
        Assert.Equal(true, Parameter("Menu/Easy", "Selected"));
        Assert.Equal(false, Parameter("Menu/Hard", "Selected"));
        Assert.Equal(false, Parameter("Menu/Hard", "Expanded"));
        Run("tap Menu/Easy/Info");
        Assert.Equal(true, Parameter("Menu/Easy", "Expanded"));
        Run("tap Menu/Easy/Back");
        Assert.Equal(false, Parameter("Menu/Easy", "Expanded"));
    }

    [Fact]
    public void Job03_NewRound_GeneratesOrTakesTheNextExpertPuzzleAndCountsTheAttempt()
    {
        var saved = new Player();
        saved.StatsByDifficulty[(int)Difficulty.Expert].AccessOrderSeed = 7;
        saved.StatsByDifficulty[(int)Difficulty.Expert].AccessOrderIndex = 4;
        Start(saved);
        Run("tap Menu/Medium/Play");
        var game = Player.GameInProgress;
        Assert.Equal("Session/Seed \"Medium #" + game.Seed + "\"", Show("Session/Seed"));
        var generated = TorriRia.LANVAVEX.Sudoku.generate(2, game.Seed);
        Assert.Equal(generated.Givens, game.Grid.Cells.Select(c => c.Guess));
        // The grid keeps the absolute value of each generated solution entry.
        Assert.Equal(generated.Solution.Select(Math.Abs), game.Grid.Cells.Select(c => c.Solution));
        // The attempt is counted and saved when the round starts, not when it ends.
        Assert.Equal(1, LocalPlayerStorage.Load().StatsByDifficulty[(int)Difficulty.Medium].TotalAttempted);

        Run("tap Session/Pause/Portrait", "tap Session/PauseMenu/Quit", "tap Menu/Expert/Play");
        // A provider over the same stats (seed 7, index 4) yields the puzzle the round got.
        // Afterwards the saved index is 5, and static puzzles show seed #0.
        var expected = new StaticGridProvider("StaticGrids/expert", saved.StatsByDifficulty[(int)Difficulty.Expert]).Next();
        Assert.Equal("Session/Seed \"Expert #0\"", Show("Session/Seed"));
        Assert.Equal(expected.Cells.Select(c => c.Guess), Grid.Cells.Select(c => c.Guess));
        Assert.Equal(expected.Cells.Select(c => c.Solution), Grid.Cells.Select(c => c.Solution));
        Assert.Equal(5, LocalPlayerStorage.Load().StatsByDifficulty[(int)Difficulty.Expert].AccessOrderIndex);
    }

    [Fact]
    public void Job04_Digits_SelectPenaliseThenFill()
    {
        Start();
        Play();
        var cell = EmptyCell();
        var digit = Grid.Cells[cell].Solution;
        var peer = Grid.GetInfluences(cell).First(i => Grid.Cells[i].Guess == 0);
        Grid.Cells[peer].SetAnnotation(digit);
        TapCell(cell);
        Assert.Equal(3, Parameter(Cells + cell, "SecondaryState"));

        var time = Player.GameInProgress.TotalTime;
        var wrong = WrongDigit(cell);
        TapDigit(wrong);
        // A wrong digit costs 5 s; the extra 0.5 s allows for frame time.
        Assert.InRange(Player.GameInProgress.TotalTime - time, 5, 5.5);
        Assert.Equal(Cells + cell + "/Incorrect(Clone)/Text \"+5s\"", Show(Cells + cell + "/Incorrect(Clone)/Text"));
        Assert.Equal((int)UIState.Disabled, Parameter("Session/Gameplay/Panels/Numbers/" + wrong, "CurrentUIState"));
        TapDigit(WrongDigit(cell, 1));
        TapDigit(wrong);
        // Repeating a failed digit costs another 5 s (5 + 5 + 5 = 15), but the failed guess is
        // recorded only once, as the count of 2 below shows.
        Assert.InRange(Player.GameInProgress.TotalTime - time, 15, 15.5);

        TapDigit(digit);
        Assert.Equal(digit, Grid.Cells[cell].Guess);
        Assert.Equal(Cells + cell + "/Symbol sprite=" + digit, Show(Cells + cell + "/Symbol"));
        // Placing a digit removes it from the notes of its peers.
        Assert.False(Grid.Cells[peer].HasAnnotation(digit));
        Assert.Equal(2, Player.GameInProgress.Grid.Cells.Sum(c => c.FailedGuesses.Count));
    }

    [Fact]
    public void Job05_Highlight_ADigitHighlightsItsCellsAndHintsTheBoxesThatLackIt()
    {
        Start();
        Play();
        var digit = Grid.Cells.First(c => c.Guess > 0).Guess;
        TapDigit(digit);
        for (int i = 0; i < 81; i++)
        {
            var lacking = !Grid.GetSubgrid(Grid.GetSubgridFromIndex(i)).Any(j => Grid.Cells[j].Guess == digit);
            // State 2 marks cells holding the digit, 1 the cells of boxes that lack it, 0 the
            // rest.
            Assert.Equal(Grid.Cells[i].Guess == digit ? 2 : lacking ? 1 : 0, Parameter(Cells + i, "SecondaryState"));
        }
        TapDigit(digit);
        Assert.All(Enumerable.Range(0, 81), i => Assert.Equal(0, Parameter(Cells + i, "SecondaryState")));

        var filled = Enumerable.Range(0, 81).First(i => Grid.Cells[i].Guess > 0);
        TapCell(filled);
        Assert.Equal(2, Parameter(Cells + filled, "SecondaryState"));
        TapCell(filled);
        Assert.Equal(0, Parameter(Cells + filled, "SecondaryState"));
    }

    [Fact]
    public void Job06_Notes_ToggleAddRemoveClearUndoRedo()
    {
        Start();
        Play();
        Run("tap Session/Gameplay/Panels/Toggle");
        Assert.Equal(true, Parameter("Session/Gameplay/Panels", "Open"));
        // The open state of the panel is a preference and is saved at once.
        Assert.True(LocalPlayerStorage.Load().PlayerPreferences.AnnotationsOpen);

        var cell = EmptyCell();
        TapCell(cell);
        // Tapping 4 twice toggles it off again, leaving only 3.
        Run("tap Session/Gameplay/Panels/Notes/3", "tap Session/Gameplay/Panels/Notes/4", "tap Session/Gameplay/Panels/Notes/4");
        Assert.Equal(new[] { 3 }, Grid.Cells[cell].Annotations);
        Assert.Equal(Cells + cell + "/Notes/3 sprite=3", Show(Cells + cell + "/Notes/3"));
        Assert.False(Scene.Find(Cells + cell + "/Notes/4").activeSelf);

        Run("tap Session/Gameplay/Panels/Notes/5", "tap Session/Gameplay/Panels/Notes/Clear");
        Assert.Empty(Grid.Cells[cell].Annotations);
        Run("tap Session/Gameplay/Panels/Notes/Undo");
        // A Clear is undone as one step, restoring every note it removed.
        Assert.Equal(new[] { 3, 5 }, Grid.Cells[cell].Annotations);
        Run("tap Session/Gameplay/Panels/Notes/Undo", "tap Session/Gameplay/Panels/Notes/Redo");
        Assert.Equal(new[] { 3, 5 }, Grid.Cells[cell].Annotations);
        Run("tap Session/Gameplay/Panels/Notes/Redo");
        // The second undo took back the 5, and the first redo restored it. This redo repeats the
        // Clear.
        Assert.Empty(Grid.Cells[cell].Annotations);
    }

    [Fact]
    public void Job07_Pause_StopsTheTimerSetsSoundAndHandednessAndQuits()
    {
        Start();
        Play();
        Run("wait 2");
        Assert.Equal("Session/Timer \"0:02\"", Show("Session/Timer"));
        Run("tap Session/Pause/Landscape", "wait 5");
        Assert.True(Scene.Find("Session/PauseMenu").activeSelf);
        // A paused timer stays at 0:02 through the 5 s wait.
        Assert.Equal("Session/Timer \"0:02\"", Show("Session/Timer"));

        Run("tap Session/PauseMenu/Sound", "tap Session/PauseMenu/Lefthanded");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(true, Parameter("Session/Orientation", "lefthanded"));
        var saved = LocalPlayerStorage.Load().PlayerPreferences;
        Assert.False(saved.SoundEnabled);
        Assert.True(saved.Lefthanded);
        Run("tap Session/PauseMenu/Sound");
        Assert.Equal(1f, AudioListener.volume);

        Run("tap Session/PauseMenu/Close", "wait 1");
        Assert.False(Scene.Find("Session/PauseMenu").activeSelf);
        Assert.Equal("Session/Timer \"0:03\"", Show("Session/Timer"));
        Run("tap Session/Pause/Portrait");
        var played = Player.GameInProgress.TotalTime;
        Run("tap Session/PauseMenu/Quit");
        Assert.Equal(1, Parameter("Game", "CurrentState"));
        Assert.Null(Player.GameInProgress);
        // Quitting adds the round's time to the difficulty's total and drops the round in
        // progress.
        Assert.Equal(played, LocalPlayerStorage.Load().StatsByDifficulty[(int)Difficulty.Easy].TotalTime);
        Assert.Equal("Menu/Easy/Played \"3s\"", Show("Menu/Easy/Played"));
    }

    [Fact]
    public void Job08_Tutorials_IntroHighlightingNotesAndHowToPlay()
    {
        Start();
        Run("tap Menu/Easy/Play", "wait 2");
        Assert.Equal(true, Parameter("Session/Intro", "Shown"));
        // The intro dialog holds the timer at 0:00 while it is open.
        Assert.Equal("Session/Timer \"0:00\"", Show("Session/Timer"));
        Run("tap Session/Intro/Close", "wait 1");
        Assert.Equal("Session/Timer \"0:01\"", Show("Session/Timer"));
        Assert.True(Player.SeenFlags.HasSeen("ftueDialogIntro"));

        for (int i = 0; i < 3; i++)
        {
            var cell = EmptyCell();
            TapCell(cell);
            TapDigit(Grid.Cells[cell].Solution);
            // The highlighting tip appears only on the third right digit of the round.
            Assert.Equal(i == 2, true.Equals(Parameter("Session/Highlighting", "Shown")));
        }
        Run("tap Session/Highlighting/Close");
        Assert.True(Player.SeenFlags.HasSeen("ftueDialogHighlightDigit"));

        // The notes tip comes at the third right digit of a round after a finished one.
        Run("tap Session/Pause/Portrait", "tap Session/PauseMenu/Quit", "tap Menu/Easy/Play");
        Assert.True(Player.SeenFlags.HasSeen("completedFtueRound"));
        for (int i = 0; i < 3; i++)
        {
            var cell = EmptyCell();
            TapCell(cell);
            TapDigit(Grid.Cells[cell].Solution);
        }
        Assert.Equal(true, Parameter("Session/Notes", "Shown"));
        Run("tap Session/Notes/Close");

        // How to play from the pause menu of a first round keeps the timer stopped until Close.
        Start(new Player());
        Run("tap Menu/Easy/Play", "tap Session/Intro/Close", "wait 1", "tap Session/Pause/Portrait", "tap Session/PauseMenu/HowToPlay");
        // Opening How to play marks all three tips as seen.
        Assert.True(Player.SeenFlags.HasSeen("ftueDialogIntro") && Player.SeenFlags.HasSeen("ftueDialogHighlightDigit") && Player.SeenFlags.HasSeen("ftueDialogAnnotations"));
        foreach (var dialog in new[] { "Intro", "Highlighting", "Notes" })
        {
            Assert.Equal(true, Parameter("HowToPlay/" + dialog, "Shown"));
            Run("tap HowToPlay/" + dialog + "/Close");
            Assert.Equal(false, Parameter("HowToPlay/" + dialog, "Shown"));
        }
        Run("wait 3");
        // The timer stays stopped while How to play is open on top of the pause menu.
        Assert.Equal("Session/Timer \"0:01\"", Show("Session/Timer"));
        Run("tap Session/PauseMenu/Close", "wait 1");
        Assert.Equal("Session/Timer \"0:02\"", Show("Session/Timer"));
        Assert.Contains("[Kontagent] event screen v=1 st1=help st2=accessed", Output.ToString());

        Run("tap Session/Pause/Portrait", "tap Session/PauseMenu/Quit", "tap Menu/HowToPlay");
        Assert.Equal(true, Parameter("HowToPlay/Intro", "Shown"));
    }

    [Fact]
    public void Job09_Finish_ShowsTheResultsUpdatesTheStatsAndReports()
    {
        Start();
        Play();
        var last = EmptyCell();
        // Waiting after the fill puts about 2 s on the round's clock before the last digit.
        FillAllBut(last);
        Run("wait 2");
        TapCell(last);
        TapDigit(Grid.Cells[last].Solution);
        Run("wait 1");
        // For 1 s after the last digit the round stays in state 2; the results (state 3) come
        // after that.
        Assert.Equal(2, Parameter("Game", "CurrentState"));
        Run("wait 1");
        Assert.Equal(3, Parameter("Game", "CurrentState"));
        Assert.Equal("Results/Difficulty \"EASY\"", Show("Results/Difficulty"));
        Assert.Equal("Results/Time \"0:02\"", Show("Results/Time"));
        Assert.Equal("Results/Best \"0:02\"", Show("Results/Best"));
        Run("wait 1");
        Assert.True(Scene.Find("Results/NewBest").activeSelf);
        Assert.True(Scene.Find("Results/Perfect").activeSelf);

        var stats = LocalPlayerStorage.Load().StatsByDifficulty[(int)Difficulty.Easy];
        Assert.Equal(1, stats.TotalCompleted);
        Assert.Equal(1, stats.TotalPerfects);
        Assert.InRange(stats.BestTime, 2, 3);
        Assert.Equal(stats.BestTime, stats.AverageTime);
        Assert.Equal(stats.BestTime, stats.TotalTime);
        var printed = Output.ToString();
        // The best time is reported as a score in thousandths, so this 2 s round gives 2000.
        Assert.Contains("[Play Games] score 2000 on placeholder_best_time_easy", printed);
        Assert.Contains("[Play Games] achievement placeholder_ach_complete_easy 100%", printed);
        // 1 of 25 completions gives 4%, and 1 of 5 days gives 20%.
        Assert.Contains("[Play Games] achievement placeholder_ach_complete_25_easy 4%", printed);
        Assert.Contains("[Play Games] achievement placeholder_ach_1_perfect 100%", printed);
        Assert.Contains("[Play Games] achievement placeholder_ach_5_days_played 20%", printed);
        Assert.Contains("[Play Games] achievement placeholder_ach_play_1_hour", printed);
        Assert.Contains("[Kontagent] event gameplay v=1 st1=easy st2=round st3=completed", printed);
        Assert.Contains("[Play Games] cloud slot 0 saved", printed);

        Run("tap Results/Restart");
        Assert.Equal(1, Parameter("Game", "CurrentState"));
        Assert.Equal("Menu/Easy/Completed \"1\"", Show("Menu/Easy/Completed"));

        // A quicker round shows its own time as the best.
        Play();
        last = EmptyCell();
        FillAllBut(last);
        TapCell(last);
        TapDigit(Grid.Cells[last].Solution);
        Run("wait 2");
        Assert.Equal("Results/Best \"0:00\"", Show("Results/Best"));

        // A round quit in the delay before its results ends there; the next round goes on.
        Run("tap Results/Restart");
        Play();
        last = EmptyCell();
        FillAllBut(last);
        TapCell(last);
        TapDigit(Grid.Cells[last].Solution);
        Run("tap Session/Pause/Portrait", "tap Session/PauseMenu/Quit");
        Play();
        // Two seconds into the new round, the game is still in a round and not on a results
        // screen.
        Run("wait 2");
        Assert.Equal(2, Parameter("Game", "CurrentState"));
    }

    [Fact]
    public void Job10_Profile_SavedAfterEachChangeAndLoadedBackWhole()
    {
        Start();
        Play(Difficulty.Hard);
        var cell = EmptyCell();
        TapCell(cell);
        Run("tap Session/Gameplay/Panels/Notes/2", "tap Session/Gameplay/Panels/Notes/7");
        TapDigit(WrongDigit(cell));

        var loaded = LocalPlayerStorage.Load();
        Assert.Equal(Difficulty.Hard, loaded.LastPlayedDifficulty);
        Assert.Equal(Player.GameInProgress.Seed, loaded.GameInProgress.Seed);
        // The saved time includes the 5 s penalty and cannot exceed the live clock.
        Assert.InRange(loaded.GameInProgress.TotalTime, 5, Player.GameInProgress.TotalTime);
        Assert.Equal(Grid.Cells.Select(c => c.Guess), loaded.GameInProgress.Grid.Cells.Select(c => c.Guess));
        Assert.Equal(new[] { 2, 7 }, loaded.GameInProgress.Grid.Cells[cell].Annotations);
        Assert.Equal(new[] { WrongDigit(cell) }, loaded.GameInProgress.Grid.Cells[cell].FailedGuesses);
        // The undo stack lists the latest note first: 7 was added after 2.
        Assert.Equal(new[] { 7, 2 }, loaded.GameInProgress.Grid.UndoStack.Select(a => a.Annotations.Single()));
        Assert.True(loaded.SeenFlags.HasSeen("ftueDialogIntro"));
    }

    [Fact]
    public void Job11_Cloud_LoadedAtStartWrittenAtTheEndOfEachRoundAndMergedOnConflict()
    {
        Start();
        Play(Difficulty.Medium);
        Run("tap Session/Pause/Portrait", "tap Session/PauseMenu/Quit");
        // With the local file gone, the next start restores the profile from the cloud slot.
        File.Delete(LocalPlayerStorage.FilePath);

        Start();
        Assert.Equal(1, Player.StatsByDifficulty[(int)Difficulty.Medium].TotalAttempted);
        Assert.Equal(Difficulty.Medium, Player.LastPlayedDifficulty);
        Assert.True(Player.SeenFlags.HasSeen("ftueDialogIntro"));

        // Another device writes the slot meanwhile: both copies are merged.
        var other = new Player();
        other.StatsByDifficulty[(int)Difficulty.Hard].TotalCompleted = 9;
        // Writing the slot behind the game's back makes the next save meet a conflict. The merge
        // keeps the other copy's Hard completions and this device's Easy attempt.
        File.WriteAllText(Path.Combine(DataPath, "cloud", "slot0"), PlayerSerializer.Serialize(other));
        Play(Difficulty.Easy);
        Run("tap Session/Pause/Portrait", "tap Session/PauseMenu/Quit");
        Assert.Contains("[Play Games] cloud slot 0 conflict", Output.ToString());
        var cloud = PlayerSerializer.Deserialize(File.ReadAllText(Path.Combine(DataPath, "cloud", "slot0")));
        Assert.Equal(9, cloud.StatsByDifficulty[(int)Difficulty.Hard].TotalCompleted);
        Assert.Equal(1, cloud.StatsByDifficulty[(int)Difficulty.Easy].TotalAttempted);
        Assert.Equal(9, Player.StatsByDifficulty[(int)Difficulty.Hard].TotalCompleted);

        // A conflict where only the server copy holds data keeps that copy's progress.
        other.StatsByDifficulty[(int)Difficulty.Expert].TotalCompleted = 4;
        var handler = (GooglePlayGames.BasicApi.OnStateLoadedListener)typeof(RemotePlayerStorage).GetField("playServicesStateHandler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Get<StartupController>("Startup").RemotePlayer);
        // A null local copy stands for a conflict in which only the server holds data.
        var resolved = handler.OnStateConflict(0, null, System.Text.Encoding.UTF8.GetBytes(PlayerSerializer.Serialize(other)));
        Assert.Equal(4, PlayerSerializer.Deserialize(System.Text.Encoding.UTF8.GetString(resolved)).StatsByDifficulty[(int)Difficulty.Expert].TotalCompleted);
    }

    [Fact]
    public void Job12_LeaderboardsAndAchievements_OpenThePlayGamesViews()
    {
        Start();
        Run("tap Menu/Hard/Services/PlayGames/Leaderboards", "tap Menu/Hard/Services/PlayGames/Achievements");
        var printed = Output.ToString();
        Assert.Contains("[Play Games] leaderboard placeholder_best_time_hard: no score", printed);
        Assert.Contains("[Play Games] achievements: ", printed);

        Metagame.Instance.ReportScore(95, Metagame.GetLeaderboardIdForDifficulty(Difficulty.Hard));
        Metagame.Instance.ReportAchievement(5, 10, "ach_10_perfect");
        Run("tap Menu/Hard/Services/PlayGames/Leaderboards", "tap Menu/Hard/Services/PlayGames/Achievements");
        printed = Output.ToString();
        Assert.Contains("[Play Games] leaderboard placeholder_best_time_hard: 95000", printed);
        // 5 of 10 gives 50%; the ids are reported with the placeholder_ prefix.
        Assert.Contains("[Play Games] achievements: placeholder_ach_10_perfect 50%", printed);
    }

    [Fact]
    public void Job13_Ads_AfterTheFirstRoundThenAtMostOnceInFiveMinutes()
    {
        Start();
        Func<int> shown = () => Output.ToString().Split('\n').Count(l => l.StartsWith("[AdMob] interstitial shown"));
        Play();
        Run("tap Session/Pause/Portrait", "tap Session/PauseMenu/Quit");
        // No interstitial follows the first round.
        Assert.Equal(0, shown());
        Play();
        Run("tap Session/Pause/Portrait", "tap Session/PauseMenu/Quit");
        Assert.Equal(1, shown());
        // Showing an interstitial loads the next one.
        Assert.Equal(2, Output.ToString().Split('\n').Count(l => l.StartsWith("[AdMob] interstitial loaded")));
        Play();
        Run("tap Session/Pause/Portrait", "tap Session/PauseMenu/Quit");
        // A third round within five minutes of the last ad shows none.
        Assert.Equal(1, shown());
        // Moving the recorded times back six minutes lets the next ad through.
        Player.SeenFlags.Warp(TimeSpan.FromMinutes(-6));
        Play();
        Run("tap Session/Pause/Portrait", "tap Session/PauseMenu/Quit");
        Assert.Equal(2, shown());

        typeof(AdMobController).GetField("interstitialAdUnitIdAndroid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(Get<AdMobController>("Session/Orientation"), null);
        Player.SeenFlags.Warp(TimeSpan.FromMinutes(-6));
        Play();
        Run("tap Session/Pause/Portrait", "tap Session/PauseMenu/Quit");
        // Without an AdMob interstitial id, the AdColony video is shown instead.
        Assert.Contains("[AdColony] video ad shown", Output.ToString());

        var banners = Output.ToString().Split('\n').Count(l => l.StartsWith("[AdMob] banner loaded"));
        Run("orient landscape", "wait 0.1");
        // A change of orientation loads a new banner.
        Assert.Equal(banners + 1, Output.ToString().Split('\n').Count(l => l.StartsWith("[AdMob] banner loaded")));
        Assert.Equal(true, Parameter("Session/Orientation", "landscape"));
    }

    [Fact]
    public void Job14_AnalyticsAndLinks_SessionEventsAppOpenAndHelp()
    {
        Start();
        Run("pause", "resume", "tap Menu/Help");
        Play(Difficulty.Expert);
        var printed = Output.ToString();
        Assert.Contains("[AdX] app open adx-client", printed);
        var session = printed.IndexOf("[Kontagent] session started upsight-android");
        var stopped = printed.IndexOf("[Kontagent] session stopped");
        Assert.InRange(session, 0, stopped);
        // Pausing stops the analytics session, and resuming starts a new one after the stop.
        Assert.True(printed.IndexOf("[Kontagent] session started upsight-android", stopped) > stopped);
        Assert.Contains("[Kontagent] event screen v=1 st1=help st2=accessed", printed);
        Assert.Contains("[OpenURL] https://example.com/sudoku/help", printed);
        Assert.Contains("[Kontagent] event gameplay v=1 st1=expert st2=round st3=started", printed);
    }
}
