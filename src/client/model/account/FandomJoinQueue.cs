/*
 * FandomJoinQueue pairs an entry ID and an optional creation time with a User. MyJoinQueue holds
 * an optional creation time, a fandom object ID and a join status.
 */
namespace com.quaretra.superstar.client.model.account
{
	public class FandomJoinQueue
	{
		public long	objectID;
		public long? createAt;
		public User user;
	}

	public class MyJoinQueue
	{
		public long?			createdAt;
		public long				fandomObjectID;
		public type.FandomJoinStatus	status;
	}
}
