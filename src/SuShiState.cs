/// <summary>
/// Whether the sushi under the scoop is still empty or already filled (Scoop.suShiState).
/// </summary>
public enum SuShiState
{
    empty,
    fill
}
