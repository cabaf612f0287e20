/*
 * Event categories for purchases, daily purchases, consumption and daily consumption of RP and
 * diamonds, plus play and attendance.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum EventCategory
	{
		PURCHASE_RP				,
		PURCHASE_DIAMOND		,

		DAILY_PURCHASE_RP		,
		DAILY_PURCHASE_DIAMOND	,

		CONSUME_RP				,
		CONSUME_DIAMOND			,

		DAILY_CONSUME_RP		,
		DAILY_CONSUME_DIAMOND	,

		PLAY					,
		ATTENDANCE				,
	}
}
