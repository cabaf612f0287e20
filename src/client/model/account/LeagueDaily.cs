/*
 * Daily league snapshot: a league class, an end time and an array of ranking rows. Each row has
 * player profile fields and five music-ID and score pairs. LeagueDailyReward pairs a rank with its
 * reward list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	public class LeagueDaily
	{
		public LeagueDailyClass	leagueClass;
		public long				endAt;
		public Ranking[]		ranking;

		/// <summary>
		/// Implements ILeagueRanking with the same profile properties as the weekly ranking types.
		/// The five score slots are separate numbered properties, not an array, so code must read
		/// each pair by name.
		/// </summary>
		public class Ranking : ILeagueRanking {
			public long objectID { get; set; }
			public string nickname { get; set; }
			public short? profileImage { get; set; }
			public int level { get; set; }
			public LeaderCard leaderCard { get; set; }
			public model.account.Subscribe[] subscribe { get; set; }
			public long updateAt { get; set; }

			public short music1ID { get; set; }
			public int score1 { get; set; }
			public short music2ID { get; set; }
			public int score2 { get; set; }
			public short music3ID { get; set; }
			public int score3 { get; set; }
			public short music4ID { get; set; }
			public int score4 { get; set; }
			public short music5ID { get; set; }
			public int score5 { get; set; }
		}
	}

	public class LeagueDailyReward {
		/// <summary>
		/// Declared as an IList, whereas LeagueWeeklyReward uses a List for its rewards.
		/// </summary>
		public System.Collections.Generic.IList<RecentProvide> reward;
		public int				rank;
	}
}
