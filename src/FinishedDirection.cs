/// <summary>
/// Direction a MoveObj leaves in when it reaches its destination; only moveRight is used.
/// </summary>
public enum FinishedDirection
{
    moveRight
}
