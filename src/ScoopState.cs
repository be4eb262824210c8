/// <summary>
/// State of the sauce scoop (Scoop.scoopState); wait = 0 is where a reset scoop starts.
/// </summary>
public enum ScoopState
{
    wait,
    moving,
    moveToDest,
    moveToDefaultPos,
    moveToDest2,
    cucumber,
    disable
}
