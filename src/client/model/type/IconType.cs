/*
 * Icon kinds with explicit values 0 to 5; NORMAL is the default.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum IconType
	{
		NORMAL 	= 0,
		CARD    = 1,
		CARD_PACK = 2,
		GIFT_BOX = 3,
		BIRTH_DAY = 4,
		OTHER = 5,
	}
}
