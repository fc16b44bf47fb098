/*
 * Base class for tests that drive the game's scene through text commands. Each instance points the
 * persistent data path variable at a fresh temp folder and captures everything written to the
 * console; Dispose restores the console and removes the folder. Start can seed a saved player
 * before the program starts, and after that Run, Play and the cell helpers issue "tap" commands
 * while Get and Parameter read components found by scene path. Parallel test runs are turned off
 * because the console and environment variables are shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZenteNix.Sudoku;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scene from an empty one, in a persistent data folder of its own, and keeps
/// what it prints.
/// </summary>
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// Prefix for a cell's scene path; the cell index is appended.
    /// </summary>
    protected const string Cells = "Session/Gameplay/Grid/Cell ";

    private readonly TextWriter console = Console.Out;
    protected readonly StringWriter Output = new StringWriter();
    /// <summary>
    /// A new Guid per instance keeps each test's saved data apart.
    /// </summary>
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "sudoku-tests-" + Guid.NewGuid());

    protected SceneTest()
    {
        // Set before the program starts, so storage reads and writes in this test's folder.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        Console.SetOut(Output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        // The folder exists only if something was saved, so it is checked before deletion.
        if (Directory.Exists(DataPath))
        {
            Directory.Delete(DataPath, true);
        }
    }

    protected Player Player
    {
        get { return Get<StartupController>("Startup").LocalPlayer; }
    }

    protected Grid Grid
    {
        get { return Player.GameInProgress.Grid; }
    }

    protected void Start(Player saved = null)
    {
        if (saved != null)
        {
            // The saved player is written before starting, so startup loads it as the local
            // player.
            Directory.CreateDirectory(DataPath);
            LocalPlayerStorage.Save(saved);
        }
        Program.Start();
    }

    protected void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            Program.Run(line);
        }
    }

    /// <summary>
    /// Starts a round of the difficulty and closes the intro dialog when it shows.
    /// </summary>
    protected void Play(Difficulty difficulty = Difficulty.Easy)
    {
        Run("tap Menu/" + difficulty + "/Play");
        // The intro is closed only when its animator has a Shown parameter that is true.
        if (Get<Animator>("Session/Intro").Parameters.ContainsKey("Shown") && (bool)Get<Animator>("Session/Intro").Parameters["Shown"])
        {
            Run("tap Session/Intro/Close");
        }
    }

    protected string Show(string path)
    {
        return Program.Describe(Scene.Find(path));
    }

    protected static T Get<T>(string path)
    {
        return Scene.Find(path).GetComponent<T>();
    }

    protected static object Parameter(string path, string name)
    {
        object value;
        // An absent parameter yields null instead of an exception.
        return Get<Animator>(path).Parameters.TryGetValue(name, out value) ? value : null;
    }

    protected int EmptyCell()
    {
        // First throws when every cell is filled.
        return Enumerable.Range(0, 81).First(i => Grid.Cells[i].Guess == 0);
    }

    protected void TapCell(int index)
    {
        Run("tap " + Cells + index);
    }

    protected void TapDigit(int digit)
    {
        Run("tap Session/Gameplay/Panels/Numbers/" + digit);
    }

    protected int WrongDigit(int index, int skip = 0)
    {
        // Skip picks the nth wrong digit: for a solution of 3, the candidates are 1, 2, 4 and so
        // on, and skip 1 gives 2.
        return Enumerable.Range(1, 9).Where(d => d != Grid.Cells[index].Solution).Skip(skip).First();
    }

    /// <summary>
    /// Fills every empty cell but the given ones with its solution, as if the player had.
    /// </summary>
    protected void FillAllBut(params int[] keep)
    {
        foreach (var i in Enumerable.Range(0, 81).Where(i => !keep.Contains(i)))
        {
            // Guesses are set on the model directly, bypassing taps, so the controller is
            // refreshed afterwards to update the view.
            Grid.Cells[i].Guess = Grid.Cells[i].Solution;
        }
        Get<GameplayController>("Session/Gameplay").Refresh();
    }
}
