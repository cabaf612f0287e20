/*
 * Fandom join request states with implicit values; WAIT is zero and the default.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum FandomJoinStatus
	{
		WAIT	,
		ACCEPT	,
		ABORT	,
	}
}
