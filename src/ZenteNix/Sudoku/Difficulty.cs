namespace ZenteNix.Sudoku
{
    /// <summary>
    /// Values are explicit: stats are indexed by them and the generator's level is the value plus
    /// one.
    /// </summary>
    public enum Difficulty
    {
        Easy = 0,
        Medium = 1,
        Hard = 2,
        Expert = 3,
    }
}
