/*
 * Serves puzzles from a text resource, one grid per line. The grids come in a shuffled order fixed
 * by a per-difficulty seed, starting from the stored access index.
 */
using System.Linq;
using ZenteNix.Sudoku;
using UnityEngine;

public class StaticGridProvider {

	private string[] grids;
	private int[] accessOrder;

	/// <summary>
	/// If the resource is missing, grids stays null and Next returns null.
	/// </summary>
	public StaticGridProvider(string resourcePath, DifficultyStats difficultyStats) {
		CurrentIndex = difficultyStats.AccessOrderIndex;
		if (LoadGrids(resourcePath)) {
			InitializeAccessOrder(difficultyStats.AccessOrderSeed);
		}
	}

	public int CurrentIndex { get; set; }

	public Grid Next() {
		if (grids == null || grids.Length == 0) {
			return null;
		}
		// The modulo wraps the index, so the same shuffled order repeats after the last line.
		string[] split = grids[accessOrder[CurrentIndex % accessOrder.Length]].Split(',');
		Grid grid = new Grid();
		for (int i = 0; i < ZenteNix.Sudoku.Grid.COLUMNS * ZenteNix.Sudoku.Grid.ROWS; i++) {
			// Each line holds 81 comma-separated values, and a negative value marks a given cell.
			// For example, -5 gives solution 5 and guess 5, while 5 gives solution 5 and guess 0.
			int value = int.Parse(split[i]);
			grid.Cells[i].Solution = Mathf.Abs(value);
			grid.Cells[i].Guess = (value < 0) ? -1 * value : 0;
		}
		CurrentIndex++;
		return grid;
	}

	private bool LoadGrids(string resourcePath) {
		TextAsset text = Resources.Load<TextAsset>(resourcePath);
		if (text != null) {
			grids = text.text.Split('\n');
			return true;
		}
		return false;
	}

	/// <summary>
	/// Swaps each position with a random one; the same seed always yields the same order, so the
	/// sequence survives restarts.
	/// </summary>
	private void InitializeAccessOrder(int shuffleSeed) {
		System.Random r = new System.Random(shuffleSeed);
		accessOrder = Enumerable.Range(0, grids.Length).ToArray();
		for (int i = 0; i < accessOrder.Length; i++) {
			int temp = accessOrder[i];
			int swapIndex = r.Next(0, accessOrder.Length);
			accessOrder[i] = accessOrder[swapIndex];
			accessOrder[swapIndex] = temp;
		}
	}
}
