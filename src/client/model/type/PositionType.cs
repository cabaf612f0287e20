/*
 * Names three positions as values zero to two in declared order.
 */
namespace com.quaretra.superstar.client.model.type
{
    public enum PositionType
    {
        VOCAL,
        DANCE,
        RHYTHM
    }
}
