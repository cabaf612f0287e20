/*
 * Names the states a message can be in, numbered from zero in declared order.
 */
namespace com.quaretra.superstar.client.model.type
{
    public enum MessageStatus
    {
        UNCONFIRMED,
        OPENED,
        DELETED,
        EXPIRED
    }
}
