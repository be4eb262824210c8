/// <summary>
/// Saved state of the restaurant visit. onTitle comes first, so a new save starts there.
/// </summary>
public enum GameState
{
    onTitle,
    onGame,
    onGameFinished
}
