/// <summary>
/// Whether a fire button turns the heat up or down.
/// </summary>
public enum CookFireButtonType
{
    add,
    reduce
}
