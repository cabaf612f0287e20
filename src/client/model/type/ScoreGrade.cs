/*
 * Names score grades from easy one star up to hard three star.
 */
namespace com.quaretra.superstar.client.model.type
{
    public enum ScoreGrade
    {
        /// <summary>
        /// None is -1, so EASY_ONE_STAR is 0 and HARD_THREE_STAR is 8.
        /// </summary>
        None = -1,
        EASY_ONE_STAR,
        EASY_TWO_STAR,
        EASY_THREE_STAR,
        NORMAL_ONE_STAR,
        NORMAL_TWO_STAR,
        NORMAL_THREE_STAR,
        HARD_ONE_STAR,
        HARD_TWO_STAR,
        HARD_THREE_STAR
    }
}
