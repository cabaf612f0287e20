// Stand-in for the game server: the weekly and daily leagues, the LeagueWeekly and LeagueDaily calls.
using System;
using System.Collections.Generic;
using System.Linq;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json.Linq;

namespace StandIns
{
	public sealed partial class GameServer
	{
		/// <summary>
		/// One league of a week or a day: up to the config's member count of players of one weekly class, ranked by the
		/// five best scores each set in the period. Once the period has ended, each member takes its reward once.
		/// </summary>
		sealed class League
		{
			public bool weekly; public int leagueClass; public long since, end;
			public readonly List<Acc> members = new List<Acc>();
			public readonly HashSet<Acc> paid = new HashSet<Acc>();
		}
		readonly List<League> leagues = new List<League>();

		/// <summary>
		/// The player's league: the one it joined, while its period runs or its reward waits; else a league of the
		/// current period with room, which it joins.
		/// </summary>
		League LeagueOf(Acc a, bool weekly)
		{
			var l = weekly ? a.weekly : a.daily;
			if (l != null && (l.end > Now || !l.paid.Contains(a))) return l;
			var today = UtcNow.Date;
			var start = weekly ? today.AddDays(-(((int)today.DayOfWeek + 6) % 7)) : today;
			long since = new DateTimeOffset(start).ToUnixTimeMilliseconds(), end = new DateTimeOffset(start.AddDays(weekly ? 7 : 1)).ToUnixTimeMilliseconds();
			int cls = weekly ? a.leagueClass : 0;
			int max = Cfg(weekly ? GameConfig.LEAGUE_WEEKLY_MAX_MEMBER_COUNT : GameConfig.LEAGUE_DAILY_MAX_MEMBER_COUNT, 30);
			l = leagues.FirstOrDefault(x => x.weekly == weekly && x.since == since && x.leagueClass == cls && x.members.Count < max);
			if (l == null) leagues.Add(l = new League { weekly = weekly, leagueClass = cls, since = since, end = end });
			l.members.Add(a);
			if (weekly) a.weekly = l; else a.daily = l;
			return l;
		}

		/// <summary>A league ranking row: the player and its five best scores set in the period.</summary>
		static JObject Ranking(Acc a, League l)
		{
			var o = JObject.FromObject(UserOf(a));
			var best = a.records.Values.Where(r => r.updatedAt >= l.since && r.updatedAt < l.end && r.highscore > 0).OrderByDescending(r => r.highscore).Take(5).ToList();
			o["updateAt"] = best.Count > 0 ? best.Max(r => r.updatedAt) : 0;
			o["totalScore"] = best.Sum(r => (long)r.highscore);
			for (int i = 0; i < 5; i++) { o["music" + (i + 1) + "ID"] = i < best.Count ? best[i].musicID : 0; o["score" + (i + 1)] = i < best.Count ? best[i].highscore : 0; }
			return o;
		}
		/// <summary>The members still playing, ranked as the client ranks them: score, then the later update, then the lower id.</summary>
		List<JObject> Standing(League l)
		{
			return l.members.Where(a => accounts.ContainsKey(a.p.objectID)).Select(a => Ranking(a, l)).OrderByDescending(o => (long)o["totalScore"])
				.ThenByDescending(o => (long)o["updateAt"]).ThenBy(o => (long)o["objectID"]).ToList();
		}

		object Rank(Acc a, bool weekly)
		{
			var l = LeagueOf(a, weekly);
			return new { leagueClass = l.leagueClass, endAt = l.end, ranking = Standing(l) };
		}

		/// <summary>
		/// Gives the player's reward of its ended league, once (-11001 while the period runs, -11003 when taken): the
		/// reward rows of the league's class whose grade is the player's place (1 = first).
		/// </summary>
		(League l, List<JObject> standing, int place, List<RecentProvide> reward) Pay(Call c, bool weekly)
		{
			var l = weekly ? c.U.weekly : c.U.daily;
			if (l == null || l.end > Now) throw new Fail(-11001);
			if (!l.paid.Add(c.U)) throw new Fail(-11003);
			var standing = Standing(l);
			int place = standing.FindIndex(o => (long)o["objectID"] == c.U.p.objectID);
			var reward = Table(weekly ? "LeagueWeeklyRewardData" : "LeagueDailyRewardData").OfType<JObject>()
				.Where(r => (int)r[weekly ? "leagueClass" : "leagueDailyClass"] == l.leagueClass && (int)r["grade"] == place + 1)
				.Select(r => Give(c, (ItemCategory)(int)r["paymentCategory"], (int)r["quantity"], "league")).ToList();
			return (l, standing, place, reward);
		}

		void RegisterLeague()
		{
			On("LeagueWeekly", "getRank", c => Rank(c.U, true));
			On("LeagueDaily", "getRank", c => Rank(c.U, false));
			// The weekly class moves up one for the places LeagueWeeklyInfoData promotes (to the table's top class at most)
			// and down one for the last places it degrades, of the member count the client shows.
			On("LeagueWeekly", "getReward", c =>
			{
				var (l, standing, place, reward) = Pay(c, true);
				var info = Need("LeagueWeeklyInfoData", l.leagueClass);
				int top = Table("LeagueWeeklyInfoData").OfType<JObject>().Max(r => (int)r["code"]);
				int max = Cfg(GameConfig.LEAGUE_WEEKLY_MAX_MEMBER_COUNT, 30);
				c.U.leagueClass = place < (int)info["promote"] ? Math.Min(l.leagueClass + 1, top)
					: place >= max - (int)info["degrade"] ? Math.Max(l.leagueClass - 1, 0) : l.leagueClass;
				return new { leagueClass = l.leagueClass, updateClass = c.U.leagueClass, reward, rankInfo = standing };
			});
			On("LeagueDaily", "getReward", c => { var (l, standing, place, reward) = Pay(c, false); return new { reward, rank = place }; });
		}
	}
}
