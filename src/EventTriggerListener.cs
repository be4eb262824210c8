using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click listener added to a UI object at run time: Get returns the object's listener, adding one
/// if it has none, and onClick is called with that object when it is clicked.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public delegate void VoidDelegate(GameObject go);

    /// <summary>
    /// 点击回调，用=赋值会替换之前的回调
    /// </summary>
    public VoidDelegate onClick;

    /// <summary>
    /// 获取物体上的监听器，没有就添加一个
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
