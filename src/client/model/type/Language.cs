/*
 * Language codes valued 0 to 2; koKR is zero and the default.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum Language
	{
		koKR , enUS	,	zhCN	,
	}
}
