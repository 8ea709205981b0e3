namespace QuadaNex
{
    /// <summary>
    /// What the game is doing now; GameController holds it.
    /// </summary>
    public enum EGameState
    {
        Menu,
        Game,
        GameOver,
        Pause,
        Shop,
        Gift,
        Tutorial,
        GameContinue,
        SpinnerMenu,
        SpinnerGameOver
    }
}
