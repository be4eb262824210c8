/// <summary>
/// Axis a MoveObj slides along. Being global, it takes precedence over UnityEngine.EventSystems.MoveDirection.
/// </summary>
public enum MoveDirection
{
    leftRight,
    UpDown
}
