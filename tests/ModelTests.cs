/*
 * Exercises the sudoku model directly, without a scene, with each fact building its own objects
 * and asserting on what they return. The facts cover grid index arithmetic, the merge rules of
 * stats, players and seen flags, the seeded order of the static grid provider, the metagame
 * facade's ids, tiers and connection gating, and the metrics console output. Two shared helpers
 * support them: a solution signature that identifies a grid, and a recording platform double that
 * logs each call as a string. The metrics fact swaps Console.Out and restores it in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenteNix.Sudoku;

/// <summary>
/// The rules of the game's model: grid geometry, merges, serialization, the Expert list, the
/// metagame facade and the analytics fields.
/// </summary>
public class ModelTests
{
    [Fact]
    public void Grid_GeometryAndInfluences()
    {
        var grid = new Grid();
        // With nine columns, index 23 is row 23/9=2 and column 23%9=5, and its subgrid is (2/3)*3
        // + 5/3 = 1.
        Assert.Equal((2, 5, 1), (grid.GetRowFromIndex(23), grid.GetColumnFromIndex(23), grid.GetSubgridFromIndex(23)));
        // Index 40 is row 4, column 4, so its subgrid is 1*3+1=4, the centre block.
        Assert.Equal(4, grid.GetSubgridFromIndex(40));
        // Subgrid 4 starts at row 3, column 3 (index 30), and each following row of the block adds
        // 9.
        Assert.Equal(new[] { 30, 31, 32, 39, 40, 41, 48, 49, 50 }, grid.GetSubgrid(4));
        // Column 4 is 4 + 9k for k from 0 to 8.
        Assert.Equal(new[] { 4, 13, 22, 31, 40, 49, 58, 67, 76 }, grid.GetColumn(4));
        // Cell 0 sits at (0,0) and cell 80 at (8,8), and the expected 16 equals 8 rows plus 8
        // columns.
        Assert.Equal(16, grid.GetCellDistance(0, 80));
        // Row 9 is past the last row, and the lookup gives null rather than throwing.
        Assert.Null(grid.GetCellAt(9, 0));
        // The lookup hands back the stored cell object itself, and (8,8) maps to 8*9+8=80.
        Assert.Same(grid.Cells[80], grid.GetCellAt(8, 8));

        // Cell 40's peers are 8 in its row, 8 in its column and the 4 block cells that share
        // neither, 20 in all; equal distinct and total counts show no peer is listed twice.
        var influences = grid.GetInfluences(40).ToList();
        Assert.Equal(20, influences.Distinct().Count());
        Assert.Equal(20, influences.Count);
        Assert.DoesNotContain(40, influences);
        // Cell 30 shares only the centre block with 40 and is included, while 29 (row 3, column 2)
        // lies in block 3 and shares nothing.
        Assert.Contains(30, influences);
        Assert.DoesNotContain(29, influences);

        // Nine guesses of 5 count as a completed digit here even though they all sit in one row.
        foreach (var i in grid.GetRow(0))
        {
            grid.Cells[i].Guess = 5;
        }
        Assert.True(grid.HasCompletedDigit(5));
        // No cell has a failed guess yet, and a single failed guess on any cell is enough to clear
        // Flawless.
        Assert.True(grid.Flawless);
        grid.Cells[3].FailedGuesses.Add(2);
        Assert.False(grid.Flawless);
    }

    [Fact]
    public void Merge_StatsPreferencesAndPlayer()
    {
        var mine = new DifficultyStats { TotalCompleted = 3, TotalPerfects = 1, TotalAttempted = 9, BestTime = -1, AverageTime = 80, TotalTime = 100, AccessOrderSeed = 1, AccessOrderIndex = 5 };
        // In this case every count, TotalTime and both access-order fields come out as the larger
        // of the two values; an unset BestTime of -1 takes the other's 50, and AverageTime keeps
        // 80 against the other's -1.
        mine.Merge(new DifficultyStats { TotalCompleted = 4, TotalPerfects = 0, TotalAttempted = 2, BestTime = 50, AverageTime = -1, TotalTime = 300, AccessOrderSeed = 2, AccessOrderIndex = 3 });
        Assert.Equal((4, 1, 9), (mine.TotalCompleted, mine.TotalPerfects, mine.TotalAttempted));
        Assert.Equal((50f, 80f, 300f), (mine.BestTime, mine.AverageTime, mine.TotalTime));
        Assert.Equal((2, 5), (mine.AccessOrderSeed, mine.AccessOrderIndex));
        // A lower BestTime of 40 replaces 50, but a higher AverageTime of 90 does not replace 80.
        mine.Merge(new DifficultyStats { BestTime = 40, AverageTime = 90 });
        Assert.Equal((40f, 80f), (mine.BestTime, mine.AverageTime));
        var empty = new DifficultyStats();
        empty.Merge(new DifficultyStats());
        // When both copies are unset, the -1 markers survive the merge.
        Assert.Equal((-1f, -1f), (empty.BestTime, empty.AverageTime));

        var game = new GameState { Seed = 1 };
        var player = new Player { GameInProgress = game, ConsecutivePerfects = 4, ConsecutiveCompletedPuzzleDays = 1, LastPlayedDifficulty = Difficulty.Hard };
        var other = new Player { GameInProgress = new GameState { Seed = 2 }, ConsecutivePerfects = 2, ConsecutiveCompletedPuzzleDays = 3, LastPlayedDifficulty = Difficulty.Easy };
        other.PlayerPreferences.SoundEnabled = false;
        other.PlayerPreferences.AnnotationsOpen = true;
        other.StatsByDifficulty[2].TotalCompleted = 7;
        // Here the player keeps its own game, the larger perfect streak (4) and the larger day
        // streak (3), takes the other's last difficulty and preferences, and merges the
        // per-difficulty stats.
        player.Merge(other);
        // Merging null must not throw or change anything asserted below.
        player.Merge(null);
        Assert.Same(game, player.GameInProgress);
        Assert.Equal((4, 3, Difficulty.Easy), (player.ConsecutivePerfects, player.ConsecutiveCompletedPuzzleDays, player.LastPlayedDifficulty));
        Assert.Equal((false, false, true), (player.PlayerPreferences.SoundEnabled, player.PlayerPreferences.Lefthanded, player.PlayerPreferences.AnnotationsOpen));
        Assert.Equal(7, player.StatsByDifficulty[2].TotalCompleted);
        var fresh = new Player();
        fresh.Merge(other);
        // A player with no game in progress adopts the other's game object.
        Assert.Same(other.GameInProgress, fresh.GameInProgress);
    }

    [Fact]
    public void SeenFlags_MergeAddsTheOtherCopysFlagsAndKeepsTheLaterTime()
    {
        var early = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        var late = early.AddDays(3);
        var mine = new SeenFlags();
        mine.MarkSeen("both", early);
        mine.MarkSeen("mine", late);
        mine.MarkSeen("newer here", late);
        var other = new SeenFlags();
        other.MarkSeen("both", late);
        other.MarkSeen("theirs", early);
        other.MarkSeen("newer here", early);
        // For each key, Merge keeps the later of the two times and adds keys found only in the
        // other copy.
        mine.Merge(other);
        Assert.Equal(late.Ticks, mine.LastSeen("both"));
        Assert.Equal(late.Ticks, mine.LastSeen("mine"));
        Assert.Equal(early.Ticks, mine.LastSeen("theirs"));
        Assert.Equal(late.Ticks, mine.LastSeen("newer here"));
        // An unknown key reads as -1 ticks and as an unbounded time since.
        Assert.Equal(-1, mine.LastSeen("never"));
        Assert.Equal(TimeSpan.MaxValue, mine.TimeSince("never"));

        // Merged into a fresh install, nothing the player had seen is lost.
        var fresh = new Player();
        var cloud = new Player();
        // MarkSeen without a time still records the flag.
        cloud.SeenFlags.MarkSeen("adsViewable");
        cloud.SeenFlags.MarkSeen("lastCompletedPuzzleDay", early);
        fresh.Merge(cloud);
        Assert.True(fresh.SeenFlags.HasSeen("adsViewable"));
        Assert.Equal(early.Ticks, fresh.SeenFlags.LastSeen("lastCompletedPuzzleDay"));
    }

    [Fact]
    public void StaticGridProvider_KeepsItsSeededOrderAndWraps()
    {
        var stats = new DifficultyStats { AccessOrderSeed = 11 };
        // The same seed must yield the same order, so the grids' solutions serve as their
        // identity.
        var first = new StaticGridProvider("StaticGrids/expert", stats);
        var order = Enumerable.Range(0, 10).Select(_ => Signature(first.Next())).ToList();
        Assert.Equal(10, order.Distinct().Count());
        // Ten distinct grids followed by a repeat of the first show the order wraps after the
        // tenth, while the index keeps counting to 11.
        Assert.Equal(order[0], Signature(first.Next()));
        Assert.Equal(11, first.CurrentIndex);

        stats.AccessOrderIndex = 3;
        // A new provider resumes at the stored index, so index 3 gives the fourth grid of the
        // seed-11 order.
        Assert.Equal(order[3], Signature(new StaticGridProvider("StaticGrids/expert", stats).Next()));
        Assert.NotEqual(order, Enumerable.Range(0, 10).Select(_ => Signature(new StaticGridProvider("StaticGrids/expert", new DifficultyStats { AccessOrderSeed = 12 }).Next())));

        var grid = first.Next();
        // Each given digit matches its solution, and at least one cell is left empty for the
        // player.
        Assert.All(grid.Cells, c => Assert.True(c.Guess == 0 || c.Guess == c.Solution));
        Assert.Contains(grid.Cells, c => c.Guess == 0);
        // A missing resource path yields null instead of a grid.
        Assert.Null(new StaticGridProvider("StaticGrids/missing", stats).Next());
    }

    [Fact]
    public void Metagame_IdsTiersCappingAndNothingWhileNotConnected()
    {
        Assert.Equal(new[] { "best_time_easy", "best_time_medium", "best_time_hard", "best_time_expert" },
            Enum.GetValues(typeof(Difficulty)).Cast<Difficulty>().Select(Metagame.GetLeaderboardIdForDifficulty));
        Assert.Equal("ach_complete_med", Metagame.GetCompleteAchievementForDifficulty(Difficulty.Medium));
        Assert.Equal("ach_complete_25_expert", Metagame.GetComplete25AchiementForDifficulty(Difficulty.Expert));
        // A difficulty outside the enum has no leaderboard.
        Assert.Null(Metagame.GetLeaderboardIdForDifficulty((Difficulty)9));
        Assert.Equal(new[] { 1, 10, 25, 50 }, Metagame.GetConsecutivePerfectsTiers().Select(t => t.NumRequired));
        Assert.Equal(new[] { 3600f, 36000f, 180000f }, Metagame.GetTimeTiers().Select(t => t.SecondsRequired));

        // The double reports Success through its Initialized callback, so a failed start leaves
        // the facade disconnected and every call is dropped.
        var platform = new RecordingPlatform { Success = false };
        var metagame = new Metagame { MetagamePlatform = platform };
        metagame.Initialize(null);
        metagame.ReportScore(10, "best_time_easy");
        metagame.ShowAchievements();
        Assert.False(metagame.Connected);
        Assert.Empty(platform.Calls);

        platform.Success = true;
        metagame.Initialize(null);
        // A count of 30 against a total of 25 reaches the platform as 25/25, so progress is capped
        // at the total.
        metagame.ReportAchievement(30, 25, "ach_25_perfect");
        // A score with no leaderboard id never reaches the platform.
        metagame.ReportScore(10, null);
        metagame.ShowLeaderboard("best_time_hard");
        metagame.ShowLeaderboards();
        Assert.Equal(new[] { "achievement 25/25 ach_25_perfect", "leaderboard best_time_hard", "leaderboards" }, platform.Calls);
    }

    [Fact]
    public void Metrics_MapsTheFieldsToTheEvent()
    {
        var console = Console.Out;
        var output = new System.IO.StringWriter();
        // Metrics writes to the console, so output is captured here and the real writer is
        // restored even if a call throws.
        Console.SetOut(output);
        try
        {
            Metrics.ReportGeneric(3, "a", "b", "c", "d", "e");
            Metrics.ReportGeneric(1, "only");
            Metrics.ReportGeneric(1);
            Metrics.ReportRoundComplete(Difficulty.Hard);
        }
        finally
        {
            Console.SetOut(console);
        }
        // Strings past the third are dropped, a call with no strings prints nothing, and the
        // trailing empty entry comes from the final newline.
        Assert.Equal(new[] { "[Kontagent] event a v=3 st1=b st2=c st3=d", "[Kontagent] event only v=1", "[Kontagent] event gameplay v=1 st1=hard st2=round st3=completed", "" },
            output.ToString().Split(Environment.NewLine));
    }

    /// <summary>
    /// Joins the solutions of all 81 cells, so two grids match whenever their solutions do,
    /// whatever their givens.
    /// </summary>
    private static string Signature(Grid grid)
    {
        return string.Join(",", grid.Cells.Select(c => c.Solution));
    }

    /// <summary>
    /// Records each platform call as text, and answers Initialize through the callback the facade
    /// sets, passing the Success flag.
    /// </summary>
    private class RecordingPlatform : Metagame.IMetagamePlatform
    {
        public bool Success;
        public readonly List<string> Calls = new List<string>();

        public Action<Metagame.IMetagamePlatform, bool> Initialized { get; set; }

        public void Initialize(StartupController startup)
        {
            Initialized(this, Success);
        }

        public void ShowLeaderboards()
        {
            Calls.Add("leaderboards");
        }

        public void ShowLeaderboard(string leaderboardId)
        {
            Calls.Add("leaderboard " + leaderboardId);
        }

        public void ReportScore(long score, string leaderboardId)
        {
            Calls.Add("score " + score + " " + leaderboardId);
        }

        public void ShowAchievements()
        {
            Calls.Add("achievements");
        }

        public void ReportAchievement(int completed, int total, string achievementId)
        {
            Calls.Add("achievement " + completed + "/" + total + " " + achievementId);
        }
    }
}
