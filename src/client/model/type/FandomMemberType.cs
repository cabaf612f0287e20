/*
 * Fandom member roles valued 0 to 2 as MEMBER, STAFF, MASTER.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum FandomMemberType
	{
		MEMBER		,
		STAFF		,
		MASTER		,
	}
}
