/*
 * Names the daily mission kinds as values numbered from zero in declared order.
 */
namespace com.quaretra.superstar.client.model.type
{
    public enum MissionDailyType
    {
        /// <summary>
        /// Values are implicit, so inserting or reordering a member changes the number of every
        /// later one.
        /// </summary>
        MUSIC_CLEAR,
        MUSIC_EASY_CLEAR,
        MUSIC_NORMAL_CLEAR,
        MUSIC_HARD_CLEAR,
        TAKE_SCORE,
        CONSUME_RHYTHM_POINT,
        CONSUME_DIAMOND,
        KEEP_ONLINE,
        BUY_CARD_NORMAL,
        BUY_CARD_PREMIUM,
        TRY_CARD_INTENSIFY_AND_UPGRADE,
        GET_CARD_TARGET_GRADE,
        ACHIEVE_DAILY_LEAGUE_RANK,
        GET_SUBSCRIBE_RHYTHM_POINT,
        GET_SUBSCRIBE_DIAMOND,
        DONATE_DIAMOND,
        USE_FLOWER,
        USE_FAN_CARD,
        USE_HEART
    }
}
