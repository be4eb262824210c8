using System.Collections.Generic;

/// <summary>
/// Message bus by name: listeners register a handler under a message name and DispatchMessage
/// calls every handler registered under that name, in the order they were added. A name nobody
/// listens to is ignored.
/// </summary>
public static class MessageCenter
{
    /// <summary>
    /// 消息处理函数
    /// </summary>
    public delegate void MsgHandler(MessageEntity msgEntity);

    //消息名 -> 监听者列表
    private static readonly Dictionary<string, List<MsgHandler>> _listeners = new Dictionary<string, List<MsgHandler>>();

    /// <summary>
    /// 添加监听；同一个处理函数重复添加只记一次
    /// </summary>
    public static void AddMsgListener(string msgName, MsgHandler handler)
    {
        if (handler == null)
        {
            return;
        }

        List<MsgHandler> list;
        if (!_listeners.TryGetValue(msgName, out list))
        {
            list = new List<MsgHandler>();
            _listeners.Add(msgName, list);
        }

        if (!list.Contains(handler))
        {
            list.Add(handler);
        }
    }

    /// <summary>
    /// 移除监听；没有添加过时什么也不做
    /// </summary>
    public static void RemoveMsgListener(string msgName, MsgHandler handler)
    {
        List<MsgHandler> list;
        if (_listeners.TryGetValue(msgName, out list))
        {
            list.Remove(handler);
            if (list.Count == 0)
            {
                _listeners.Remove(msgName);
            }
        }
    }

    /// <summary>
    /// 派发消息，msgEntity可以为null
    /// </summary>
    public static void DispatchMessage(string msgName, MessageEntity msgEntity)
    {
        List<MsgHandler> list;
        if (!_listeners.TryGetValue(msgName, out list))
        {
            return;
        }

        // A copy, so a handler may add or remove listeners while the message is being sent.
        MsgHandler[] handlers = list.ToArray();
        for (int i = 0; i < handlers.Length; i++)
        {
            handlers[i](msgEntity);
        }
    }
}
