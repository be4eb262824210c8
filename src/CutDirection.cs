/// <summary>
/// Direction a cutting phase accepts; unlimited accepts any.
/// </summary>
public enum CutDirection
{
    upDown,
    leftRight,
    up,
    down,
    left,
    right,
    unlimited
}
