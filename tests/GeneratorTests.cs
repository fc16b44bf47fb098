using System.Linq;
using Xunit;

public class GeneratorTests
{
    [Fact]
    public void Job15_Generator_MakesAValidSolvablePuzzleFromItsSeed()
    {
        var grid = TorriRia.LANVAVEX.Sudoku.generate(1, 1234);
        var solution = grid.Solution.Select(System.Math.Abs).ToArray();

        // Every row, column and box holds 1 to 9 once.
        for (int unit = 0; unit < 9; unit++)
        {
            var row = Enumerable.Range(0, 9).Select(i => solution[unit * 9 + i]);
            var column = Enumerable.Range(0, 9).Select(i => solution[i * 9 + unit]);
            var box = Enumerable.Range(0, 9).Select(i => solution[(unit / 3 * 3 + i / 3) * 9 + unit % 3 * 3 + i % 3]);
            foreach (var cells in new[] { row, column, box })
            {
                Assert.Equal(Enumerable.Range(1, 9), cells.OrderBy(d => d));
            }
        }

        // The givens are the solution's negative entries, in mirror pairs.
        for (int i = 0; i < 81; i++)
        {
            Assert.Equal(grid.Solution[i] < 0 ? solution[i] : 0, grid.Givens[i]);
            Assert.Equal(grid.Givens[i] != 0, grid.Givens[80 - i] != 0);
        }
        Assert.InRange(grid.Givens.Count(g => g != 0), 17, 80);

        // The givens lead to this solution and no other.
        var board = grid.Givens.ToArray();
        Assert.Equal(1, Solutions(board, solution));

        Assert.Equal(grid.Solution, TorriRia.LANVAVEX.Sudoku.generate(1, 1234).Solution);
        Assert.NotEqual(grid.Solution, TorriRia.LANVAVEX.Sudoku.generate(1, 4321).Solution);
    }

    /// <summary>
    /// Counts the completions of the board, up to two; each one found must be the expected one.
    /// </summary>
    private static int Solutions(int[] board, int[] expected)
    {
        int cell = System.Array.IndexOf(board, 0);
        if (cell < 0)
        {
            Assert.Equal(expected, board);
            return 1;
        }
        int found = 0;
        for (int digit = 1; digit <= 9 && found < 2; digit++)
        {
            if (Enumerable.Range(0, 81).All(i => board[i] != digit || (i / 9 != cell / 9 && i % 9 != cell % 9 && (i / 27 != cell / 27 || i % 9 / 3 != cell % 9 / 3))))
            {
                board[cell] = digit;
                found += Solutions(board, expected);
                board[cell] = 0;
            }
        }
        return found;
    }
}
