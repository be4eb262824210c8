/// <summary>
/// Which direction hint TipsDirection shows.
/// </summary>
public enum TipsDirectionType
{
    upDown,
    leftRight,
    up,
    down,
    left,
    right,
    rotate
}
