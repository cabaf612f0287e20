/*
 * Names star achievement kinds as values zero to six in declared order.
 */
namespace com.quaretra.superstar.client.model.type
{
    public enum StarAchieveType
    {
        CLEAR,
        COMBO,
        SCORE,
        SPERFECT,
        PERFECT,
        GOOD,
        MISS
    }
}
