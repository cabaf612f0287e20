/*
 * Weekly league data. LeagueWeekly mirrors the daily snapshot: a class, an end time and a list of
 * rankings with five music-ID and score pairs. LeagueWeeklyReward holds two weekly class values, a
 * reward list and ranking rows that carry a single total score.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	public class LeagueWeekly
	{
		public LeagueWeeklyClass leagueClass;
		public long endAt;

		/// <summary>
		/// A List here, while LeagueDaily uses an array for the same role.
		/// </summary>
		public List<Ranking> ranking;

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

	public class LeagueWeeklyReward {
		public LeagueWeeklyClass	leagueClass;
		public LeagueWeeklyClass	updateClass;
		public List<RecentProvide>	reward;
		/// <summary>
		/// The JSON key rankInfo fills ranking.
		/// </summary>
		[JsonProperty("rankInfo")]
		public List<Ranking>		ranking;

		/// <summary>
		/// A separate nested type from LeagueWeekly.Ranking. It shares the ILeagueRanking profile
		/// properties but carries totalScore instead of per-music scores, so the two cannot be used
		/// in place of each other.
		/// </summary>
		public class Ranking : ILeagueRanking
		{
			public long objectID { get; set; }
			public string nickname { get; set; }
			public short? profileImage { get; set; }
			public int level { get; set; }
			public LeaderCard leaderCard { get; set; }
			public model.account.Subscribe[] subscribe { get; set; }
			public long updateAt { get; set; }
			public int totalScore { get; set; }
		}
	}
}
