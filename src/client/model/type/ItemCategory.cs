/*
 * Item categories with implicit values from zero: five card pack kinds, inventory expansion,
 * currencies and other items.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum ItemCategory
	{
		CARD_PACK_NORMAL	,
		CARD_PACK_PREMIUM	,
		CARD_PACK_BEGINNER		,
		CARD_PACK_SUPER		,
		CARD_PACK_SPECIAL		,
		CARD_INVENTORY_EXPAND	,
		DIAMOND		,
		RHYTHM_POINT	,
		HEADPHONE	,
		NICKNAME_CHANGER,
		MUSIC_CLEAR,
		SUBSCRIBE,
	}
}
