/// <summary>
/// Seasoning brushes in roasting order: callers cast curRoastProgress - 1, so soyBrush = 0.
/// </summary>
public enum SeasonBrushType
{
    soyBrush,
    saltBrush,
    pepperBrush
}
