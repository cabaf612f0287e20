/*
 * One fandom membership record: its object ID, owner and fandom object IDs, role, accumulated
 * fandom points and a User, all as get/set properties with no logic.
 */
namespace com.quaretra.superstar.client.model.account
{
	using FandomMemberType = com.quaretra.superstar.client.model.type.FandomMemberType;

	public class FandomMember
	{
		public FandomMember() { }

		public long objectID { get; set; }
		public long owner { get; set; }
		public long fandomObjectID { get; set; }
		public FandomMemberType role { get; set; }
		public int accumFandomPoint { get; set; }
		public User user { get; set; }
	}
}
