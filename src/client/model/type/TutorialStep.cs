/*
 * Names tutorial steps with fixed values 0 to 6 in declared order.
 */
namespace com.quaretra.superstar.client.model.type
{
    public enum TutorialStep
    {
        /// <summary>
        /// None, at -1, sits outside the step range.
        /// </summary>
        None = -1,
        AUTOSYNC_PLAY = 0,
        PROFILE_SETTING = 1,
        GET_GOLD = 2,
        ONE_BOA_NORMAL_CARD_PACK_1 = 3,
        BOA_CARD_EQUIP = 4,
        BOA_ONLY_ONE_COMPLETE_1 = 5,
        CARD_NORMAL_PACK_10 = 6
    }
}
