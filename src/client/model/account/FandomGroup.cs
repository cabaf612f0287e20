/*
 * Plain data for one fandom group: object ID, name, experience, group ID, current member count and
 * message, with no logic.
 */
namespace com.quaretra.superstar.client.model.account
{
	public class FandomGroup
	{
		public FandomGroup() { }

		public long objectID { get; set; }

		public string name { get; set; }

		public int exp { get; set; }

		public short groupID { get; set; }

		public short currentMember { get; set; }

		public string message { get; set; }
	}
}
