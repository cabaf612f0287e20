/*
 * Names the kinds of music, numbered from zero in declared order.
 */
namespace com.quaretra.superstar.client.model.type
{
    public enum MusicType
    {
        FREE,
        ONE_DAY_LOCK,
        SPECIAL_ACCESS,
        SUPER_ACCESS
    }
}
