/*
 * Cheer kinds with implicit values from zero; FLOWER is the default.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum CheerType
	{
		FLOWER		,
		FAN_LETTER	,
		HEART		,
	}
}
