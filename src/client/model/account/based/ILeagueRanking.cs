/*
 * Read-only league ranking entry: identity, nickname, optional profile image, level, leader card,
 * subscriptions and update time.
 */
namespace com.quaretra.superstar.client.model.account.based
{
	public interface ILeagueRanking
	{
		long			objectID		{get;}
		string			nickname		{get;}
		short?			profileImage	{get;}
		int				level			{get;}
		LeaderCard		leaderCard		{get;}
		Subscribe[]		subscribe		{get;}
		long			updateAt		{get;}
	}
}
