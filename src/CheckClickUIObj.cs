using UnityEngine.EventSystems;

/// <summary>
/// Tells whether the pointer is over a UI object, so a tap on UI does not also act on the scene
/// behind it.
/// </summary>
public static class CheckClickUIObj
{
    /// <summary>
    /// 指针在UI上时返回true；没有EventSystem时返回false
    /// </summary>
    public static bool CheckIsClickUIObj()
    {
        return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
    }
}
