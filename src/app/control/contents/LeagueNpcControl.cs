/*
 * Caches league NPC definitions from storage and uses them to fill empty ranking slots with
 * generated opponents. Open must run before SetupNpc, because Find returns null while closed.
 * SettingNpc picks which NPC codes to use for weekly or daily leagues and saves them in user prefs
 * under indexed keys. A building flag guards this choice so it happens only while the flag is on.
 * SetupNpc then reads those codes in order and gives each NPC a random score bounded by MinScore
 * and MaxScore.
 */
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.control.contents
{
	public class LeagueNpcControl
	{
		const string CLASSNAME = "LeagueNpcControl";

		/// <summary>
		/// Keyed by the storage's short code; null before Open and after Close.
		/// </summary>
		public static Dictionary<short, Data> Map { get; private set; }

		public static bool IsOpened { get; private set; }

		public static void Open()
		{
			Close();

			IsOpened = true;

			var count = Storage<short, LeagueNpcData>.Count;
			Map = new Dictionary<short, Data>(count);

			foreach (var kv in Storage<short, LeagueNpcData>.KeyValues)
			{
				var control = new Data(kv.Value);
				Map.Add(kv.Key, control);
			}
		}

		public static Data Find(short code)
		{
			Data res;
			if (IsOpened && Map.TryGetValue(code, out res))
				return res;
			return null;
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
			}
		}

		public static bool IsWeeklyBuilding
		{
			// Defaults to 1, so the first setup picks NPCs; SettingNpc writes 0 once it has chosen
			// them.
			get { return UserControl.Prefs.GetInt("npc_create_weekly", 1) == 1; }
			set { UserControl.Prefs.SetInt("npc_create_weekly", value ? 1 : 0, false); }
		}

		public static bool IsDailyBuilding
		{
			get { return UserControl.Prefs.GetInt("npc_create_daily", 1) == 1; }
			set { UserControl.Prefs.SetInt("npc_create_daily", value ? 1 : 0, false); }
		}

		public static short GetNpc(int index, bool isWeekly)
		{
			if (isWeekly)
				return (short)UserControl.Prefs.GetInt(string.Format("npc_code_weekly_{0}", index), 0);
			else
				return (short)UserControl.Prefs.GetInt(string.Format("npc_code_daily_{0}", index), 0);
		}

		public static void SetNpc(int index, short value, bool isWeekly)
		{
			if (isWeekly)
				UserControl.Prefs.SetInt(string.Format("npc_code_weekly_{0}", index), value, false);
			else
				UserControl.Prefs.SetInt(string.Format("npc_code_daily_{0}", index), value, false);
		}

		public class Data
		{
			LeagueNpcData Asset;

			public Data(LeagueNpcData asset)
			{
				this.Asset = asset;
			}

			public string Nickname
			{
				get { return LocaleControl.GetString(this.Asset.nickname); }
			}

			public ArtistControl.Data Artist
			{
				get
				{
					return ArtistControl.Find(this.Asset.artist);
				}
			}
		}

		public static void SetupNpc(LeagueControl.Ranking[] ranking, int maxCount, bool isWeekly, short promote = -1)
		{
			SettingNpc(maxCount, isWeekly);

			var min = MinScore(ranking, promote);
			var max = MaxScore(ranking, promote);

			var npcIndex = 0;

			// Slots are visited top to bottom, and each NPC's score becomes the new upper bound,
			// so NPC scores never rise further down. Example: last real user at 1000 with promote
			// -1 gives a range of 800 to 1000; an NPC drawing 950 caps the next NPC at 950.
			for (var index = 0; index < ranking.Length; index++)
			{
				var rank = ranking[index];

				// NPC가 있다면
				if (rank != null && rank.User == null)
				{
					var score = Random.Range(min, max);
					// npcIndex counts only filled slots, so the n-th empty slot gets the n-th code
					// saved by SettingNpc.
					var code = GetNpc(npcIndex, isWeekly);
					var data = Find(code);

					var user = (new User());
					user.objectID = -1;
					user.nickname = data.Nickname;
					user.profileImage = data.Artist.Code;

					ranking[index].User = user;
					ranking[index].Score = score;

					max = score;

					npcIndex++;
				}
			}
		}

		public static void SettingNpc(int maxCount, bool isWeekly)
		{
			var isBuilding = isWeekly ? IsWeeklyBuilding : IsDailyBuilding;
			if (isBuilding)
			{
				var checkNpcDic = new List<int>();

				var count = 0;

				if (0 < Storage<short, LeagueNpcData>.Count)
				{
					while (count < maxCount)
					{
						// A candidate from 0 to Count-1 is kept only if storage has that code and
						// it wasn't already chosen. The loop ends only after maxCount distinct
						// codes are saved, so storage needs that many keys in the range.
						short checkNpc = (short)Random.Range(0, Storage<short, LeagueNpcData>.Count);
						if (Storage<short, LeagueNpcData>.Contains(checkNpc) && !checkNpcDic.Contains(checkNpc))
						{
							SetNpc(count, checkNpc, isWeekly);
							checkNpcDic.Add(checkNpc);
							count++;
						}
					}

					// The flag is cleared only when storage had entries, so an empty storage
					// leaves it set.
					if (isWeekly)
						IsWeeklyBuilding = false;
					else
						IsDailyBuilding = false;
				}
			}
		}

		/// <summary>
		/// If promote is nonzero (default -1), the floor is 80% of the lowest real user's score,
		/// truncated (1000 gives 800). If promote is 0, the floor is the top real user's score.
		/// With no real user or a negative result, it returns 0.
		/// </summary>
		public static int MinScore(LeagueControl.Ranking[] ranking, short promote)
		{
			var scores = 0;
			if (promote != 0)
			{
				for (var rankIndex = ranking.Length - 1; 0 <= rankIndex; rankIndex--)
				{
					var rank = ranking[rankIndex];
					if (rank != null && rank.User != null)
					{
						scores = (int)(rank.Score * 0.8f);
						break;
					}
				}
			}
			else
			{
				for (var rankIndex = 0; rankIndex < ranking.Length; rankIndex++)
				{
					var rank = ranking[rankIndex];
					if (rank != null && rank.User != null)
					{
						scores = rank.Score;
						break;
					}
				}
			}

			return 0 < scores ? scores : 0;
		}

		/// <summary>
		/// Mirrors MinScore. A nonzero promote caps at the lowest real user's score, and promote 0
		/// caps at 120% of the top user's score (1000 gives 1200). With no real user the cap stays
		/// int.MaxValue.
		/// </summary>
		public static int MaxScore(LeagueControl.Ranking[] ranking, short promote)
		{
			var scores = int.MaxValue;
			if (promote != 0)
			{
				for (var rankIndex = ranking.Length - 1; 0 <= rankIndex; rankIndex--)
				{
					var rank = ranking[rankIndex];
					if (rank != null && rank.User != null)
					{
						scores = rank.Score;
						break;
					}
				}
			}
			else
			{
				for (var rankIndex = 0; rankIndex < ranking.Length; rankIndex++)
				{
					var rank = ranking[rankIndex];
					if (rank != null && rank.User != null)
					{
						scores = (int)(rank.Score * 1.2f);
						break;
					}
				}
			}

			return scores;
		}
	}
}
