/// <summary>
/// Kind of cut in a cutting phase: a stroke from one point to another, or peeling.
/// </summary>
public enum CutType
{
    fromTo,
    peel
}
