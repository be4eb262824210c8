/// <summary>
/// Contents of the system save file. DataManager wipes both save files when DataVersion differs
/// from its own dataVersion, so the default here must equal DataManager.dataVersion.
/// </summary>
[System.Serializable]
public class SystemData
{
    /// <summary>
    /// 存档版本
    /// </summary>
    public string DataVersion = "1.0";
}
