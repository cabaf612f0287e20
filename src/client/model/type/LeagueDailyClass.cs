/*
 * Daily league classes: NONE is zero, then Sunday through Saturday take 1 to 7.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum LeagueDailyClass
	{
		NONE		,
		CLASS_SUN	,
		CLASS_MON	,
		CLASS_TUE	,
		CLASS_WED	,
		CLASS_THU	,
		CLASS_FRI	,
		CLASS_SAT	,
	}
}
