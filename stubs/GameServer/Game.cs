// Stand-in for the game server: the Game, CardInventory, Attendance, PostBox and Promotion calls.
using System;
using System.Collections.Generic;
using System.Linq;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
	public sealed partial class GameServer
	{
		readonly Dictionary<int, (Acc acc, short music, Difficult difficult)> sessions = new Dictionary<int, (Acc, short, Difficult)>();
		int nextSession;

		Record RecordOf(Acc a, short music)
		{
			Record r;
			if (!a.records.TryGetValue(music, out r)) a.records[music] = r = new Record { musicID = music };
			return r;
		}

		/// <summary>Keeps the better grade of one difficulty and recounts the player's stars.</summary>
		static void SetGrade(Record r, Difficult d, ScoreGrade g)
		{
			if (d == Difficult.EASY && (r.easyScoreGrade == null || r.easyScoreGrade < g)) r.easyScoreGrade = g;
			if (d == Difficult.NORMAL && (r.normalScoreGrade == null || r.normalScoreGrade < g)) r.normalScoreGrade = g;
			if (d == Difficult.HARD && (r.hardScoreGrade == null || r.hardScoreGrade < g)) r.hardScoreGrade = g;
		}
		static int Stars(Record r)
		{
			return (r.easyScoreGrade.HasValue ? (int)r.easyScoreGrade + 1 : 0) + (r.normalScoreGrade.HasValue ? (int)r.normalScoreGrade - 2 : 0)
				+ (r.hardScoreGrade.HasValue ? (int)r.hardScoreGrade - 5 : 0);
		}

		/// <summary>Stars won on one difficulty: each of the music's three star conditions met counts one, by the client's rules
		/// (GameControl.IsStarAcquired); a completed stage is a cleared one.</summary>
		int StarsWon(JObject music, Difficult d, int score, int miss, int good, int perfect, int sPerfect, int combo)
		{
			string pre = d.ToString().ToLowerInvariant();
			int stars = 0;
			for (int k = 1; k <= 3; k++)
			{
				int v = (int?)music[pre + "StarAchieveValue" + k] ?? 0;
				switch ((StarAchieveType)((int?)music[pre + "StarAchieveType" + k] ?? 0))
				{
				case StarAchieveType.CLEAR: stars++; break;
				case StarAchieveType.COMBO: if (combo >= v) stars++; break;
				case StarAchieveType.SCORE: if (score >= v) stars++; break;
				case StarAchieveType.SPERFECT: if (sPerfect >= v) stars++; break;
				case StarAchieveType.PERFECT: if (perfect + sPerfect >= v) stars++; break;
				case StarAchieveType.GOOD: if (good < v) stars++; break;
				case StarAchieveType.MISS: if (v == 0 ? miss == 0 : miss < v) stars++; break;
				}
			}
			return stars;
		}

		/// <summary>Gives a reward row's items: server-only columns item{n} (ItemCategory) beside quantity{n}.</summary>
		List<RecentProvide> GiveRow(Call c, JObject row, string tag, string suffix = "")
		{
			var list = new List<RecentProvide>();
			if (row["item" + suffix] != null && row["quantity" + suffix] != null && row["quantity" + suffix].Type != JTokenType.Null)
				list.Add(Give(c, (ItemCategory)(int)row["item" + suffix], (int)row["quantity" + suffix], tag));
			return list;
		}

		Card CardOf(Acc a, long id) { var card = a.cards.FirstOrDefault(x => x.objectID == id); if (card == null) throw new Fail(-4001); return card; }

		/// <summary>Equips a card in its artist's slot: the artist's card equipped before comes off.</summary>
		void Equip(Acc a, Card card)
		{
			Func<Card, int?> artist = x => (int?)Row("CardData", x.cardID)?["artistID"];
			foreach (var other in a.cards.Where(x => x.isEquip && artist(x) == artist(card))) other.isEquip = false;
			card.isEquip = true;
		}

		/// <summary>
		/// Intensify (level up, or grade up for upgrade) with each material: chance and rhythm point price from the
		/// CardIntensifyData row of the card's grade and level, column of the material's grade and level.
		/// </summary>
		object Intensify(Call c, long cardID, long[] materialIDs, bool upgrade)
		{
			var card = CardOf(c.U, cardID);
			var mats = materialIDs.Select(id => CardOf(c.U, id)).ToList();
			if (mats.Count == 0 || mats.Contains(card)) throw new Fail(-1001);
			var row = Need("CardIntensifyData", (int)card.grade * 5 + card.level - 1);
			int price = mats.Sum(m => (int?)row[m.grade.ToString() + m.level + "Price"] ?? 0);
			if (c.U.p.tutorialStep >= TutorialStep.CARD_NORMAL_PACK_10) Spend(c.U, ItemCategory.RHYTHM_POINT, price);
			int maxLevel = Cfg(card.grade == CardGrade.R ? GameConfig.MAX_R_CARD_LEVEL : GameConfig.MAX_CARD_LEVEL, 5);
			var results = new List<CardIntensifyResult>();
			foreach (var m in mats)
			{
				double chance = (double?)row[m.grade.ToString() + m.level] ?? 0;
				bool ok = rnd.NextDouble() < (chance > 1 ? chance / 100 : chance);
				if (ok && upgrade && card.grade < CardGrade.R) { card.grade++; card.level = 1; }
				else if (ok && !upgrade && card.level < maxLevel) card.level++;
				else ok = false;
				results.Add(ok ? CardIntensifyResult.SUCCESS : CardIntensifyResult.FAILED);
				c.U.cards.Remove(m);
			}
			Stat(c.U, 1, "TRY_CARD_INTENSIFY_AND_UPGRADE");
			return new CardIntensify { result = results.ToArray(), card = card };
		}

		void RegisterGame()
		{
			// chapterCode, musicCode, difficult, clientVersion, channelID, channel -> the session id stageComplete sends;
			// once the tutorial is done a stage takes a headphone
			On("Game", "stageStart", c =>
			{
				Need("MusicData", c.S(3));
				if (c.U.p.tutorialStep >= TutorialStep.CARD_NORMAL_PACK_10)
				{
					if (c.U.p.headphone <= 0) throw new Fail(-1001);
					c.U.p.headphone--;
				}
				sessions[++nextSession] = (c.U, c.S(3), (Difficult)c.S(4));
				return nextSession;
			});
			// sessionID, score, miss, good, perfect, sPerfect, combo, leaderCardObjectID; a new best score of the music
			// pays the difficulty's rhythm point bonus (RP_BONUS_EASY..HARD)
			On("Game", "stageComplete", c =>
			{
				(Acc acc, short music, Difficult difficult) s;
				if (!sessions.TryGetValue(c.I(2), out s) || s.acc != c.U) throw new Fail(-1001);
				sessions.Remove(c.I(2));
				int score = c.I(3);
				int stars = StarsWon(Need("MusicData", s.music), s.difficult, score, c.I(4), c.I(5), c.I(6), c.I(7), c.I(8));
				var r = RecordOf(c.U, s.music);
				var rewards = new List<RecentProvide>();
				if (score > r.highscore)
				{
					r.highscore = score; r.updatedAt = Now;
					rewards.Add(Give(c, ItemCategory.RHYTHM_POINT, Cfg(GameConfig.RP_BONUS_EASY + (int)s.difficult, 0), "stage"));
				}
				if (stars > 0) SetGrade(r, s.difficult, (ScoreGrade)((int)s.difficult * 3 + stars - 1));
				c.U.p.collectStars = c.U.records.Values.Sum(Stars);
				var leader = c.U.cards.FirstOrDefault(x => x.objectID == c.L(9));
				if (leader != null) c.U.p.leaderCard = new LeaderCard { c = leader.cardID, g = leader.grade, l = leader.level };
				Stat(c.U, 1, "PLAY", "MUSIC_CLEAR", "MUSIC_" + s.difficult + "_CLEAR");
				Stat(c.U, score, "TAKE_SCORE");
				return rewards;
			});
			On("Game", "stageForceUnlock", c =>
			{
				Spend(c.U, ItemCategory.DIAMOND, (int)Need("MusicData", c.S(2))["unlockPrice"]);
				RecordOf(c.U, c.S(2)).isForceUnlock = true;
				return null;
			});
			// purchaseObjectID, orderID, clientVersion, channelID, channel (the check of buyStageForceClearBegin)
			On("Game", "stageForceClear", c => Deliver(c, ItemCategory.MUSIC_CLEAR));
			// step: step 3 buys one normal card pack for 9000 rhythm points, step 6 gives ten normal cards
			On("Game", "tutorialStepComplete", c =>
			{
				var step = (TutorialStep)c.S(2);
				var list = new List<RecentProvide>();
				if (step <= c.U.p.tutorialStep) return list;
				c.U.p.tutorialStep = step;
				if (step == TutorialStep.ONE_BOA_NORMAL_CARD_PACK_1) { c.U.p.rhythmPoint = Math.Max(0, c.U.p.rhythmPoint - 9000); list.Add(Give(c, ItemCategory.CARD_PACK_NORMAL, 1, "tutorial")); }
				if (step == TutorialStep.CARD_NORMAL_PACK_10) list.Add(Give(c, ItemCategory.CARD_PACK_NORMAL, 10, "tutorial"));
				return list;
			});
			On("Game", "getMusicRanking", c =>
			{
				short music = c.S(2);
				var items = accounts.Values.Where(a => a.records.TryGetValue(music, out var r) && r.highscore > 0)
					.Select(a => { var o = JObject.FromObject(UserOf(a)); o["highscore"] = a.records[music].highscore; o["updatedAt"] = a.records[music].updatedAt; return o; })
					.OrderByDescending(o => (int)o["highscore"]).ToList();
				return new { nextUpdate = Now + 60000, ranking = items };
			});
			On("Game", "chapterOpenReward", c =>
			{
				var row = Need("ChapterData", c.S(2));
				if (c.U.p.collectStars < ((int?)row["unlockStars"] ?? 0) || !c.U.taken.Add("chapter:" + c.S(2))) throw new Fail(-1001);
				return row["rewardCategory"] != null && row["rewardCategory"].Type != JTokenType.Null
					? new List<RecentProvide> { Give(c, (ItemCategory)(int)row["rewardCategory"], (int?)row["quantity"] ?? 0, "chapter") } : new List<RecentProvide>();
			});
			On("Game", "getStageStatus", c => c.U.records.Values.ToArray());
			On("Game", "getChapterRewardStatus", c => c.U.taken.Where(t => t.StartsWith("chapter:")).Select(t => short.Parse(t.Substring(8))).ToArray());
			On("Game", "getMissionStatus", c => Table("MissionDailyData").OfType<JObject>().Select(r => new MissionDaliyStatus
			{
				missionID = (short)r["code"], type = (int)r["type"], value = StatOf(c.U, Today + ":" + (MissionDailyType)(int)r["type"]),
				createdAt = new DateTimeOffset(UtcNow.Date).ToUnixTimeMilliseconds(), isTakeReward = c.U.taken.Contains("mission:" + Today + ":" + r["code"]),
			}).ToArray());
			On("Game", "getMissionReward", c =>
			{
				var row = Need("MissionDailyData", c.S(2));
				if (StatOf(c.U, Today + ":" + (MissionDailyType)(int)row["type"]) < (int)row["value"] || !c.U.taken.Add("mission:" + Today + ":" + c.S(2))) throw new Fail(-1001);
				return GiveRow(c, row, "mission");
			});

			On("CardInventory", "getCardList", c => c.U.cards);
			On("CardInventory", "equip", c => { Equip(c.U, CardOf(c.U, c.L(2))); return null; });
			On("CardInventory", "multiEquip", c => { foreach (var id in JsonConvert.DeserializeObject<long[]>(c.Str(2))) Equip(c.U, CardOf(c.U, id)); return null; });
			On("CardInventory", "unequip", c => { CardOf(c.U, c.L(2)).isEquip = false; return null; });
			// requestCardObjectID, targetCardObjectID, clientVersion, channelID, channel
			On("CardInventory", "upgrade", c => Intensify(c, c.L(2), new[] { c.L(3) }, true));
			// intensifyCardObjectID, materialCardArrayStr, clientVersion, channelID, channel
			On("CardInventory", "intensify", c => Intensify(c, c.L(2), JsonConvert.DeserializeObject<long[]>(c.Str(3)), false));
			On("CardInventory", "sell", c =>
			{
				var card = CardOf(c.U, c.L(2));
				c.U.cards.Remove(card);
				c.U.p.rhythmPoint += (int?)Row("CardSellData", (int)card.grade)?["price"] ?? 0;
				return null;
			});

			// Attendance: userObjectID, months, days, [checkingDay, clientVersion, channelID, channel,] accessToken.
			// One check a day (-1001, a code the client hands back to the caller, when already checked today); the reward is the AttendanceData row of months/days.
			On("Attendance", "getAttendanceInfo", c => Attendance(c.U, c.I(1)), 3);
			On("Attendance", "checkAttendance", c =>
			{
				if (c.U.lastAttendDay == Today) throw new Fail(-1001);
				var info = Attendance(c.U, c.I(1));
				var yesterday = UtcNow.Date.AddDays(-1).ToString("yyyyMMdd");
				info.consecutiveCount = (short)(c.U.lastAttendDay == yesterday ? info.consecutiveCount + 1 : 1);
				c.U.lastAttendDay = Today;
				typeof(AttendanceInfo).GetProperty("day" + c.I(2))?.SetValue(info, true);
				Stat(c.U, 1, "ATTENDANCE");
				var row = Table("AttendanceData").OfType<JObject>().FirstOrDefault(r => (int)r["months"] == c.I(1) % 100 && (int)r["days"] == c.I(2));
				if (row != null) for (int n = 1; n <= 5; n++) foreach (var pr in GiveRow(c, row, "attendance", n.ToString())) Post(c.U, MessageType.GIFT, pr.item, pr.quantity, "attendance");
				return null;
			}, 3);
			On("Attendance", "requestReplenishment", c =>
			{
				typeof(AttendanceInfo).GetProperty("day" + c.I(3))?.SetValue(Attendance(c.U, c.I(1)), true);
				return null;
			}, 7);

			// PostBox
			On("PostBox", "getMessageList", c => c.U.msgs.Where(m => m.status != MessageStatus.DELETED && m.expiredAt > Now).ToArray());
			On("PostBox", "takeAttachment", c => Take(c, c.U.msgs.FirstOrDefault(m => m.objectID == c.L(2))));
			On("PostBox", "takeAttachmentAll", c => c.U.msgs.Where(m => m.provideItem.HasValue && m.status != MessageStatus.DELETED && m.expiredAt > Now).ToList().SelectMany(m => Take(c, m)).ToList());
			On("PostBox", "delete", c =>
			{
				var m = c.U.msgs.FirstOrDefault(x => x.objectID == c.L(2));
				if (m == null) throw new Fail(-1001);
				m.status = MessageStatus.DELETED;
				return null;
			});
			// Notices of server.json "notices" ({subject, description}) are put in each postbox once.
			On("PostBox", "pullNoticeMessage", c =>
			{
				var notices = Settings["notices"] as JArray ?? new JArray();
				for (int i = 0; i < notices.Count; i++)
					if (c.U.taken.Add("notice:" + i)) { var m = Post(c.U, MessageType.NOTICE, null, null, (string)notices[i]["subject"]); m.description = (string)notices[i]["description"]; }
				return null;
			});

			// Promotion: coupons of server.json "coupons" {number: {item, quantity}}, each used once (-9001 unknown,
			// -9000 used); the item goes to the postbox. Events are the "PromotionData" table, steps "PromotionStepData".
			On("Promotion", "useCoupon", c =>
			{
				var coupon = (Settings["coupons"] as JObject)?[c.Str(2) ?? ""] as JObject;
				if (coupon == null) throw new Fail(-9001);
				if (!c.U.taken.Add("coupon:" + c.Str(2))) throw new Fail(-9000);
				Post(c.U, MessageType.GIFT, (ItemCategory)(int)coupon["item"], (int)coupon["quantity"], "coupon");
				c.Invokes.Add(new com.quaretra.superstar.client.model.protocol.Invoke { method = "sendCardPackInPostBox", paramz = new object[0] });
				return null;
			});
			On("Promotion", "getStatus", c => Events(c.I(3)).Select(r =>
			{
				var s = new EventStatus { eventID = (short)r["code"], value = EventValue(c.U, r), refreshAt = (long?)r["endAt"] ?? 0 };
				for (int n = 1; n <= 7; n++) typeof(EventStatus).GetProperty("isTakeReward" + n).SetValue(s, c.U.taken.Contains("event:" + s.eventID + ":" + n));
				return s;
			}).ToList());
			// eventID, step: the step's value must be reached; its items item1..5/quantity1..5 are given once
			On("Promotion", "getReward", c =>
			{
				var ev = Need("PromotionData", c.S(2));
				var stepCode = (int?)ev["step" + c.S(3)];
				var step = stepCode.HasValue ? Need("PromotionStepData", stepCode.Value) : throw new Fail(-1001);
				if (EventValue(c.U, ev) < (int)step["value"] || !c.U.taken.Add("event:" + c.S(2) + ":" + c.S(3))) throw new Fail(-1001);
				return Enumerable.Range(1, 5).SelectMany(n => GiveRow(c, step, "event", n.ToString())).ToList();
			});
		}

		AttendanceInfo Attendance(Acc a, int months)
		{
			AttendanceInfo info;
			if (!a.attendance.TryGetValue(months, out info)) a.attendance[months] = info = new AttendanceInfo();
			return info;
		}

		/// <summary>Gives a message's item; the message is gone from the postbox then, as the client drops it from its list.</summary>
		List<RecentProvide> Take(Call c, Message m)
		{
			if (m == null || !m.provideItem.HasValue || m.status == MessageStatus.DELETED) throw new Fail(-1001);
			var give = Give(c, m.provideItem.Value, m.quantity ?? 0, "postbox");
			m.provideItem = null; m.quantity = null; m.status = MessageStatus.DELETED;
			return new List<RecentProvide> { give };
		}

		IEnumerable<JObject> Events(int channel)
		{
			return Table("PromotionData").OfType<JObject>().Where(r => ((int?)r["targetDevice"] ?? 0) == channel
				&& ((long?)r["startAt"] ?? 0) <= Now && ((long?)r["endAt"] ?? long.MaxValue) > Now);
		}
		/// <summary>An event's progress: what its category counts, in total, or today for the DAILY_ ones.</summary>
		static int EventValue(Acc a, JObject ev)
		{
			var cat = ((EventCategory)(int)ev["promotionType"]).ToString();
			return cat.StartsWith("DAILY_") ? StatOf(a, Today + ":" + cat.Substring(6)) : StatOf(a, cat);
		}
	}
}
