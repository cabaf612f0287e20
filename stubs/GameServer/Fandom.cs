// Stand-in for the game server: fandoms (fan clubs) kept in memory and the Fandom calls.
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
		sealed class Fan { public FandomGroup g; public readonly List<FandomMember> members = new List<FandomMember>(); public readonly List<FandomJoinQueue> queue = new List<FandomJoinQueue>(); }
		readonly Dictionary<long, Fan> fandoms = new Dictionary<long, Fan>();

		/// <summary>The caller's membership, given as myFandomMemberObjectID; -13004 if it isn't theirs, -13005 below minRole.</summary>
		FandomMember Me(Call c, long myMemberID, FandomMemberType minRole = FandomMemberType.MEMBER)
		{
			var m = c.U.member;
			if (m == null || m.objectID != myMemberID) throw new Fail(-13004);
			if (m.role < minRole) throw new Fail(-13005);
			return m;
		}
		Fan FanOf(FandomMember m) { return fandoms[m.fandomObjectID]; }
		FandomMember Other(Fan f, long memberID) { var m = f.members.FirstOrDefault(x => x.objectID == memberID); if (m == null) throw new Fail(-13004); return m; }
		FandomMember Shown(FandomMember m) { m.user = accounts.TryGetValue(m.owner, out var a) ? UserOf(a) : null; return m; }

		void CheckFandomName(string name)
		{
			if (name == null || name.Length < Cfg(GameConfig.FANDOM_NAME_MINIMUM_LENGTH, 2) || name.Length > Cfg(GameConfig.FANDOM_NAME_MAXIMUM_LENGTH, 12)) throw new Fail(-13000);
			if (fandoms.Values.Any(f => f.g.name == name)) throw new Fail(-13001);
		}
		/// <summary>Members a fandom may have: the FandomLevelData row its exp has reached.</summary>
		int MaxMember(Fan f)
		{
			var row = Table("FandomLevelData").OfType<JObject>().Where(r => (int)r["exp"] <= f.g.exp).OrderBy(r => (int)r["exp"]).LastOrDefault();
			return row != null ? (int)row["maxMember"] : 30;
		}
		int FandomLevel(Fan f) { return Math.Max(1, Table("FandomLevelData").Count(r => (int)r["exp"] <= f.g.exp)); }

		FandomMember AddMember(Fan f, Acc a, FandomMemberType role)
		{
			var m = new FandomMember { objectID = NewId(), owner = a.p.objectID, fandomObjectID = f.g.objectID, role = role };
			f.members.Add(m); a.member = m;
			f.g.currentMember = (short)f.members.Count;
			foreach (var q in fandoms.Values) q.queue.RemoveAll(x => x.user.objectID == a.p.objectID);
			return m;
		}
		void LeaveFandom(Acc a, bool force)
		{
			var m = a.member;
			if (m == null) return;
			var f = FanOf(m);
			if (m.role == FandomMemberType.MASTER && f.members.Count > 1 && !force) throw new Fail(-13012);
			f.members.Remove(m); a.member = null; a.p.lastLeavedAt = Now;
			f.g.currentMember = (short)f.members.Count;
			if (f.members.Count == 0) fandoms.Remove(f.g.objectID);
			else if (m.role == FandomMemberType.MASTER) f.members[0].role = FandomMemberType.MASTER;
		}

		void RegisterFandom()
		{
			// name, groupID, clientVersion, channelID, channel
			On("Fandom", "create", c =>
			{
				if (c.U.member != null) throw new Fail(-13002);
				CheckFandomName(c.Str(2));
				Spend(c.U, ItemCategory.DIAMOND, Cfg(GameConfig.FANDOM_CREATE_COST, 0));
				var f = new Fan { g = new FandomGroup { objectID = NewId(), name = c.Str(2), groupID = c.S(3), message = "" } };
				fandoms[f.g.objectID] = f;
				var m = AddMember(f, c.U, FandomMemberType.MASTER);
				c.U.myQueue.Clear();
				return new { group = f.g, member = Shown(m) };
			});
			On("Fandom", "isAvailableName", c => { CheckFandomName(c.Str(2)); return null; });
			On("Fandom", "changeMaster", c =>
			{
				var me = Me(c, c.L(2), FandomMemberType.MASTER);
				var other = Other(FanOf(me), c.L(3));
				other.role = FandomMemberType.MASTER; me.role = FandomMemberType.MEMBER;
				return null;
			});
			On("Fandom", "appointStaff", c =>
			{
				var me = c.U.member;
				if (me == null || me.role != FandomMemberType.MASTER) throw new Fail(-13005);
				var f = FanOf(me);
				if (f.members.Count(x => x.role == FandomMemberType.STAFF) >= Cfg(GameConfig.MAX_FANDOM_STAFF, 2)) throw new Fail(-13006);
				Other(f, c.L(2)).role = FandomMemberType.STAFF;
				return null;
			});
			On("Fandom", "dismissalStaff", c => { Other(FanOf(Me(c, c.L(2), FandomMemberType.MASTER)), c.L(3)).role = FandomMemberType.MEMBER; return null; });
			// page (20 a page, the first page 0, the client's page size), groupID (0 = all); the most exp first
			On("Fandom", "getList", c => Page(fandoms.Values.Where(f => c.S(3) <= 0 || f.g.groupID == c.S(3)), c.I(2)));
			On("Fandom", "search", c => Page(fandoms.Values.Where(f => (c.S(3) <= 0 || f.g.groupID == c.S(3)) && f.g.name.Contains(c.Str(4) ?? "")), c.I(2)));
			On("Fandom", "getInfomation", c =>
			{
				Fan f;
				if (!fandoms.TryGetValue(c.L(2), out f)) throw new Fail(-13007);
				return new { group = f.g, memberList = f.members.Select(Shown).ToList() };
			});
			On("Fandom", "getMyFandom", c => new
			{
				member = c.U.member != null ? Shown(c.U.member) : null,
				state = new FandomPointState { cheerCount = DayOf(c.U.p.lastCheer) == Today ? c.U.p.cheerCount : (short)0, lastCheer = c.U.p.lastCheer, lastDonate = c.U.p.lastDonate, lastLeavedAt = c.U.p.lastLeavedAt },
			});
			On("Fandom", "modifyMessage", c => { FanOf(Me(c, c.L(2), FandomMemberType.STAFF)).g.message = c.Str(4); return null; });
			On("Fandom", "getJoinQueueList", c =>
			{
				Fan f;
				if (!fandoms.TryGetValue(c.L(2), out f)) throw new Fail(-13007);
				return f.queue;
			});
			On("Fandom", "getMyJoinQueueList", c => c.U.myQueue);
			On("Fandom", "join", c =>
			{
				Fan f;
				if (c.U.member != null) throw new Fail(-13002);
				if (!fandoms.TryGetValue(c.L(2), out f)) throw new Fail(-13007);
				if (c.U.p.lastLeavedAt + Cfg(GameConfig.FANDOM_RE_JOIN_TERM, 86400000) > Now) throw new Fail(-13015);
				if (f.queue.Any(q => q.user.objectID == c.U.p.objectID)) throw new Fail(-13016);
				f.queue.Add(new FandomJoinQueue { objectID = NewId(), createAt = Now, user = UserOf(c.U) });
				c.U.myQueue.RemoveAll(q => q.fandomObjectID == f.g.objectID);
				c.U.myQueue.Add(new MyJoinQueue { createdAt = Now, fandomObjectID = f.g.objectID, status = FandomJoinStatus.WAIT });
				return null;
			});
			// myFandomMemberObjectID, acceptJoinUserObjectID, fandomObjectID
			On("Fandom", "acceptJoin", c =>
			{
				var me = Me(c, c.L(2), FandomMemberType.STAFF);
				var f = FanOf(me);
				if (f.g.objectID != c.L(4)) throw new Fail(-13007);
				var q = f.queue.FirstOrDefault(x => x.user.objectID == c.L(3));
				if (q == null) throw new Fail(-13010);
				var who = accounts[c.L(3)];
				if (who.member != null) throw new Fail(-13018);
				if (f.members.Count >= MaxMember(f)) throw new Fail(-13009);
				AddMember(f, who, FandomMemberType.MEMBER);
				foreach (var mq in who.myQueue.Where(x => x.fandomObjectID == f.g.objectID)) mq.status = FandomJoinStatus.ACCEPT;
				return null;
			});
			// myFandomMemberObjectID, deniedJoinQueueObjectID
			On("Fandom", "deniedJoin", c =>
			{
				var f = FanOf(Me(c, c.L(2), FandomMemberType.STAFF));
				var q = f.queue.FirstOrDefault(x => x.objectID == c.L(3));
				if (q == null) throw new Fail(-13010);
				f.queue.Remove(q);
				if (accounts.TryGetValue(q.user.objectID, out var who))
					foreach (var mq in who.myQueue.Where(x => x.fandomObjectID == f.g.objectID)) mq.status = FandomJoinStatus.ABORT;
				return null;
			});
			On("Fandom", "leave", c => { Me(c, c.L(2)); LeaveFandom(c.U, false); return null; });
			On("Fandom", "ban", c =>
			{
				var me = Me(c, c.L(2), FandomMemberType.STAFF);
				var target = Other(FanOf(me), c.L(3));
				if (target.role >= me.role) throw new Fail(-13005);
				LeaveFandom(accounts[target.owner], true);
				return null;
			});
			// myFandomMemberObjectID, fandomDonateDataID, ...: once a day (-13013); type 0 rhythm points, 1 diamonds
			On("Fandom", "donate", c =>
			{
				var me = Me(c, c.L(2));
				var row = Need("FandomDonateData", c.S(3));
				if (DayOf(c.U.p.lastDonate) == Today) throw new Fail(-13013);
				Spend(c.U, (int)row["type"] == 0 ? ItemCategory.RHYTHM_POINT : ItemCategory.DIAMOND, (int)row["price"]);
				if ((int)row["type"] == 1) Stat(c.U, (int)row["price"], "DONATE_DIAMOND");
				c.U.p.lastDonate = Now;
				Cheered(c.U, me, (int)row["quantity"] + (int)row["bonusQuantity"]);
				return null;
			});
			// myFandomMemberObjectID, fandomCheerDataID, ...: DEFAULT_CHEER_COUNT a day and a super or else special
			// subscriber's extra cheers (-13014); flowers cost rhythm points
			On("Fandom", "cheer", c =>
			{
				var me = Me(c, c.L(2));
				var row = Need("FandomCheerData", c.S(3));
				var p = c.U.p;
				var subs = ActiveSubs(c.U);
				int extra = subs.Any(s => s.type == SubscribeType.SUPER) ? Cfg(GameConfig.FANDOM_SUPER_CHEER_COUNT, 0)
					: subs.Any(s => s.type == SubscribeType.SPECIAL) ? Cfg(GameConfig.FANDOM_SPECIAL_CHEER_COUNT, 0) : 0;
				if (DayOf(p.lastCheer) != Today) p.cheerCount = 0;
				if (p.cheerCount >= Cfg(GameConfig.DEFAULT_CHEER_COUNT, 3) + extra) throw new Fail(-13014);
				var type = (CheerType)(int)row["type"];
				Spend(c.U, type == CheerType.FLOWER ? ItemCategory.RHYTHM_POINT : ItemCategory.DIAMOND, (int)row["price"]);
				Stat(c.U, 1, "USE_" + (type == CheerType.FAN_LETTER ? "FAN_CARD" : type.ToString()));
				p.cheerCount++; p.lastCheer = Now;
				Cheered(c.U, me, (int)row["quantity"] + (int)row["bonusQuantity"]);
				return null;
			});
			// fandomStoreDataID, ...: paid with fandom points (-6016); gives paymentCategory x quantity+bonus
			On("Fandom", "buy", c =>
			{
				var row = Need("FandomStoreData", c.S(2));
				if (c.U.member != null && FandomLevel(FanOf(c.U.member)) < ((int?)row["levelLimit"] ?? 0)) throw new Fail(-13005);
				Spend(c.U, null, (int)row["price"]);
				return new List<RecentProvide> { Give(c, (ItemCategory)(int)row["paymentCategory"], (int)row["quantity"] + (int)row["bonusQuantity"], "fandom") };
			});
		}

		List<FandomGroup> Page(IEnumerable<Fan> list, int page) { return list.Select(f => f.g).OrderByDescending(g => g.exp).Skip(page * 20).Take(20).ToList(); }

		void Cheered(Acc a, FandomMember me, int points)
		{
			a.p.fandomPoint += points; me.accumFandomPoint += points; FanOf(me).g.exp += points;
		}
	}
}
