using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZenteNix.Sudoku;

/// <summary>
/// The rules that the gameplay jobs rest on, through the example's scene.
/// </summary>
public class GameplayRuleTests : SceneTest
{
    [Fact]
    public void Digits_FillTheLastCellOfAScopeAfterADelayAndLightTheCompletedScopes()
    {
        Start();
        Play();
        // The first empty cell whose row holds at least one more empty cell, so that placing its
        // digit leaves a partner in that row.
        var first = Enumerable.Range(0, 81).First(i => Grid.Cells[i].Guess == 0 && Grid.GetRow(Grid.GetRowFromIndex(i)).Count(j => Grid.Cells[j].Guess == 0) > 1);
        // The partner must share the row: once first is placed, it is the last empty cell of that
        // row.
        var second = Enumerable.Range(0, 81).Where(i => i != first && Grid.GetRowFromIndex(i) == Grid.GetRowFromIndex(first)).First(i => Grid.Cells[i].Guess == 0);
        // This cell shares no scope with either of the two, so the fill that follows must not
        // reach it.
        var other = Enumerable.Range(0, 81).First(i => Grid.Cells[i].Guess == 0 && !Grid.GetInfluences(first).Contains(i) && !Grid.GetInfluences(second).Contains(i) && i != first);
        FillAllBut(first, second, other);
        TapCell(first);
        TapDigit(Grid.Cells[first].Solution);
        // The last cell of the scope is not filled at once, only after the delay waited below.
        Assert.Equal(0, Grid.Cells[second].Guess);
        Run("wait 0.6");
        Assert.Equal(Grid.Cells[second].Solution, Grid.Cells[second].Guess);
        Assert.Equal(0, Grid.Cells[other].Guess);
        Run("wait 0.5");
        Assert.All(Grid.GetRow(Grid.GetRowFromIndex(first)), i => Assert.NotNull(Scene.Find(Cells + i + "/CompletedScope(Clone)")));
        Assert.Null(Scene.Find(Cells + other + "/CompletedScope(Clone)"));

        // A digit placed nine times can't be picked for the remaining cell.
        var done = Enumerable.Range(1, 9).First(d => d != Grid.Cells[other].Solution);
        TapCell(other);
        Assert.Equal((int)UIState.Disabled, Parameter("Session/Gameplay/Panels/Numbers/" + done, "CurrentUIState"));
        Assert.Equal((int)GuessState.Completed, Parameter("Session/Gameplay/Panels/Numbers/" + done, "CurrentGuessState"));
        // After FillAllBut, every digit other than this cell's solution is already on the board
        // nine times.
        var time = Player.GameInProgress.TotalTime;
        TapDigit(done);
        Assert.Empty(Grid.Cells[other].FailedGuesses);
        // Tapping a completed digit records no failed guess and adds no 5 s penalty; the 0.5 s
        // range allows for frame time.
        Assert.InRange(Player.GameInProgress.TotalTime - time, 0, 0.5);
    }

    [Fact]
    public void Notes_SolvingACellDropsItsHistoryAndItsDigitFromThePeersHistory()
    {
        Start();
        Play();
        var solved = EmptyCell();
        var digit = Grid.Cells[solved].Solution;
        var peer = Grid.GetInfluences(solved).First(i => Grid.Cells[i].Guess == 0);
        var other = Enumerable.Range(1, 9).First(d => d != digit);
        TapCell(peer);
        Run("tap Session/Gameplay/Panels/Notes/" + digit, "tap Session/Gameplay/Panels/Notes/" + other, "tap Session/Gameplay/Panels/Notes/Clear");
        TapCell(solved);
        Run("tap Session/Gameplay/Panels/Notes/" + other, "tap Session/Gameplay/Panels/Notes/Undo");
        // The undo leaves one redo entry, so the empty redo stack at the end shows that solving
        // drops it.
        Assert.Single(Grid.RedoStack);
        TapDigit(digit);

        // The clear keeps only the other digit; the single note of the digit and the solved
        // cell's own notes are gone.
        var kept = "{ CellIndex : " + peer + ", Annotations : [" + other + "] }";
        Assert.Equal(new[] { kept + " removed", kept + " added" }, Grid.UndoStack.Select(a => a + (a.Added ? " added" : " removed")));
        Assert.Empty(Grid.RedoStack);
    }

