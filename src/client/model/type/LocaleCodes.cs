/*
 * Gives names to a flat set of integer codes in one static class of public const int fields, with
 * no methods, no state and nothing that runs. Callers write a name instead of the literal. Because
 * the fields are constants, the compiler copies each value into every caller at build time, so a
 * changed value reaches another assembly only after that assembly is rebuilt. Names are grouped by
 * a shared prefix, and within a group the values usually differ only in their last few digits.
 * Nothing here ties one field to another, checks that values are unique, or gives the fields an
 * order.
 */
namespace com.quaretra.superstar.client.model.type
{
	/// <summary>
	/// A static class cannot be instantiated or inherited, so it only holds the fields. Every value
	/// must fit in a signed 32-bit int, which caps a code at 2,147,483,647. The largest value here
	/// is 200103011, and a ten-digit code such as 3000000000 would be rejected by the compiler as
	/// out of range for int. Unlike enum members, constants take no value from their position, so
	/// fields can sit in any order.
	/// </summary>
	public static class LocaleCodes
	{
		/// <summary>
		/// In many groups the fourth digit from the end follows the name's suffix: 1 for ICON, 2
		/// for TITLE, 3 for MSG or TEXT and 4 for BTN. For example, NEW_GAME_WELCOME_POP_ICON is
		/// 20101001 and its BTN1 is 20104001. These three INGAME_BTN values carry 0 in that place,
		/// so that digit cannot be read back as a kind for every entry.
		/// </summary>
		public const int INGAME_BTN_PAUSED = 10800001;
		public const int INGAME_BTN_MENU = 10800002;
		public const int INGAME_BTN_RESUME = 10800003;
		/// <summary>
		/// Each step from ICON 20101001 to TITLE 20102001, MSG 20103001 and BTN1 20104001 adds
		/// exactly 1000, and the last three digits stay 001.
		/// </summary>
		public const int NEW_GAME_WELCOME_POP_ICON = 20101001;
		public const int NEW_GAME_WELCOME_POP_TITLE = 20102001;
		public const int NEW_GAME_WELCOME_POP_MSG = 20103001;
		public const int NEW_GAME_WELCOME_POP_BTN1 = 20104001;
		/// <summary>
		/// This button name carries 3 rather than 4 in the fourth digit from the end (30103001), so
		/// a name and that digit can disagree.
		/// </summary>
		public const int LOBBY_BTN_READY = 30103001;
		public const int INFO_POP_ICON = 40101001;
		public const int INFO_POP_TITLE_MY = 40102001;
		public const int INFO_POP_TITLE_USER = 40102002;
		/// <summary>
		/// The buttons run 40104001 to 40104007 and then jump to 40104010 through 40104012. No
		/// field in the class holds 40104008 or 40104009.
		/// </summary>
		public const int INFO_POP_BTN_SUPPORT = 40104001;
		public const int INFO_POP_BTN_LOGIN = 40104002;
		public const int INFO_POP_BTN_SIGN_UP = 40104003;
		public const int INFO_POP_BTN_CHANGE_EMAIL = 40104004;
		public const int INFO_POP_BTN_CHANGE_PASSWORD = 40104005;
		public const int INFO_POP_BTN_ANOTHER_LOGIN = 40104006;
		public const int INFO_POP_BTN_TOUCH_SYNC = 40104007;
		public const int INFO_POP_BTN_LOGOUT = 40104010;
		public const int INFO_POP_BTN_COUPON = 40104011;
		public const int INFO_POP_BTN_ACCOUNT_INFO = 40104012;
		public const int INFO_POP_TEXT_LEADER_HEADER = 40103001;
		public const int INFO_POP_TEXT_EMBLEM_HEADER = 40103002;
		public const int INFO_POP_TEXT_WEEKLY_TOP_HEADER = 40103003;
		public const int INFO_POP_TEXT_TOTAL_SCORE_HEADER = 40103004;
		public const int INFO_POP_TEXT_BGM_SYNC_HEADER = 40103005;
		public const int INFO_POP_TEXT_BGM_SYNC1 = 40103006;
		public const int INFO_POP_TEXT_BGM_SYNC2 = 40103007;
		public const int INFO_POP_TEXT_TOUCH_SYNC_HEADER = 40103008;
		/// <summary>
		/// COUPON_HEADER, at 40103021, is listed before GUEST_HEADER1 at 40103011. Source order
		/// means nothing for constants. No field here takes 40103009, 40103010, 40103017 or
		/// 40103018.
		/// </summary>
		public const int INFO_POP_TEXT_COUPON_HEADER = 40103021;
		public const int INFO_POP_TEXT_GUEST_HEADER1 = 40103011;
		public const int INFO_POP_TEXT_GUEST_HEADER2 = 40103012;
		public const int INFO_POP_TEXT_LOGIN_HEADER = 40103013;
		public const int INFO_POP_TEXT_QUALITY_HEADER = 40103014;
		public const int INFO_POP_TEXT_QUALITY_HIGHQ = 40103015;
		public const int INFO_POP_TEXT_QUALITY_LOWQ = 40103016;
		public const int INFO_POP_TEXT_DAILY_TOP_HEADER = 40103019;
		public const int INFO_POP_TEXT_DAILY_TOTAL_SCORE_HEADER = 40103020;
		public const int EDIT_INFO_POP_ICON = 40201001;
		public const int EDIT_INFO_POP_TITLE = 40202001;
		public const int EDIT_INFO_POP_MSG = 40203001;
		/// <summary>
		/// Within one kind, the last three digits count items up from 001. The three buttons
		/// NICKNAME, PROFILE and NATION are therefore 40204001, 40204002 and 40204003.
		/// </summary>
		public const int EDIT_INFO_POP_BTN_NICKNAME = 40204001;
		public const int EDIT_INFO_POP_BTN_PROFILE = 40204002;
		public const int EDIT_INFO_POP_BTN_NATION = 40204003;
		/// <summary>
		/// SELECT_PROFILE and SELECT_NATION repeat the same five-entry layout under prefixes 405
		/// and 406: ICON ends 01001, TITLE 02001, MSG 03001, BTN1 04001 and BTN2 04002.
		/// </summary>
		public const int SELECT_PROFILE_POP_ICON = 40501001;
		public const int SELECT_PROFILE_POP_TITLE = 40502001;
		public const int SELECT_PROFILE_POP_MSG = 40503001;
		public const int SELECT_PROFILE_POP_BTN1 = 40504001;
		public const int SELECT_PROFILE_POP_BTN2 = 40504002;
		public const int SELECT_NATION_POP_ICON = 40601001;
		public const int SELECT_NATION_POP_TITLE = 40602001;
		public const int SELECT_NATION_POP_MSG = 40603001;
		public const int SELECT_NATION_POP_BTN1 = 40604001;
		public const int SELECT_NATION_POP_BTN2 = 40604002;
		public const int SUPPORT_POP_ICON = 40701001;
		public const int SUPPORT_POP_TITLE = 40702001;
		public const int SUPPORT_POP_MSG_ANDROID = 40703001;
		public const int SUPPORT_POP_BTN1_ANDROID = 40704001;
		public const int SUPPORT_POP_BTN2_ANDROID = 40704002;
		/// <summary>
		/// CALL_NUM carries 5 in the fourth digit from the end (40705001), outside the 1 to 4 range
		/// the other SUPPORT entries use.
		/// </summary>
		public const int SUPPORT_POP_CALL_NUM = 40705001;
		public const int LANGUAGE_POP_MSG = 40803001;
		/// <summary>
		/// The button 50104001 is listed before the texts 50103001 to 50103004. The EMPTY and
		/// HEADER texts alternate by value: GRADE_EMPTY ends 001, GRADE_HEADER 002, THEME_EMPTY 003
		/// and THEME_HEADER 004.
		/// </summary>
		public const int INVENTORY_BTN_SHOP = 50104001;
		public const int INVENTORY_TEXT_GRADE_EMPTY = 50103001;
		public const int INVENTORY_TEXT_GRADE_HEADER = 50103002;
		public const int INVENTORY_TEXT_THEME_EMPTY = 50103003;
		public const int INVENTORY_TEXT_THEME_HEADER = 50103004;
		/// <summary>
		/// The four sort texts take 50203001 to 50203004 in a row, one per sort name.
		/// </summary>
		public const int INVENTORY_SORT_TEXT_GROUP = 50203001;
		public const int INVENTORY_SORT_TEXT_NEWSET = 50203002;
		public const int INVENTORY_SORT_TEXT_HIGH_GRADE = 50203003;
		public const int INVENTORY_SORT_TEXT_LOW_GRADE = 50203004;
		/// <summary>
		/// The INFO texts use 50303001, 50303002 and then 50303004. No field holds 50303003.
		/// </summary>
		public const int INVENTORY_INFO_TEXT_THEME_HEADER = 50303001;
		public const int INVENTORY_INFO_TEXT_THEME_EMPTY = 50303002;
		public const int INVENTORY_INFO_TEXT_SELECTED_CARD_NONE = 50303004;
		public const int INVENTORY_INFO_BTN_EQUIP = 50304001;
		public const int INVENTORY_INFO_BTN_CANCEL = 50304002;
		public const int INVENTORY_MAIN_TEXT_BIRTHDAY = 50403001;
		public const int INVENTORY_MAIN_TEXT_DEBUT = 50403002;
		public const int INVENTORY_MAIN_TEXT_DEBUT_ALBUM = 50403003;
		/// <summary>
		/// The six main buttons run in a row from 50404001 to 50404006.
		/// </summary>
		public const int INVENTORY_MAIN_BTN_EQUIP = 50404001;
		public const int INVENTORY_MAIN_BTN_UNEQUIP = 50404002;
		public const int INVENTORY_MAIN_BTN_POWERUP = 50404003;
		public const int INVENTORY_MAIN_BTN_UPGRADE = 50404004;
		public const int INVENTORY_MAIN_BTN_RATINGUP = 50404005;
		public const int INVENTORY_MAIN_BTN_MAXLEVEL = 50404006;
		/// <summary>
		/// The header takes 50503001, and the four probability texts take 50503002 to 50503005. The
		/// two buttons are 50504001 and 50504002. CARD_INTENSIFY_BTN_RATINGUP takes the next button
		/// value, 50504003, although its prefix differs.
		/// </summary>
		public const int INVENTORY_MATERIAL_TEXT_HEADER = 50503001;
		public const int INVENTORY_MATERIAL_BTN_RECOMMEND = 50504001;
		public const int INVENTORY_MATERIAL_BTN_TRY = 50504002;
		public const int INVENTORY_MATERIAL_TEXT_PROBABILITY_POWERUP = 50503002;
		public const int INVENTORY_MATERIAL_TEXT_PROBABILITY_UPGRADE = 50503003;
		public const int INVENTORY_MATERIAL_TEXT_PROBABILITY_RATINGUP = 50503004;
		public const int INVENTORY_MATERIAL_TEXT_PROBABILITY_UPGRADE_PERFECT = 50503005;
		public const int CARD_INTENSIFY_BTN_RATINGUP = 50504003;
		/// <summary>
		/// CARD_SELL follows the five-entry layout under prefix 506, with two buttons at 50604001
		/// and 50604002.
		/// </summary>
		public const int CARD_SELL_POP_ICON = 50601001;
		public const int CARD_SELL_POP_TITLE = 50602001;
		public const int CARD_SELL_POP_MSG = 50603001;
		public const int CARD_SELL_POP_BTN1 = 50604001;
		public const int CARD_SELL_POP_BTN2 = 50604002;
		/// <summary>
		/// The number at the end of each GOTCHA name matches the last digit of its value: _1 is
		/// 50703001 and _4 is 50703004.
		/// </summary>
		public const int GOTCHA_PERCENT_TEXT_1 = 50703001;
		public const int GOTCHA_PERCENT_TEXT_2 = 50703002;
		public const int GOTCHA_PERCENT_TEXT_3 = 50703003;
		public const int GOTCHA_PERCENT_TEXT_4 = 50703004;
		/// <summary>
		/// The index in each THEME_RAVE name is the last digit of its value, 10600101 to 10600103.
		/// These eight-digit values use the 106 prefix rather than the 507 prefix of the lines just
		/// above.
		/// </summary>
		public const int THEME_RAVE_1 = 10600101;
		public const int THEME_RAVE_2 = 10600102;
		public const int THEME_RAVE_3 = 10600103;
		/// <summary>
		/// The SHOP_POP group under 601 has an icon, a title and one text, and no button field.
		/// </summary>
		public const int SHOP_POP_ICON = 60101001;
		public const int SHOP_POP_TITLE = 60102001;
		public const int SHOP_POP_TEXT_CARD_EXPAND_MAX = 60103001;
		/// <summary>
		/// BUY_SHOP, SUCCEED_BUY and FAILED_BUY take prefixes 602, 603 and 604. FAILED_BUY has five
		/// messages, 60403001 to 60403005, and one button, 60404001.
		/// </summary>
		public const int BUY_SHOP_POP_ICON = 60201001;
		public const int BUY_SHOP_POP_TITLE = 60202001;
		public const int BUY_SHOP_POP_MSG = 60203001;
		public const int BUY_SHOP_POP_BTN1 = 60204001;
		public const int BUY_SHOP_POP_BTN2 = 60204002;
		public const int SUCCEED_BUY_POP_ICON = 60301001;
		public const int SUCCEED_BUY_POP_TITLE = 60302001;
		public const int SUCCEED_BUY_POP_MSG = 60303001;
		public const int SUCCEED_BUY_POP_BTN1 = 60304001;
		public const int FAILED_BUY_POP_ICON = 60401001;
		public const int FAILED_BUY_POP_TITLE = 60402001;
		public const int FAILED_BUY_POP_MSG_DIAMONDS = 60403001;
		public const int FAILED_BUY_POP_MSG_GOLDS = 60403002;
		public const int FAILED_BUY_POP_MSG_TICKET = 60403003;
		public const int FAILED_BUY_POP_MSG_INVEN_FULL = 60403004;
		public const int FAILED_BUY_POP_MSG_INVEN_EXPAND_OVER = 60403005;
		public const int FAILED_BUY_POP_BTN1 = 60404001;
		/// <summary>
		/// FAILED_BUY_CASH uses prefix 606, with three messages from 60603001 to 60603003 and a
		/// single button.
		/// </summary>
		public const int FAILED_BUY_CASH_POP_ICON = 60601001;
		public const int FAILED_BUY_CASH_POP_TITLE = 60602001;
		public const int FAILED_BUY_CASH_POP_MSG = 60603001;
		public const int FAILED_BUY_CASH_POP_MSG_ALREADY = 60603002;
		public const int FAILED_BUY_CASH_POP_MSG_3RD = 60603003;
		public const int FAILED_BUY_CASH_POP_BTN1 = 60604001;
		/// <summary>
		/// NET_IAP_CRITICAL_ERROR uses prefix 611. The NET_IAP_RETRY group below uses 6244xxxx, so
		/// the two are not numbered next to each other.
		/// </summary>
		public const int NET_IAP_CRITICAL_ERROR_POP_ICON = 61101001;
		public const int NET_IAP_CRITICAL_ERROR_POP_TITLE = 61102001;
		public const int NET_IAP_CRITICAL_ERROR_POP_MSG = 61103001;
		public const int NET_IAP_CRITICAL_ERROR_POP_BTN1 = 61104001;
		public const int NET_IAP_RETRY_POP_ICON = 62441001;
		public const int NET_IAP_RETRY_POP_TITLE = 62442001;
		public const int NET_IAP_RETRY_POP_MSG1 = 62443001;
		public const int NET_IAP_RETRY_POP_BTN1 = 62444001;
		public const int NET_IAP_RETRY_POP_BTN2 = 62444002;
		/// <summary>
		/// BUY_CANCEL takes prefix 613 and FAILED_BUY_MARKET_COMMON takes 623. Each has one message
		/// and one button.
		/// </summary>
		public const int BUY_CANCEL_POP_ICON = 61301001;
		public const int BUY_CANCEL_POP_TITLE = 61302001;
		public const int BUY_CANCEL_POP_MSG = 61303001;
		public const int BUY_CANCEL_POP_BTN1 = 61304001;
		public const int FAILED_BUY_MARKET_COMMON_ICON = 62301001;
		public const int FAILED_BUY_MARKET_COMMON_TITLE = 62302001;
		public const int FAILED_BUY_MARKET_COMMON_MSG1 = 62303001;
		public const int FAILED_BUY_MARKET_COMMON_BTN1 = 62304001;
		public const int MESSAGE_EXPIRED_POP_ICON = 70301001;
		public const int MESSAGE_EXPIRED_POP_TITLE = 70302001;
		public const int MESSAGE_EXPIRED_POP_MSG = 70303001;
		public const int MESSAGE_EXPIRED_POP_BTN1 = 70304001;
		public const int MESSAGE_LIST_POP_ICON = 70401001;
		public const int MESSAGE_LIST_POP_TITLE = 70402001;
		/// <summary>
		/// REMAINING_D, _H, _M and _S take 70403001 to 70403004 in that order. FROM, the next text,
		/// EXPIRED and NOTIFY continue with 70403005 to 70403008.
		/// </summary>
		public const int MESSAGE_LIST_POP_TEXT_REMAINING_D = 70403001;
		public const int MESSAGE_LIST_POP_TEXT_REMAINING_H = 70403002;
		public const int MESSAGE_LIST_POP_TEXT_REMAINING_M = 70403003;
		public const int MESSAGE_LIST_POP_TEXT_REMAINING_S = 70403004;
		public const int MESSAGE_LIST_POP_TEXT_FROM = 70403005;
		public const int MESSAGE_LIST_POP_TEXT_SUPERSTAR = 70403006;
		public const int MESSAGE_LIST_POP_TEXT_EXPIRED = 70403007;
		public const int MESSAGE_LIST_POP_TEXT_NOTIFY = 70403008;
		/// <summary>
		/// MESSAGE_NOT continues the MESSAGE_LIST_POP_TEXT series with 70403009, although its name
		/// lacks that prefix.
		/// </summary>
		public const int MESSAGE_NOT = 70403009;
		public const int MESSAGE_CONTENTS_POP_ICON = 70501001;
		public const int MESSAGE_CONTENTS_POP_TITLE = 70502001;
		/// <summary>
		/// The single-reward and reward-all buttons are 70504001 and 70504002.
		/// </summary>
		public const int MESSAGE_CONTENTS_POP_BTN_GET_REWARD = 70504001;
		public const int MESSAGE_CONTENTS_POP_BTN_GET_REWARD_ALL = 70504002;
		public const int MESSAGE_REWARD_POP_ICON = 70601001;
		public const int MESSAGE_REWARD_POP_TITLE = 70602001;
		public const int MESSAGE_REWARD_POP_BTN1 = 70604001;
		/// <summary>
		/// UNLOCK 80604004 and SHOP 80604005 share their series with CANCEL_GEM 80604001 and
		/// USE_GEM 80604003 further down. No field holds 80604002. START is in a separate series,
		/// at 80104001.
		/// </summary>
		public const int SELECT_MUSIC_BTN_UNLOCK = 80604004;
		public const int SELECT_MUSIC_BTN_SHOP = 80604005;
		public const int SELECT_MUSIC_BTN_START = 80104001;
		/// <summary>
		/// GAMESTART_WRONGTIME follows the four-entry layout under prefix 802.
		/// </summary>
		public const int GAMESTART_WRONGTIME_POP_ICON = 80201001;
		public const int GAMESTART_WRONGTIME_POP_TITLE = 80202001;
		public const int GAMESTART_WRONGTIME_POP_MSG = 80203001;
		public const int GAMESTART_WRONGTIME_POP_BTN1 = 80204001;
		/// <summary>
		/// The two record texts are 80303001 and 80303002.
		/// </summary>
		public const int RECORD_TEXT_NO_USER = 80303001;
		public const int RECORD_TEXT_NO_RECORD = 80303002;
		/// <summary>
		/// MUSIC_RANKING has an icon, a title and a button, and no message field.
		/// </summary>
		public const int MUSIC_RANKING_POP_ICON = 80401001;
		public const int MUSIC_RANKING_POP_TITLE = 80402001;
		public const int MUSIC_RANKING_POP_BTN1 = 80404001;
		public const int SELECT_MUSIC_BTN_CANCEL_GEM = 80604001;
		public const int SELECT_MUSIC_BTN_USE_GEM = 80604003;
		/// <summary>
		/// EASY, NORMAL and HARD take 90103001 to 90103003 in that order.
		/// </summary>
		public const int INGAME_LOADING_TEXT_DIFFICULT_EASY = 90103001;
		public const int INGAME_LOADING_TEXT_DIFFICULT_NORMAL = 90103002;
		public const int INGAME_LOADING_TEXT_DIFFICULT_HARD = 90103003;
		/// <summary>
		/// WORLD_HEADER is 90803010 and MY_HEADER is 90903011. They differ both in prefix (908
		/// against 909) and in their last three digits.
		/// </summary>
		public const int INGAME_LOADING_TEXT_WORLD_HEADER = 90803010;
		public const int INGAME_LOADING_TEXT_MY_HEADER = 90903011;
		/// <summary>
		/// Nine-digit values keep the same last-five-digit form as the eight-digit ones, with a
		/// four-digit prefix in front. RESULT_NEW_RECORD_POP_ICON, 100101001, is prefix 1001
		/// followed by 01001.
		/// </summary>
		public const int RESULT_NEW_RECORD_POP_ICON = 100101001;
		/// <summary>
		/// The two titles share the title kind and are counted by their last digits: WORLD is
		/// 100102001 and MY is 100102002.
		/// </summary>
		public const int RESULT_NEW_RECORD_POP_TITLE_WORLD = 100102001;
		public const int RESULT_NEW_RECORD_POP_TITLE_MY = 100102002;
		public const int RESULT_NEW_RECORD_POP_BTN1 = 100104001;
		public const int RESULT_RANKING_REVERSAL_POP_ICON = 100201001;
		public const int RESULT_RANKING_REVERSAL_POP_TITLE = 100202001;
		public const int RESULT_RANKING_REVERSAL_POP_BTN1 = 100204001;
		/// <summary>
		/// The WEEKLY_REWARD group has an icon and a button but no title field.
		/// </summary>
		public const int RESULT_WEEKLY_REWARD_POP_ICON = 100301001;
		public const int RESULT_WEEKLY_REWARD_POP_BTN1 = 100304001;
		public const int RESULT_RANKING_LEADER_CARD_POP_ICON = 100401001;
		public const int RESULT_RANKING_LEADER_CARD_POP_TITLE = 100402001;
		public const int RESULT_RANKING_LEADER_CARD_POP_BTN1 = 100404001;
		public const int RESULT_GAME_REWARDS_POP_ICON = 100501001;
		public const int RESULT_GAME_REWARDS_POP_TITLE = 100502001;
		public const int RESULT_GAME_REWARDS_POP_BTN1 = 100504001;
		/// <summary>
		/// REWARD_INVEN_FULL follows the four-entry layout under prefix 1006.
		/// </summary>
		public const int REWARD_INVEN_FULL_POP_ICON = 100601001;
		public const int REWARD_INVEN_FULL_POP_TITLE = 100602001;
		public const int REWARD_INVEN_FULL_POP_MSG = 100603001;
		public const int REWARD_INVEN_FULL_POP_BTN1 = 100604001;
		/// <summary>
		/// These REWARD_POP entries sit among the RESULT group but are eight-digit values under
		/// prefix 301. Their fifth digit from the end is 2, as in 30121001. No message value,
		/// 30123001, is defined.
		/// </summary>
		public const int REWARD_POP_ICON = 30121001;
		public const int REWARD_POP_TITLE = 30122001;
		public const int REWARD_POP_BTN1 = 30124001;
		/// <summary>
		/// NEXT and RETRY are 100704001 and 100704002. The RESULT_TEXT values are 100703002, 003,
		/// 011, 015, 018 and 019. The SUBSCRIBE texts further down fill 100703016 and 100703017.
		/// </summary>
		public const int RESULT_BTN_NEXT = 100704001;
		public const int RESULT_BTN_RETRY = 100704002;
		public const int RESULT_TEXT_TOTAL_SCORE = 100703002;
		public const int RESULT_TEXT_NO_THEME = 100703003;
		/// <summary>
		/// Although this field is named as a start, no field here holds 100703012 through
		/// 100703014. The next value taken is NOTE_TITLE, at 100703015.
		/// </summary>
		public const int RESULT_TEXT_NOTE_TYPE_START = 100703011;
		public const int RESULT_TEXT_NOTE_TITLE = 100703015;
		public const int RESULT_TEXT_CLEARED = 100703018;
		public const int RESULT_TEXT_FAILED = 100703019;
		/// <summary>
		/// The LOGIN texts 110103001 and 110103002 are listed after the button 110104001. Their
		/// order in the source has no effect.
		/// </summary>
		public const int LOGIN_POP_ICON = 110101001;
		public const int LOGIN_POP_TITLE = 110102001;
		public const int LOGIN_POP_BTN1 = 110104001;
		public const int LOGIN_POP_TEXT_EMAIL_HEADER = 110103001;
		public const int LOGIN_POP_TEXT_PASSWORD_HEADER = 110103002;
		/// <summary>
		/// SUCCEED_LOGIN under 1102 defines only a message and a button, with no icon or title.
		/// </summary>
		public const int SUCCEED_LOGIN_POP_MSG = 110203001;
		public const int SUCCEED_LOGIN_POP_BTN = 110204001;
		/// <summary>
		/// FAILED_LOGIN uses prefix 1103. FAILED_NICKNAME_POP_MSG_FAILED, further down, takes
		/// 110313001 from this range, while its sibling FAILED_NICKNAME entries use 1242.
		/// </summary>
		public const int FAILED_LOGIN_POP_ICON = 110301001;
		public const int FAILED_LOGIN_POP_MSG = 110303001;
		public const int FAILED_LOGIN_POP_BTN1 = 110304001;
		public const int SIGN_UP_POP_ICON = 110401001;
		public const int SIGN_UP_POP_TITLE = 110402001;
		public const int SIGN_UP_POP_TEXT_GIFT = 110403001;
		public const int SIGN_UP_POP_TEXT_SECURITY = 110403002;
		/// <summary>
		/// The SIGN_UP_NEW entries share prefix 1104 with SIGN_UP_POP: the message is 110403004 and
		/// the buttons are 110404001 and 110404002. No field holds 110403003.
		/// </summary>
		public const int SIGN_UP_NEW_POP_MSG = 110403004;
		public const int SIGN_UP_NEW_POP_BTN1 = 110404001;
		public const int SIGN_UP_NEW_POP_BTN2 = 110404002;
		/// <summary>
		/// SIGN_UP_INPUT under 1105 numbers its text 110503001 and its three headers 110503002 to
		/// 110503004 in one series.
		/// </summary>
		public const int SIGN_UP_INPUT_POP_TEXT = 110503001;
		public const int SIGN_UP_INPUT_POP_BTN = 110504001;
		public const int SIGN_UP_INPUT_POP_EMAIL_HEADER = 110503002;
		public const int SIGN_UP_INPUT_POP_PASSWORD_HEADER = 110503003;
		public const int SIGN_UP_INPUT_POP_RETYPE_PASSWORD_HEADER = 110503004;
		/// <summary>
		/// SIGN_UP_CONFIRM under 1106 has one text and two messages in one series, 110603001 to
		/// 110603003, plus two buttons.
		/// </summary>
		public const int SIGN_UP_CONFIRM_POP_TEXT = 110603001;
		public const int SIGN_UP_CONFIRM_POP_MSG1 = 110603002;
		public const int SIGN_UP_CONFIRM_POP_MSG2 = 110603003;
		public const int SIGN_UP_CONFIRM_POP_BTN1 = 110604001;
		public const int SIGN_UP_CONFIRM_POP_BTN2 = 110604002;
		public const int SIGN_UP_RESULT_POP_MSG = 110703001;
		public const int SIGN_UP_RESULT_POP_BTN1 = 110704001;
		/// <summary>
		/// SIGN_UP_FAIL under 1108 has two messages and three buttons, 110804001 to 110804003.
		/// </summary>
		public const int SIGN_UP_FAIL_POP_ICON = 110801001;
		public const int SIGN_UP_FAIL_POP_TITLE = 110802001;
		public const int SIGN_UP_FAIL_POP_MSG1 = 110803001;
		public const int SIGN_UP_FAIL_POP_MSG2 = 110803002;
		public const int SIGN_UP_FAIL_POP_BTN1 = 110804001;
		public const int SIGN_UP_FAIL_POP_BTN2 = 110804002;
		public const int SIGN_UP_FAIL_POP_BTN3 = 110804003;
		/// <summary>
		/// FAILED_SIGN_UP_REWARD uses prefix 1109. The CHANGE_EMAIL group that follows moves on to
		/// 1110.
		/// </summary>
		public const int FAILED_SIGN_UP_REWARD_POP_MSG = 110903001;
		public const int FAILED_SIGN_UP_REWARD_POP_BTN1 = 110904001;
		public const int CHANGE_EMAIL_POP_ICON = 111001001;
		public const int CHANGE_EMAIL_POP_TITLE = 111002001;
		public const int CHANGE_EMAIL_POP_BTN1 = 111004001;
		public const int CHANGE_EMAIL_POP_TEXT_EMAIL_OLD_HEADER = 111003001;
		public const int CHANGE_EMAIL_POP_TEXT_EMAIL_HEADER = 111003002;
		public const int CHANGE_EMAIL_POP_TEXT_PASSWORD_HEADER = 111003003;
		/// <summary>
		/// SUCCEED_EMAIL uses 1111 and FAILED_EMAIL uses 1112. FAILED_EMAIL has two messages that
		/// share one button.
		/// </summary>
		public const int SUCCEED_EMAIL_POP_ICON = 111101001;
		public const int SUCCEED_EMAIL_POP_MSG = 111103001;
		public const int SUCCEED_EMAIL_POP_BTN1 = 111104001;
		public const int FAILED_EMAIL_POP_ICON = 111201001;
		public const int FAILED_EMAIL_POP_MSG_INCORRECT = 111203001;
		public const int FAILED_EMAIL_POP_MSG_EXISTS = 111203002;
		public const int FAILED_EMAIL_POP_BTN1 = 111204001;
		/// <summary>
		/// CHANGE_PASSWORD under 1113 has three header texts, 111303001 to 111303003.
		/// </summary>
		public const int CHANGE_PASSWORD_POP_ICON = 111301001;
		public const int CHANGE_PASSWORD_POP_TITLE = 111302001;
		public const int CHANGE_PASSWORD_POP_BTN1 = 111304001;
		public const int CHANGE_PASSWORD_POP_TEXT_HEADER = 111303001;
		public const int CHANGE_PASSWORD_POP_TEXT_NEW_HEADER = 111303002;
		public const int CHANGE_PASSWORD_POP_TEXT_NEW_RE_HEADER = 111303003;
		public const int SUCCEED_PASSWORD_POP_ICON = 111401001;
		public const int SUCCEED_PASSWORD_POP_MSG = 111403001;
		public const int SUCCEED_PASSWORD_POP_BTN1 = 111404001;
		public const int FAILED_PASSWORD_POP_ICON = 111501001;
		public const int FAILED_PASSWORD_POP_MSG = 111503001;
		public const int FAILED_PASSWORD_POP_BTN1 = 111504001;
		public const int ANOTHER_LOGIN_POP_ICON = 111601001;
		public const int ANOTHER_LOGIN_POP_TITLE = 111602001;
		/// <summary>
		/// The nine VERIFY_TEXT checks here take 111703001 to 111703009 in a row. The nickname
		/// checks further down use their own range, 113303001 and 113303002.
		/// </summary>
		public const int VERIFY_TEXT_NOT_VALID = 111703001;
		public const int VERIFY_TEXT_EMAIL_NOT_VALID = 111703002;
		public const int VERIFY_TEXT_PASSWORD_NOT_MATCH = 111703003;
		public const int VERIFY_TEXT_PASSWORD_LENGTH_NOT_VALID = 111703004;
		public const int VERIFY_TEXT_CURRENT_PASSWORD_LENGTH_NOT_VALID = 111703005;
		public const int VERIFY_TEXT_NEW_PASSWORD_NOT_MATCH = 111703006;
		public const int VERIFY_TEXT_NEW_PASSWORD_LENGTH_NOT_VALID = 111703007;
		public const int VERIFY_TEXT_NICKLENGTH_NOT_VALID = 111703008;
		public const int VERIFY_TEXT_NICKNOT_VALID = 111703009;
		/// <summary>
		/// The three EXAMPLE texts take 111803001 to 111803003.
		/// </summary>
		public const int EXAMPLE_TEXT_EMAIL = 111803001;
		public const int EXAMPLE_TEXT_PASSWORD = 111803002;
		public const int EXAMPLE_TEXT_NICKNAME = 111803003;
		public const int DELETE_ACCOUNT_POP_ICON = 111901001;
		public const int DELETE_ACCOUNT_POP_TITLE = 111902001;
		/// <summary>
		/// The two warnings and the four headers all carry 3 as the fourth digit from the end. They
		/// run from 111903001 to 111903006 in one series, although half are named WARNING and half
		/// TEXT.
		/// </summary>
		public const int DELETE_ACCOUNT_POP_WARNING_FULL = 111903001;
		public const int DELETE_ACCOUNT_POP_WARNING_INPUT = 111903002;
		public const int DELETE_ACCOUNT_POP_BTN1 = 111904001;
		public const int DELETE_ACCOUNT_POP_BTN2 = 111904002;
		public const int DELETE_ACCOUNT_POP_TEXT_EMAIL_HEADER = 111903003;
		public const int DELETE_ACCOUNT_POP_TEXT_PASSWORD_HEADER = 111903004;
		public const int DELETE_ACCOUNT_POP_TEXT_PASSWORD_RE_HEADER = 111903005;
		public const int DELETE_ACCOUNT_POP_TEXT_PASSWORD_EXAMPLE = 111903006;
		/// <summary>
		/// DELETE_ACCOUNT_COMPLETE uses 1120 and DELETE_ACCOUNT_FAILURE uses 1121, each in the
		/// four-entry layout.
		/// </summary>
		public const int DELETE_ACCOUNT_COMPLETE_POP_ICON = 112001001;
		public const int DELETE_ACCOUNT_COMPLETE_POP_TITLE = 112002001;
		public const int DELETE_ACCOUNT_COMPLETE_POP_MSG = 112003001;
		public const int DELETE_ACCOUNT_COMPLETE_POP_BTN1 = 112004001;
		public const int DELETE_ACCOUNT_FAILURE_POP_ICON = 112101001;
		public const int DELETE_ACCOUNT_FAILURE_POP_TITLE = 112102001;
		public const int DELETE_ACCOUNT_FAILURE_POP_MSG = 112103001;
		public const int DELETE_ACCOUNT_FAILURE_POP_BTN1 = 112104001;
		/// <summary>
		/// DELETE_NICK_ACCOUNT uses 1122 and its failure group uses 1123.
		/// </summary>
		public const int DELETE_NICK_ACCOUNT_POP_ICON = 112201001;
		public const int DELETE_NICK_ACCOUNT_POP_TITLE = 112202001;
		public const int DELETE_NICK_ACCOUNT_POP_WARNING_INPUT = 112203001;
		public const int DELETE_NICK_ACCOUNT_POP_TEXT_NICKEXAMPLE = 112203002;
		public const int DELETE_NICK_ACCOUNT_POP_BTN1 = 112204001;
		public const int DELETE_NICK_ACCOUNT_POP_BTN2 = 112204002;
		public const int FAILED_DELETE_NICK_ACCOUNT_POP_ICON = 112301001;
		public const int FAILED_DELETE_NICK_ACCOUNT_POP_TITLE = 112302001;
		public const int FAILED_DELETE_NICK_ACCOUNT_POP_MSG = 112303001;
		public const int FAILED_DELETE_NICK_ACCOUNT_POP_BTN1 = 112304001;
		/// <summary>
		/// SIGN_UP_POP_DUPLICATE uses prefix 1124, well apart from the 1104 range of SIGN_UP_POP.
		/// </summary>
		public const int SIGN_UP_POP_DUPLICATE_ICON = 112401001;
		public const int SIGN_UP_POP_DUPLICATE_TITLE = 112402001;
		public const int SIGN_UP_POP_DUPLICATE_MSG = 112403001;
		public const int SIGN_UP_POP_DUPLICATE_BTN1 = 112404001;
		/// <summary>
		/// OPEN_CARD under 1201 has three buttons, 120104001 to 120104003.
		/// </summary>
		public const int OPEN_CARD_POP_ICON = 120101001;
		public const int OPEN_CARD_POP_TITLE = 120102001;
		public const int OPEN_CARD_POP_BTN1 = 120104001;
		public const int OPEN_CARD_POP_BTN2 = 120104002;
		public const int OPEN_CARD_POP_BTN3 = 120104003;
		public const int OPEN_CARD_POP_TEXT_TOUCHPACK = 120103001;
		/// <summary>
		/// CARD_INTENSIFY has three titles and five buttons under 1202. Its REWARD_HEADER, however,
		/// is the eight-digit value 51013001.
		/// </summary>
		public const int CARD_INTENSIFY_POP_ICON = 120201001;
		public const int CARD_INTENSIFY_POP_TITLE_POWERUP = 120202001;
		public const int CARD_INTENSIFY_POP_TITLE_UPGRADE = 120202002;
		public const int CARD_INTENSIFY_POP_TITLE_RATINGUP = 120202003;
		public const int CARD_INTENSIFY_POP_BTN1 = 120204001;
		public const int CARD_INTENSIFY_POP_BTN2 = 120204002;
		public const int CARD_INTENSIFY_POP_BTN_NEXT = 120204003;
		public const int CARD_INTENSIFY_POP_BTN_POWERUP = 120204004;
		public const int CARD_INTENSIFY_POP_BTN_UPGRADE = 120204005;
		public const int CARD_INTENSIFY_POP_TEXT_REWARD_HEADER = 51013001;
		/// <summary>
		/// EXIT uses 1203, with two buttons.
		/// </summary>
		public const int EXIT_POP_ICON = 120301001;
		public const int EXIT_POP_TITLE = 120302001;
		public const int EXIT_POP_MSG = 120303001;
		public const int EXIT_POP_BTN1 = 120304001;
		public const int EXIT_POP_BTN2 = 120304002;
		/// <summary>
		/// MAX_TICKET_EXCEPTION uses 1205 and DUPLICATE_LOGIN uses 1206.
		/// </summary>
		public const int MAX_TICKET_EXCEPTION_POP_ICON = 120501001;
		public const int MAX_TICKET_EXCEPTION_POP_TITLE = 120502001;
		public const int MAX_TICKET_EXCEPTION_POP_MSG = 120503001;
		public const int MAX_TICKET_EXCEPTION_POP_BTN1 = 120504001;
		public const int DUPLICATE_LOGIN_POP_ICON = 120601001;
		public const int DUPLICATE_LOGIN_POP_TITLE = 120602001;
		public const int DUPLICATE_LOGIN_POP_MSG = 120603001;
		public const int DUPLICATE_LOGIN_POP_BTN1 = 120604001;
		public const int INSTALL_MUSIC_POP_ICON = 120701001;
		public const int INSTALL_MUSIC_POP_TITLE = 120702001;
		/// <summary>
		/// This field is named BTN2, but its value ends 001, so here the index in the name and the
		/// last digits differ.
		/// </summary>
		public const int INSTALL_MUSIC_POP_BTN2 = 120704001;
		/// <summary>
		/// SUCCEED_INSTALL uses 1208 and FAILED_INSTALL uses 1209. FAILED_INSTALL has two buttons.
		/// </summary>
		public const int SUCCEED_INSTALL_POP_ICON = 120801001;
		public const int SUCCEED_INSTALL_POP_TITLE = 120802001;
		public const int SUCCEED_INSTALL_POP_BTN1 = 120804001;
		public const int FAILED_INSTALL_POP_ICON = 120901001;
		public const int FAILED_INSTALL_POP_TITLE = 120902001;
		public const int FAILED_INSTALL_POP_MSG = 120903001;
		public const int FAILED_INSTALL_POP_BTN1 = 120904001;
		public const int FAILED_INSTALL_POP_BTN2 = 120904002;
		/// <summary>
		/// NET_FAILED's messages and buttons use prefix 1213, while its ICON and TITLE further down
		/// use 1218. One name prefix is therefore spread over two numeric prefixes.
		/// </summary>
		public const int NET_FAILED_POP_MSG = 121303001;
		public const int NET_FAILED_POP_MSG2 = 121303002;
		public const int NET_FAILED_POP_BTN1 = 121304001;
		public const int NET_FAILED_POP_BTN2 = 121304002;
		public const int NET_FAILED_POP_BTN3 = 121304003;
		public const int NET_FAILED_POP_BTN4 = 121304004;
		/// <summary>
		/// These NET groups are listed in BTN, ICON, MSG, TITLE order rather than numeric order.
		/// That order has no effect on the values.
		/// </summary>
		public const int NET_ASSET_UPDATE_POP_BTN1 = 121504001;
		public const int NET_ASSET_UPDATE_POP_ICON = 121501001;
		public const int NET_ASSET_UPDATE_POP_MSG = 121503001;
		public const int NET_ASSET_UPDATE_POP_TITLE = 121502001;
		/// <summary>
		/// DOWNLOAD_DATA_WARNING uses 1216 with three buttons, and DOWNLOAD_FAILED uses 1217 with
		/// two buttons.
		/// </summary>
		public const int NET_DOWNLOAD_DATA_WARNING_POP_BTN1 = 121604001;
		public const int NET_DOWNLOAD_DATA_WARNING_POP_BTN2 = 121604002;
		public const int NET_DOWNLOAD_DATA_WARNING_POP_BTN3 = 121604003;
		public const int NET_DOWNLOAD_DATA_WARNING_POP_ICON = 121601001;
		public const int NET_DOWNLOAD_DATA_WARNING_POP_MSG = 121603001;
		public const int NET_DOWNLOAD_DATA_WARNING_POP_TITLE = 121602001;
		public const int NET_DOWNLOAD_FAILED_POP_BTN1 = 121704001;
		public const int NET_DOWNLOAD_FAILED_POP_BTN2 = 121704002;
		public const int NET_DOWNLOAD_FAILED_POP_ICON = 121701001;
		public const int NET_DOWNLOAD_FAILED_POP_MSG = 121703001;
		public const int NET_DOWNLOAD_FAILED_POP_TITLE = 121702001;
		public const int NET_FAILED_POP_ICON = 121801001;
		public const int NET_FAILED_POP_TITLE = 121802001;
		/// <summary>
		/// FAILED_STORAGE uses 1219 and NOT_CONNECT uses 1220.
		/// </summary>
		public const int NET_FAILED_STORAGE_POP_BTN1 = 121904001;
		public const int NET_FAILED_STORAGE_POP_ICON = 121901001;
		public const int NET_FAILED_STORAGE_POP_MSG = 121903001;
		public const int NET_FAILED_STORAGE_POP_TITLE = 121902001;
		public const int NET_NOT_CONNECT_POP_BTN1 = 122004001;
		public const int NET_NOT_CONNECT_POP_BTN2 = 122004002;
		public const int NET_NOT_CONNECT_POP_ICON = 122001001;
		public const int NET_NOT_CONNECT_POP_MSG = 122003001;
		public const int NET_NOT_CONNECT_POP_TITLE = 122002001;
		/// <summary>
		/// SERVER_MAINTENANCE uses 1221. SERVER_UPDATE uses 1231 and has two messages, 123103001
		/// and 123103002.
		/// </summary>
		public const int NET_SERVER_MAINTENANCE_POP_BTN1 = 122104001;
		public const int NET_SERVER_MAINTENANCE_POP_ICON = 122101001;
		public const int NET_SERVER_MAINTENANCE_POP_MSG = 122103001;
		public const int NET_SERVER_MAINTENANCE_POP_TITLE = 122102001;
		public const int NET_SERVER_UPDATE_POP_BTN1 = 123104001;
		public const int NET_SERVER_UPDATE_POP_ICON = 123101001;
		public const int NET_SERVER_UPDATE_POP_MSG = 123103001;
		public const int NET_SERVER_UPDATE_POP_MSG2 = 123103002;
		public const int NET_SERVER_UPDATE_POP_TITLE = 123102001;
		/// <summary>
		/// MSG1 and BTN1 use prefix 1243, while MSG2 and BTN2 use 1244. One name group covers two
		/// numeric prefixes.
		/// </summary>
		public const int NET_RESTART_POP_ICON = 124301001;
		public const int NET_RESTART_POP_TITLE = 124302001;
		public const int NET_RESTART_POP_MSG1 = 124303001;
		public const int NET_RESTART_POP_BTN1 = 124304001;
		public const int NET_RESTART_POP_MSG2 = 124403001;
		public const int NET_RESTART_POP_BTN2 = 124404001;
		/// <summary>
		/// EDIT_NICKNAME uses 412, with a third button, BUY, at 41204003. Its CONFIRM group uses
		/// 413, with two messages and three buttons.
		/// </summary>
		public const int EDIT_NICKNAME_POP_ICON = 41201001;
		public const int EDIT_NICKNAME_POP_TITLE = 41202001;
		public const int EDIT_NICKNAME_POP_MSG = 41203001;
		public const int EDIT_NICKNAME_POP_BTN1 = 41204001;
		public const int EDIT_NICKNAME_POP_BTN2 = 41204002;
		public const int EDIT_NICKNAME_POP_BTN_BUY = 41204003;
		public const int EDIT_NICKNAME_POP_CONFIRM_ICON = 41301001;
		public const int EDIT_NICKNAME_POP_CONFIRM_TITLE = 41302001;
		public const int EDIT_NICKNAME_POP_CONFIRM_MSG1 = 41303001;
		public const int EDIT_NICKNAME_POP_CONFIRM_MSG2 = 41303002;
		public const int EDIT_NICKNAME_POP_CONFIRM_BTN1 = 41304001;
		public const int EDIT_NICKNAME_POP_CONFIRM_BTN2 = 41304002;
		public const int EDIT_NICKNAME_POP_CONFIRM_BTN_BUY = 41304003;
		/// <summary>
		/// NEW_GAME_NICKNAME_CONFIRM uses 209 and NEW_GAME_NICKNAME uses 210.
		/// </summary>
		public const int NEW_GAME_NICKNAME_CONFIRM_POP_BTN1 = 20904001;
		public const int NEW_GAME_NICKNAME_CONFIRM_POP_BTN2 = 20904002;
		public const int NEW_GAME_NICKNAME_CONFIRM_POP_ICON = 20901001;
		public const int NEW_GAME_NICKNAME_CONFIRM_POP_MSG1 = 20903001;
		public const int NEW_GAME_NICKNAME_CONFIRM_POP_MSG2 = 20903002;
		public const int NEW_GAME_NICKNAME_CONFIRM_POP_TITLE = 20902001;
		public const int NEW_GAME_NICKNAME_POP_BTN1 = 21004001;
		public const int NEW_GAME_NICKNAME_POP_ICON = 21001001;
		public const int NEW_GAME_NICKNAME_POP_MSG = 21003001;
		public const int NEW_GAME_NICKNAME_POP_TITLE = 21002001;
		public const int VERIFY_TEXT_NICKNAME_LENGTH_NOT_VALID = 113303001;
		public const int VERIFY_TEXT_NICKNAME_NOT_VALID = 113303002;
		/// <summary>
		/// The TERMS values run from 200103004 to 200103011 in a row, four per document: text, URL
		/// and two sprites, first for TERMS and then for POLICY. No field takes 200103001 to
		/// 200103003. 200103011 is the largest value in the class.
		/// </summary>
		public const int TERMS_TERMS_TEXT = 200103004;
		public const int TERMS_TERMS_URL = 200103005;
		public const int TERMS_TERMS_SPRITE_AGREE = 200103006;
		public const int TERMS_TERMS_SPRITE_DISAGREE = 200103007;
		public const int TERMS_POLICY_TEXT = 200103008;
		public const int TERMS_POLICY_URL = 200103009;
		public const int TERMS_POLICY_SPRITE_AGREE = 200103010;
		public const int TERMS_POLICY_SPRITE_DISAGREE = 200103011;
		/// <summary>
		/// The FAILED_NICKNAME group uses 1242, except MSG_FAILED, which is 110313001.
		/// </summary>
		public const int FAILED_NICKNAME_POP_BTN1 = 124204001;
		public const int FAILED_NICKNAME_POP_ICON = 124201001;
		public const int FAILED_NICKNAME_POP_MSG_BAD = 124203001;
		public const int FAILED_NICKNAME_POP_MSG_FAILED = 110313001;
		public const int FAILED_NICKNAME_POP_MSG_EXISTS = 124203002;
		public const int FAILED_NICKNAME_POP_TITLE = 124202001;
		/// <summary>
		/// The CHAPTER text is 80703003. The SELECT_MUSIC headers and reward text further down
		/// continue this series with 80703004 to 80703006.
		/// </summary>
		public const int SELECT_MUSIC_CHAPTER_TEXT = 80703003;
		/// <summary>
		/// Each RESULT_MISSION_TYPE value below is the matching INGAME_LOADING_MISSION_TYPE value
		/// plus 1000. CLEAR goes from 91203001 to 91204001, and MISS goes from 91203008 to
		/// 91204008, in the same order.
		/// </summary>
		public const int INGAME_LOADING_MISSION_TYPE_CLEAR = 91203001;
		public const int INGAME_LOADING_MISSION_TYPE_ALL_COMBO = 91203002;
		public const int INGAME_LOADING_MISSION_TYPE_COMBO = 91203003;
		public const int INGAME_LOADING_MISSION_TYPE_SCORE = 91203004;
		public const int INGAME_LOADING_MISSION_TYPE_SPERFECT = 91203005;
		public const int INGAME_LOADING_MISSION_TYPE_PERFECT = 91203006;
		public const int INGAME_LOADING_MISSION_TYPE_GOOD = 91203007;
		public const int INGAME_LOADING_MISSION_TYPE_MISS = 91203008;
		/// <summary>
		/// The two headers continue the loading mission series after MISS, at 91203009 and
		/// 91203010.
		/// </summary>
		public const int INGAME_LOADING_TEXT_MISSION_HEADER = 91203009;
		public const int INGAME_LOADING_TEXT_ACHIEVE_HEADER = 91203010;
		public const int RESULT_MISSION_TYPE_CLEAR = 91204001;
		public const int RESULT_MISSION_TYPE_ALL_COMBO = 91204002;
		public const int RESULT_MISSION_TYPE_COMBO = 91204003;
		public const int RESULT_MISSION_TYPE_SCORE = 91204004;
		public const int RESULT_MISSION_TYPE_SPERFECT = 91204005;
		public const int RESULT_MISSION_TYPE_PERFECT = 91204006;
		public const int RESULT_MISSION_TYPE_GOOD = 91204007;
		public const int RESULT_MISSION_TYPE_MISS = 91204008;
		/// <summary>
		/// The seven menu names take 62503001 to 62503007, one per menu name, and TEXT_DAY takes
		/// 62503008.
		/// </summary>
		public const int SHOP_POP_MENU_CASH = 62503001;
		public const int SHOP_POP_MENU_GOLD = 62503002;
		public const int SHOP_POP_MENU_TICKET = 62503003;
		public const int SHOP_POP_MENU_CARDPACK = 62503004;
		public const int SHOP_POP_MENU_INVEN_EXPAND = 62503005;
		public const int SHOP_POP_MENU_MONTHLY_FREE = 62503006;
		public const int SHOP_POP_MENU_PACKAGE = 62503007;
		public const int SHOP_POP_TEXT_DAY = 62503008;
		/// <summary>
		/// These three buttons carry 3 as the fourth digit from the end (124503001 to 124503003),
		/// although they are named BTN.
		/// </summary>
		public const int INGAME_BTN_LOBBY = 124503001;
		public const int INGAME_BTN_SELECT_MUSIC = 124503002;
		public const int INGAME_BTN_FORCE_CLEAR = 124503003;
		/// <summary>
		/// The two SUBSCRIBE texts take 100703016 and 100703017, inside the RESULT_TEXT series.
		/// </summary>
		public const int REWARD_POP_TEXT_SUBSCRIBE_SUPER = 100703016;
		public const int REWARD_POP_TEXT_SUBSCRIBE_SPECIAL = 100703017;
		/// <summary>
		/// The coupon ICON and TITLE use prefix 1250, but its messages and button use 1251. The
		/// COUPON_INPUT entries stay on 1250: the messages are 125003001 to 125003004 and the
		/// buttons are 125004001 and 125004002.
		/// </summary>
		public const int COUPON_POP_ICON = 125001001;
		public const int COUPON_POP_TITLE = 125002001;
		public const int COUPON_POP_MSG_COMFIRM = 125103001;
		public const int COUPON_POP_MSG_EXCEPTION1 = 125103002;
		public const int COUPON_POP_MSG_EXCEPTION2 = 125103003;
		public const int COUPON_POP_MSG_EXCEPTION3 = 125103004;
		public const int COUPON_POP_MSG_EXCEPTION4 = 125103005;
		public const int COUPON_POP_BTN1 = 125104001;
		public const int COUPON_INPUT_POP_MSG1 = 125003001;
		public const int COUPON_INPUT_POP_MSG2 = 125003002;
		public const int COUPON_INPUT_POP_MSG3 = 125003003;
		public const int COUPON_INPUT_POP_MSG_DUMMY = 125003004;
		public const int COUPON_INPUT_POP_BTN1 = 125004001;
		public const int COUPON_INPUT_POP_BTN2 = 125004002;
		/// <summary>
		/// The EVENT values use different five-digit prefixes under 1400: 14004 for the main group,
		/// 14001 for the time text and 14003 for the reward popup.
		/// </summary>
		public const int EVENT_ICON = 140041001;
		public const int EVENT_TITLE = 140042001;
		public const int EVENT_REWARD_RECEIPT_TEXT = 140043001;
		public const int EVENT_REWARD_COMPLETE_TEXT = 140043002;
		public const int EVENT_TAB_BTN = 140044001;
		public const int EVENT_TIME_TEXT = 140013001;
		public const int EVENT_REWARD_POPUP_ICON = 140031001;
		public const int EVENT_REWARD_POPUP_TITLE = 140032001;
		public const int EVENT_REWARD_POPUP_MSG = 140033001;
		public const int EVENT_REWARD_POPUP_BTN1 = 140034001;
		public const int FANDOM_POP_ICON = 140101001;
		public const int FANDOM_POP_TITLE = 140102001;
		public const int FANDOM_INFO_POP_TEXT_MAX = 140103001;
		/// <summary>
		/// MENU_1 to MENU_6 take 140173001 to 140173006, and ACCEPT_VERIFY further down takes
		/// 140173007 in the same series.
		/// </summary>
		public const int FANDOM_INFO_POP_TEXT_MENU_1 = 140173001;
		public const int FANDOM_INFO_POP_TEXT_MENU_2 = 140173002;
		public const int FANDOM_INFO_POP_TEXT_MENU_3 = 140173003;
		public const int FANDOM_INFO_POP_TEXT_MENU_4 = 140173004;
		public const int FANDOM_INFO_POP_TEXT_MENU_5 = 140173005;
		public const int FANDOM_INFO_POP_TEXT_MENU_6 = 140173006;
		/// <summary>
		/// The roles MEMBER, STAFF and MASTER take 140113001 to 140113003, and DEFAULT_MESSAGE
		/// takes 140113004.
		/// </summary>
		public const int FANDOM_INFO_POP_TEXT_ROLE_MEMBER = 140113001;
		public const int FANDOM_INFO_POP_TEXT_ROLE_STAFF = 140113002;
		public const int FANDOM_INFO_POP_TEXT_ROLE_MASTER = 140113003;
		public const int FANDOM_INFO_POP_TEXT_DEFAULT_MESSAGE = 140113004;
		/// <summary>
		/// Each FANDOM dialog here has its own five-digit prefix: APPOINT 14012, DISMISSAL 14013,
		/// EXCEED_MAX_STAFF 14014, MEMBER_LEAVE 14015, MASTER_LEAVE 14016, CHANGE_MASTER 14018,
		/// MASTER_CAN_NOT_LEAVE 14019 and BAN 14020.
		/// </summary>
		public const int FANDOM_APPOINT_POP_MSG = 140123001;
		public const int FANDOM_APPOINT_POP_BTN1 = 140124001;
		public const int FANDOM_APPOINT_POP_BTN2 = 140124002;
		public const int FANDOM_EXCEPT_EXCEED_MAX_STAFF_POP_MSG = 140143001;
		public const int FANDOM_EXCEPT_EXCEED_MAX_STAFF_POP_BTN1 = 140144001;
		public const int FANDOM_DISMISSAL_POP_MSG = 140133001;
		public const int FANDOM_DISMISSAL_POP_BTN1 = 140134001;
		public const int FANDOM_DISMISSAL_POP_BTN2 = 140134002;
		public const int FANDOM_MEMBER_LEAVE_POP_MSG = 140153001;
		public const int FANDOM_MEMBER_LEAVE_POP_BTN1 = 140154001;
		public const int FANDOM_MEMBER_LEAVE_POP_BTN2 = 140154002;
		public const int FANDOM_MASTER_LEAVE_POP_MSG = 140163001;
		public const int FANDOM_MASTER_LEAVE_POP_BTN1 = 140164001;
		public const int FANDOM_MASTER_LEAVE_POP_BTN2 = 140164002;
		public const int FANDOM_CHANGE_MASTER_POP_MSG = 140183001;
		public const int FANDOM_CHANGE_MASTER_POP_BTN1 = 140184001;
		public const int FANDOM_CHANGE_MASTER_POP_BTN2 = 140184002;
		public const int FANDOM_CHANGE_MASTER_POP_BTN_SELECT = 140184003;
		public const int FANDOM_CHANGE_MASTER_POP_BTN_DSELECT = 140184004;
		public const int FANDOM_EXCEPT_MASTER_CAN_NOT_LEAVE_POP_MSG = 140193001;
		public const int FANDOM_EXCEPT_MASTER_CAN_NOT_LEAVE_POP_BTN1 = 140194001;
		public const int FANDOM_BAN_POP_MSG = 140203001;
		public const int FANDOM_BAN_POP_BTN1 = 140204001;
		public const int FANDOM_BAN_POP_BTN2 = 140204002;
		/// <summary>
		/// NO_USER and COUNT share prefix 14038, while ACCEPT_VERIFY between them is 140173007 in
		/// the menu series.
		/// </summary>
		public const int FANDOM_INFO_POP_TEXT_ACCEPT_NO_USER = 140383001;
		public const int FANDOM_INFO_POP_TEXT_ACCEPT_VERIFY = 140173007;
		public const int FANDOM_INFO_POP_TEXT_ACCEPT_COUNT = 140383002;
		/// <summary>
		/// CREATE uses 14025, CREATE_CONFIRM 14026, CREATE_DUPLICATE 14027 and CREATE_ALEADY_JOIN
		/// 14028.
		/// </summary>
		public const int FANDOM_CREATE_POP_MSG = 140253001;
		public const int FANDOM_CREATE_POP_BTN1 = 140254001;
		public const int FANDOM_CREATE_POP_BTN2 = 140254002;
		public const int FANDOM_CREATE_POP_TEXT_DUMMY = 140253002;
		public const int FANDOM_CREATE_CONFIRM_POP_MSG = 140263001;
		public const int FANDOM_CREATE_CONFIRM_POP_BTN1 = 140264001;
		public const int FANDOM_CREATE_CONFIRM_POP_BTN2 = 140264002;
		public const int FANDOM_CREATE_DUPLICATE_POP_MSG = 140273001;
		public const int FANDOM_CREATE_DUPLICATE_POP_BTN1 = 140274001;
		public const int FANDOM_CREATE_ALEADY_JOIN_FANDOM_POP_MSG = 140283001;
		public const int FANDOM_CREATE_ALEADY_JOIN_FANDOM_POP_BTN1 = 140284001;
		/// <summary>
		/// JOIN uses 14021, JOIN_CONFIRM 14022 and JOIN_FAILED 14023. JOIN_FAILED has two messages
		/// and one button.
		/// </summary>
		public const int FANDOM_JOIN_POP_BTN_LIST = 140214001;
		public const int FANDOM_JOIN_POP_BTN_CREATE = 140214002;
		public const int FANDOM_JOIN_POP_BTN_JOIN = 140214003;
		public const int FANDOM_JOIN_POP_MSG_JOIN_QUEUE = 140213001;
		public const int FANDOM_JOIN_CONFIRM_POP_MSG = 140223001;
		public const int FANDOM_JOIN_CONFIRM_POP_BTN1 = 140224001;
		public const int FANDOM_JOIN_CONFIRM_POP_BTN2 = 140224002;
		public const int FANDOM_JOIN_FAILED_POP_MSG1 = 140233001;
		public const int FANDOM_JOIN_FAILED_POP_MSG2 = 140233002;
		public const int FANDOM_JOIN_FAILED_POP_BTN1 = 140234001;
		/// <summary>
		/// The fandom shop texts use 14024, and the buy failure uses 14035.
		/// </summary>
		public const int FANDOM_SHOP_POP_POINT_HEADER = 140243001;
		public const int FANDOM_SHOP_POP_TEXT_LOCK_LEVEL = 140243002;
		public const int FANDOM_BUY_FAILED_POP_MSG = 140353001;
		public const int FANDOM_BUY_FAILED_POP_BTN1 = 140354001;
		/// <summary>
		/// DONATE uses 14029 and its confirm group uses 14030. The succeed and failed messages,
		/// 140313001 and 140313002, share the result button 140314001.
		/// </summary>
		public const int FANDOM_DONATE_POP_BTN_PRAYER = 140294001;
		public const int FANDOM_DONATE_POP_BTN_BLESS = 140294002;
		public const int FANDOM_DONATE_POP_MSG_INFO = 140293001;
		public const int FANDOM_DONATE_POP_MSG_OR = 140293002;
		public const int FANDOM_DONATE_POP_MSG_CAN_NOT = 140293003;
		public const int FANDOM_DONATE_CONFIRM_POP_MSG = 140303001;
		public const int FANDOM_DONATE_CONFIRM_POP_BTN_CANCEL = 140304001;
		public const int FANDOM_DONATE_SUCCEED_POP_MSG = 140313001;
		public const int FANDOM_DONATE_FAILED_POP_MSG = 140313002;
		public const int FANDOM_DONATE_RESULT_POP_BTN1 = 140314001;
		/// <summary>
		/// CHEER spans 14032 to 14034. The failed message jumps to 140343011, after the three
		/// succeed messages 140343001 to 140343003.
		/// </summary>
		public const int FANDOM_CHEER_POP_BTN_FLOWER = 140324001;
		public const int FANDOM_CHEER_POP_BTN_LETTER = 140324002;
		public const int FANDOM_CHEER_POP_BTN_HEART = 140324003;
		public const int FANDOM_CHEER_POP_TEXT_COUNT = 140323001;
		public const int FANDOM_CHEER_POP_MSG_INFO = 140323002;
		public const int FANDOM_CHEER_CONFIRM_POP_MSG = 140333001;
		public const int FANDOM_CHEER_CONFIRM_POP_BTN_CANCEL = 140334001;
		public const int FANDOM_CHEER_SUCCEED_POP_MSG1 = 140343001;
		public const int FANDOM_CHEER_SUCCEED_POP_MSG2 = 140343002;
		public const int FANDOM_CHEER_SUCCEED_POP_MSG3 = 140343003;
		public const int FANDOM_CHEER_FAILED_POP_MSG = 140343011;
		public const int FANDOM_CHEER_RESULT_POP_BTN1 = 140344001;
		/// <summary>
		/// OK and CANCEL carry the button digit, 4, as 140364001 and 140364002, although they are
		/// not named BTN.
		/// </summary>
		public const int FANDOM_ARTIST_GROUP_LIST_POP_MSG = 140363001;
		public const int FANDOM_ARTIST_GROUP_LIST_POP_OK = 140364001;
		public const int FANDOM_ARTIST_GROUP_LIST_POP_CANCEL = 140364002;
		/// <summary>
		/// The FIRST_POP entries share prefix 14037, with one message, two buttons and the
		/// empty-list text 140373002.
		/// </summary>
		public const int FANDOM_FIRST_POP_SERCHE_MSG = 140373001;
		public const int FANDOM_FIRST_POP_SERCHE_BTN = 140374001;
		public const int FANDOM_FIRST_POP_SERCHE_MORE = 140374002;
		public const int FANDOM_FIRST_POP_LIST_EMPTY = 140373002;
		/// <summary>
		/// Each exception pairs a message ending 3001 with a button ending 4001. The prefixes step
		/// from 14101 to 14113 in order, then jump to 14120 for JOIN_WAIT_EXCEED.
		/// ALREADY_OTHER_FANDOM, further down, takes 14114.
		/// </summary>
		public const int FANDOM_EXCEPT_UNUSUAL_POP_MSG = 141013001;
		public const int FANDOM_EXCEPT_UNUSUAL_POP_BTN1 = 141014001;
		public const int FANDOM_EXCEPT_ALREADY_JOIN_FANDOM_POP_MSG = 141023001;
		public const int FANDOM_EXCEPT_ALREADY_JOIN_FANDOM_POP_BTN1 = 141024001;
		public const int FANDOM_EXCEPT_ALLOCATE_FAILED_POP_MSG = 141033001;
		public const int FANDOM_EXCEPT_ALLOCATE_FAILED_POP_BTN1 = 141034001;
		public const int FANDOM_EXCEPT_NOT_EXIST_MEMBER_POP_MSG = 141043001;
		public const int FANDOM_EXCEPT_NOT_EXIST_MEMBER_POP_BTN1 = 141044001;
		public const int FANDOM_EXCEPT_PERMISSION_DENIED_POP_MSG = 141053001;
		public const int FANDOM_EXCEPT_PERMISSION_DENIED_POP_BTN1 = 141054001;
		public const int FANDOM_EXCEPT_NOT_EXIST_FANDOM_POP_MSG = 141063001;
		public const int FANDOM_EXCEPT_NOT_EXIST_FANDOM_POP_BTN1 = 141064001;
		public const int FANDOM_EXCEPT_MAX_MEMBER_POP_MSG = 141073001;
		public const int FANDOM_EXCEPT_MAX_MEMBER_POP_BTN1 = 141074001;
		public const int FANDOM_EXCEPT_USER_NOT_FOUND_POP_MSG = 141083001;
		public const int FANDOM_EXCEPT_USER_NOT_FOUND_POP_BTN1 = 141084001;
		public const int FANDOM_EXCEPT_NOT_EXIST_JOIN_POP_MSG = 141093001;
		public const int FANDOM_EXCEPT_NOT_EXIST_JOIN_POP_BTN1 = 141094001;
		public const int FANDOM_EXCEPT_ALREADY_ACCEPT_JOIN_POP_MSG = 141103001;
		public const int FANDOM_EXCEPT_ALREADY_ACCEPT_JOIN_POP_BTN1 = 141104001;
		public const int FANDOM_EXCEPT_EXCEED_DAILY_MAX_POP_MSG = 141113001;
		public const int FANDOM_EXCEPT_EXCEED_DAILY_MAX_POP_BTN1 = 141114001;
		public const int FANDOM_EXCEPT_REJOIN_TERM_LIMIT_POP_MSG = 141123001;
		public const int FANDOM_EXCEPT_REJOIN_TERM_LIMIT_POP_BTN1 = 141124001;
		public const int FANDOM_EXCEPT_DUPLICATE_JOIN_POP_MSG = 141133001;
		public const int FANDOM_EXCEPT_DUPLICATE_JOIN_POP_BTN1 = 141134001;
		public const int FANDOM_EXCEPT_JOIN_WAIT_EXCEED_POP_MSG = 141203001;
		public const int FANDOM_EXCEPT_JOIN_WAIT_EXCEED_POP_BTN1 = 141204001;
		/// <summary>
		/// VOCAL, DANCE and RHYTHM take 51003001 to 51003003.
		/// </summary>
		public const int INVENTORY_SUMMARY_VOCAL = 51003001;
		public const int INVENTORY_SUMMARY_DANCE = 51003002;
		public const int INVENTORY_SUMMARY_RHYTHM = 51003003;
		/// <summary>
		/// The three grades take 41403001 to 41403003, in order from MEMBER to SUPER_MEMBER.
		/// </summary>
		public const int USER_GRADE_MEMBER = 41403001;
		public const int USER_GRADE_SPECIAL_MEMBER = 41403002;
		public const int USER_GRADE_SUPER_MEMBER = 41403003;
		/// <summary>
		/// Every TEMP_ name ends in its own value, so changing a value without renaming the field
		/// would leave the name showing a different number.
		/// </summary>
		public const int TEMP_BTN_OK_21104001 = 21104001;
		public const int TEMP_BTN_OK_21104002 = 21104002;
		/// <summary>
		/// TEMP_HEADER_21102001 and TEMP_TITLE_21102001 further down hold the same value, 21102001.
		/// Code that receives the number cannot tell them apart, and the compiler rejects using
		/// both as case labels in one switch.
		/// </summary>
		public const int TEMP_HEADER_21102001 = 21102001;
		public const int TEMP_CONTENT1_21103001 = 21103001;
		public const int TEMP_CONTENT2_21103002 = 21103002;
		public const int TEMP_CONTENT1_21103003 = 21103003;
		public const int TEMP_CONTENT2_21103004 = 21103004;
		public const int TEMP_CONTENT1_21103005 = 21103005;
		public const int TEMP_CONTENT2_21103006 = 21103006;
		public const int TEMP_CONTENT1_21203001 = 21203001;
		public const int TEMP_CONTENT2_21203002 = 21203002;
		public const int TEMP_CONTENT1_21203003 = 21203003;
		public const int TEMP_CONTENT2_21203004 = 21203004;
		public const int TEMP_CONTENT1_21203005 = 21203005;
		public const int TEMP_CONTENT2_21203006 = 21203006;
		public const int TEMP_CONTENT1_21203007 = 21203007;
		public const int TEMP_CONTENT2_21203008 = 21203008;
		public const int TEMP_CONTENT1_21303003 = 21303003;
		public const int TEMP_CONTENT2_21303004 = 21303004;
		public const int TEMP_CONTENT1_21303007 = 21303007;
		public const int TEMP_CONTENT2_21303008 = 21303008;
		public const int TEMP_CONTENT1_21303009 = 21303009;
		public const int TEMP_CONTENT2_21303010 = 21303010;
		public const int TEMP_CONTENT1_21403001 = 21403001;
		public const int TEMP_CONTENT2_21403002 = 21403002;
		public const int TEMP_CONTENT1_21103007 = 21103007;
		public const int TEMP_CONTENT2_21103008 = 21103008;
		public const int TEMP_CONTENT1_21103010 = 21103010;
		public const int TEMP_CONTENT2_21103011 = 21103011;
		public const int TEMP_CONTENT1_21303005 = 21303005;
		public const int TEMP_CONTENT2_21303006 = 21303006;
		public const int TEMP_CONTENT2_21503001 = 21503001;
		public const int TEMP_CONTENT2_21503002 = 21503002;
		public const int TEMP_TITLE_21102002 = 21102002;
		public const int TEMP_TITLE_21102001 = 21102001;
		public const int TEMP_MESSAGE_21103009 = 21103009;
		public const int TEMP_TITLE_30112001 = 30112001;
		public const int TEMP_TITLE_30112002 = 30112002;
		public const int TEMP_TITLE_125212001 = 125212001;
		public const int TEMP_MESSAGE_125213001 = 125213001;
		public const int TEMP_BTN_OK_125214001 = 125214001;
		public const int TEMP_INPUT_BACKGROUND_125213002 = 125213002;
		public const int TEMP_TEXT_125213003 = 125213003;
		public const int TEMP_TEXT_125213004 = 125213004;
		public const int TEMP_TITLE_125212002 = 125212002;
		public const int TEMP_BTN_OK_125214002 = 125214002;
		public const int TEMP_MESSAGE_125213005 = 125213005;
		/// <summary>
		/// By value, FAILED is 51023001, SUCCEED is 51023002 and SUCCEED_R is 51023003. Their order
		/// in the source differs from their numeric order.
		/// </summary>
		public const int CARD_INTENSIFY_POP_TEXT_SUCCEED = 51023002;
		public const int CARD_INTENSIFY_POP_TEXT_SUCCEED_R = 51023003;
		public const int CARD_INTENSIFY_POP_TEXT_FAILED = 51023001;
		public const int SELECT_MUSIC_TEXT_HEADER1 = 80703004;
		public const int SELECT_MUSIC_TEXT_HEADER2 = 80703005;
		public const int SELECT_MUSIC_TEXT_REWARD = 80703006;
		/// <summary>
		/// The three LEAGUE_EXCEPT groups each follow the four-entry layout under prefixes 12121,
		/// 12122 and 12123.
		/// </summary>
		public const int LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_ICON = 121211001;
		public const int LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_TITLE = 121212001;
		public const int LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_MSG = 121213001;
		public const int LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_BTN1 = 121214001;
		public const int LEAGUE_EXCEPT_REWARD_PERIOD_OVER_POP_ICON = 121221001;
		public const int LEAGUE_EXCEPT_REWARD_PERIOD_OVER_POP_TITLE = 121222001;
		public const int LEAGUE_EXCEPT_REWARD_PERIOD_OVER_POP_MSG = 121223001;
		public const int LEAGUE_EXCEPT_REWARD_PERIOD_OVER_POP_BTN1 = 121224001;
		public const int LEAGUE_EXCEPT_HAVE_REWARD_POP_ICON = 121231001;
		public const int LEAGUE_EXCEPT_HAVE_REWARD_POP_TITLE = 121232001;
		public const int LEAGUE_EXCEPT_HAVE_REWARD_POP_MSG = 121233001;
		public const int LEAGUE_EXCEPT_HAVE_REWARD_POP_BTN1 = 121234001;
		/// <summary>
		/// This pair takes 14114, the prefix that follows DUPLICATE_JOIN in the FANDOM_EXCEPT
		/// series.
		/// </summary>
		public const int FANDOM_EXCEPT_ALREADY_OTHER_FANDOM_POP_MSG = 141143001;
		public const int FANDOM_EXCEPT_ALREADY_OTHER_FANDOM_POP_BTN1 = 141144001;
		/// <summary>
		/// The daily and weekly titles take 30203001 and 30203002.
		/// </summary>
		public const int LOBBY_LEAGUE_DAILY_TITLE_TEXT = 30203001;
		public const int LOBBY_LEAGUE_WEEKLY_TITLE_TEXT = 30203002;
		/// <summary>
		/// STORE_TO_BE_CONTINUE uses prefix 1500 in the four-entry layout. LOGOUT, below, uses 1140
		/// with two buttons.
		/// </summary>
		public const int STORE_TO_BE_CONTINUE_POP_ICON = 150001001;
		public const int STORE_TO_BE_CONTINUE_POP_TITLE = 150002001;
		public const int STORE_TO_BE_CONTINUE_POP_MSG = 150003001;
		public const int STORE_TO_BE_CONTINUE_POP_BTN1 = 150004001;
		public const int LOGOUT_POP_ICON = 114001001;
		public const int LOGOUT_POP_TITLE = 114002001;
		public const int LOGOUT_POP_MSG = 114003001;
		public const int LOGOUT_POP_BTN1 = 114004001;
		public const int LOGOUT_POP_BTN2 = 114004002;
		/// <summary>
		/// FAILED_GETDATA uses 1261 and FAILED_IAP_CHANNEL uses 626, each in the four-entry layout.
		/// </summary>
		public const int FAILED_GETDATA_POP_ICON = 126101001;
		public const int FAILED_GETDATA_POP_TITLE = 126102001;
		public const int FAILED_GETDATA_POP_MSG = 126103001;
		public const int FAILED_GETDATA_POP_BTN1 = 126104001;
		public const int FAILED_IAP_CHANNEL_ICON = 62601001;
		public const int FAILED_IAP_CHANNEL_TITLE = 62602001;
		public const int FAILED_IAP_CHANNEL_MSG1 = 62603001;
		public const int FAILED_IAP_CHANNEL_BTN1 = 62604001;
		/// <summary>
		/// LOADING_TIP_TEXT1, at 170103001, is the only entry under prefix 1701.
		/// </summary>
		public const int LOADING_TIP_TEXT1 = 170103001;
		/// <summary>
		/// These four values are three-digit numbers, 101 to 104. They are far below every other
		/// code and have no fourth digit from the end at all.
		/// </summary>
		public const int FIRST_DOWNLOAD_PLEASE_WAIT = 101;
		public const int FIRST_DOWNLOAD_MSG = 102;
		public const int LOADING_MSG = 103;
		public const int UPDATING_MSG = 104;
		/// <summary>
		/// The two buttons use different prefixes, 630 and 631, and end in 001 and 002
		/// respectively.
		/// </summary>
		public const int PURCHASE_INDUCTION_BTN_SHOP = 63004001;
		public const int PURCHASE_INDUCTION_BTN_PURCHASE = 63104002;
		/// <summary>
		/// NEWS_LOADING, 30103004, shares its series with LOBBY_BTN_READY at 30103001.
		/// </summary>
		public const int NEWS_LOADING = 30103004;
		/// <summary>
		/// ITEM_BUY_CONFIRM follows the five-entry layout under prefix 627, with two buttons at
		/// 62704001 and 62704002.
		/// </summary>
		public const int ITEM_BUY_CONFIRM_POP_ICON = 62701001;
		public const int ITEM_BUY_CONFIRM_POP_TITLE = 62702001;
		public const int ITEM_BUY_CONFIRM_POP_MSG = 62703001;
		public const int ITEM_BUY_CONFIRM_POP_BTN1 = 62704001;
		public const int ITEM_BUY_CONFIRM_POP_BTN2 = 62704002;
	}
}
