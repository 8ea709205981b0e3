namespace QuadaNex
{
    /// <summary>
    /// The game modes; the numbers are those of the level keys and level button names.
    /// </summary>
    public enum ELevelType
    {
        Simple = 0,
        TakeCrystals = 1,
        BrokenRings = 2,
        PerfectGame = 3,
        HighSpeed = 4
    }
}