    [Fact]
    public void Streak_CountsConsecutiveDaysAndRestartsAfterAGap()
    {
        var saved = new Player { ConsecutiveCompletedPuzzleDays = 2 };
        // The last completed day was yesterday, so finishing today extends the streak from 2 to 3,
        // and 3 of 5 days reports 60%.
        saved.SeenFlags.MarkSeen("lastCompletedPuzzleDay", DateTime.UtcNow.AddDays(-1));
        Start(saved);
        Finish();
        Assert.Equal(3, Player.ConsecutiveCompletedPuzzleDays);
        Assert.Contains("[Play Games] achievement placeholder_ach_5_days_played 60%", Output.ToString());

        // A second finish on the same day leaves the streak unchanged.
        Finish();
        Assert.Equal(3, Player.ConsecutiveCompletedPuzzleDays);

        // A three-day gap restarts the count at 1.
        Player.SeenFlags.MarkSeen("lastCompletedPuzzleDay", DateTime.UtcNow.AddDays(-3));
        Finish();
        Assert.Equal(1, Player.ConsecutiveCompletedPuzzleDays);
    }

    [Fact]
    public void Finish_ASlowerOrFlawedRoundEarnsNoBadgeAndBreaksThePerfectStreak()
    {
        var saved = new Player { ConsecutivePerfects = 9 };
        saved.StatsByDifficulty[0].BestTime = 1;
        saved.StatsByDifficulty[0].AverageTime = 100;
        saved.StatsByDifficulty[0].TotalCompleted = 3;
        Start(saved);
        Finish(flawed: true);
        Run("wait 2");
        Assert.False(Scene.Find("Results/NewBest").activeSelf);
        Assert.False(Scene.Find("Results/Perfect").activeSelf);
        Assert.Equal("Results/Best \"0:01\"", Show("Results/Best"));
        var stats = Player.StatsByDifficulty[0];
        Assert.Equal(1, stats.BestTime);
        Assert.Equal(0, stats.TotalPerfects);
        // The wrong digit adds 5 s, so the round takes between 5 and 6 s. The new average is (100
        // × 3 + t) / 4, which lies between 76.25 and 76.5.
        Assert.InRange(stats.AverageTime, 100 * 3 / 4f + 5 / 4f, 100 * 3 / 4f + 6 / 4f);
        Assert.Equal(0, Player.ConsecutivePerfects);
        Assert.DoesNotContain("perfect", Output.ToString());
    }

    [Fact]
    public void Profile_AnUnreadableSaveStartsANewPlayer()
    {
        Directory.CreateDirectory(DataPath);
        File.WriteAllText(LocalPlayerStorage.FilePath, "<Player><broken");
        Start();
        // A save that cannot be read still leads to the menu (state 1), with a player who has
        // attempted nothing.
        Assert.Equal(1, Parameter("Game", "CurrentState"));
        Assert.Equal(0, Player.StatsByDifficulty.Sum(s => s.TotalAttempted));
        Assert.Null(PlayerSerializer.Deserialize(""));
        File.Delete(LocalPlayerStorage.FilePath);
        Assert.Null(LocalPlayerStorage.Load());
    }

    /// <summary>
    /// Plays an Easy round to its end: the last cell by tap, a wrong digit first when flawed.
    /// </summary>
    private void Finish(bool flawed = false)
    {
        Play();
        var last = EmptyCell();
        // The cell is selected before the others are filled, so that a wrong digit is charged to
        // this round.
        TapCell(last);
        if (flawed)
        {
            TapDigit(WrongDigit(last));
        }
        FillAllBut(last);
        TapDigit(Grid.Cells[last].Solution);
        Run("wait 1.5", "tap Results/Restart");
    }
}
