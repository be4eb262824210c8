/// <summary>
/// What a message carries: who sent it (may be null) and its values, in the order given.
/// </summary>
public class MessageEntity
{
    /// <summary>
    /// 发送者
    /// </summary>
    public object Sender { get; private set; }

    /// <summary>
    /// 消息参数，没有参数时为空数组
    /// </summary>
    public object[] Value { get; private set; }

    public MessageEntity(object sender, params object[] values)
    {
        Sender = sender;
        Value = values != null ? values : new object[0];
    }
}
