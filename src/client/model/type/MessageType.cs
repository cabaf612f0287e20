/*
 * Names the kinds of message, numbered from zero in declared order.
 */
namespace com.quaretra.superstar.client.model.type
{
    public enum MessageType
    {
        CARD,
        NOTICE,
        EVENT,
        GIFT
    }
}
