namespace QuadaNex
{
    /// <summary>
    /// The pool numbers of PoolCollection.
    /// </summary>
    public enum EPools
    {
        WorldPoint = 0,
        Ring = 1,
        Crystal = 2,
        CrystalCollectParticles = 3,
        CrystalBrokenParticles = 4,
        CrystalEffect = 5,
        GUICoin = 6,
        LevelButton = 7
    }
}
