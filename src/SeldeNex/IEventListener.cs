/*
 * Receives EventDefine messages with up to two optional parameters and exposes a priority.
 */
namespace SeldeNex
{
    /// <summary>
    /// 消息监听者
    /// </summary>
    public interface IEventListener
    {
        int EventPriority { get; }

        bool HandlerEvent(EventDefine id, object param1 = null, object param2 = null);
    }
}
