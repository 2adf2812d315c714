/// <summary>
/// Values of Game.GetGameMode() that the game tests for.
/// </summary>
public static class GameMode
{
    public const int Playing = 1;
}
