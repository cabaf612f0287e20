// Stand-in for the game server: the accounts kept in memory and the Account, CBT and Platform calls.
using System;
using System.Collections.Generic;
using System.Linq;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.client.model.protocol;
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json.Linq;

namespace StandIns
{
	public sealed partial class GameServer
	{
		/// <summary>One player's account and everything the server keeps for it.</summary>
		sealed class Acc
		{
			public Player p; public string token; public Auth auth;
			public readonly List<Card> cards = new List<Card>();
			public readonly Dictionary<short, Record> records = new Dictionary<short, Record>();
			public readonly List<Message> msgs = new List<Message>();
			public readonly List<Subscribe> subs = new List<Subscribe>();
			public readonly List<SubscribeAffected> affected = new List<SubscribeAffected>();
			public readonly Dictionary<string, int> stats = new Dictionary<string, int>();
			public readonly HashSet<string> taken = new HashSet<string>();
			public readonly Dictionary<int, AttendanceInfo> attendance = new Dictionary<int, AttendanceInfo>();
			public string lastAttendDay, lastAffectDay;
			public FandomMember member;
			public League weekly, daily; public int leagueClass;
			public readonly List<MyJoinQueue> myQueue = new List<MyJoinQueue>();
		}
		/// <summary>A way to sign in: provider + user id + password (the provider's access token).</summary>
		sealed class Auth { public long id; public AuthProvider provider; public string userID, password; public Acc acc; }

		readonly Dictionary<long, Acc> accounts = new Dictionary<long, Acc>();
		readonly List<Auth> auths = new List<Auth>();
		long nextId = 1000;
		long NewId() { return ++nextId; }
		static readonly Random rnd = new Random();
		/// <summary>How far the server's clock is set off the machine's: a test sets it back to let a player start in a past week.</summary>
		public static TimeSpan ClockOffset { get; set; }
		static DateTime UtcNow { get { return DateTime.UtcNow + ClockOffset; } }
		static long Now { get { return new DateTimeOffset(UtcNow).ToUnixTimeMilliseconds(); } }
		static string Today { get { return UtcNow.ToString("yyyyMMdd"); } }
		static string DayOf(long? ms) { return ms.HasValue ? DateTimeOffset.FromUnixTimeMilliseconds(ms.Value).UtcDateTime.ToString("yyyyMMdd") : null; }

		/// <summary>Guest and SSNet sign-ins keep a password; a channel SDK's own sign-in vouches for its session token.</summary>
		static bool PassOk(Auth a, string password) { return (a.provider != AuthProvider.TEMP && a.provider != AuthProvider.SSNET) || a.password == password; }

		Auth FindAuth(AuthProvider provider, string userID) { return auths.FirstOrDefault(a => a.provider == provider && a.userID == userID); }

		Auth NewAuth(AuthProvider provider, string userID, string password)
		{
			var a = new Auth { id = NewId(), provider = provider, userID = userID, password = password };
			auths.Add(a);
			return a;
		}

		void CheckNickname(string nickname, Acc self)
		{
			if (nickname == null || nickname.Length < Cfg(GameConfig.NICKNAME_MINIMUM_LENGTH, 2) || nickname.Length > Cfg(GameConfig.NICKNAME_MAXIMUM_LENGTH, 12)
				|| Table("BadNicknameData").Any(r => nickname.Contains((string)r["keyword"] ?? "\0"))) throw new Fail(-5001);
			if (accounts.Values.Any(a => a != self && a.p.nickname == nickname)) throw new Fail(-5000);
		}

		Acc NewAccount(Auth auth, string nickname, short language, int channel)
		{
			CheckNickname(nickname, null);
			var acc = new Acc { auth = auth };
			acc.p = new Player
			{
				objectID = NewId(), nickname = nickname, level = 1, language = language, channel = channel, tutorialStep = TutorialStep.None,
				diamond = Cfg(GameConfig.INIT_DIAMOND, 0), rhythmPoint = Cfg(GameConfig.INIT_RHYTHM_POINT, 0), headphone = Cfg(GameConfig.INIT_HEADPHONE, 0),
				maxCardInvenCount = Cfg(GameConfig.INIT_MAX_CARD_INVENTORY, 50), lastHeadphoneCharge = Now, subscribe = new Subscribe[0],
			};
			auth.acc = acc;
			accounts[acc.p.objectID] = acc;
			return acc;
		}

		/// <summary>The public face of a player, as rankings, fandoms and findUser show it.</summary>
		static User UserOf(Acc a)
		{
			var p = a.p;
			return new User { objectID = p.objectID, nickname = p.nickname, profileImage = p.profileImage, level = p.level, leaderCard = p.leaderCard, countryFlag = p.countryFlag, subscribe = ActiveSubs(a) };
		}
		static Subscribe[] ActiveSubs(Acc a) { return a.subs.Where(s => s.expiredAt > Now).ToArray(); }

		void RegisterAccount()
		{
			On("Platform", "getTimestamp", c => Now, -1);
			On("Platform", "checkAssetBundle", c => AssetContext(), -1);

			On("Account", "createAuthentication", c =>
			{
				var id = Guid.NewGuid().ToString("N");
				var a = NewAuth(AuthProvider.TEMP, id, id);
				return new Authentication { userObjectID = a.id, provider = a.provider, userID = a.userID };
			}, -1);
			// authProvider, authProviderUserID, authProviderAccessToken, nickname, languageCode, channel
			On("Account", "createAccount", c =>
			{
				var provider = (AuthProvider)c.I(0);
				var auth = FindAuth(provider, c.Str(1));
				if (auth == null)
				{
					if (provider == AuthProvider.TEMP) throw new Fail(-3001);
					auth = NewAuth(provider, c.Str(1), c.Str(2));
				}
				if (!PassOk(auth, c.Str(2))) throw new Fail(-3002);
				if (auth.acc != null) throw new Fail(-5007);
				NewAccount(auth, c.Str(3), c.S(4), c.I(5));
				return null;
			}, -1);
			// authProvider, authProviderUserID, authProviderAccessToken, channel, immediately
			On("Account", "login", c =>
			{
				var auth = FindAuth((AuthProvider)c.I(0), c.Str(1));
				if (auth == null) throw new Fail(-3001);
				if (!PassOk(auth, c.Str(2))) throw new Fail(-3002);
				if (auth.acc == null) throw new Fail(-5002);
				var acc = auth.acc;
				acc.token = Guid.NewGuid().ToString("N");
				acc.p.lastLogin = Now; acc.p.channel = c.I(3); acc.p.subscribe = ActiveSubs(acc);
				if (DayOf(acc.p.lastCheer) != Today) acc.p.cheerCount = 0;
				c.Invokes.Add(new Invoke { method = "refreshAccessToken", paramz = new object[] { acc.token } });
				return new { nickname = acc.p.nickname, user = acc.p, authObjectID = auth.id };
			}, -1);
			On("Account", "delete", c =>
			{
				LeaveFandom(c.U, true);
				accounts.Remove(c.U.p.objectID);
				auths.RemoveAll(a => a.acc == c.U);
				return null;
			});
			On("Account", "findUser", c =>
			{
				var a = accounts.Values.FirstOrDefault(x => x.p.nickname == c.Str(2));
				if (a == null) throw new Fail(-3001);
				return new { user = UserOf(a), nickname = a.p.nickname };
			});
			// authObjectId, currentAuthProviderAccessToken, authProvider, newAuthProviderUserID, newAuthProviderAccessToken, newChannelValue
			On("Account", "changeAuthentication", c =>
			{
				var auth = c.U.auth;
				if (auth.id != c.L(2) || !PassOk(auth, c.Str(3))) throw new Fail(-3002);
				var provider = (AuthProvider)c.I(4);
				if (string.IsNullOrEmpty(c.Str(5)) || string.IsNullOrEmpty(c.Str(6))) throw new Fail(-3008);
				var other = FindAuth(provider, c.Str(5));
				if (other != null && other != auth) throw new Fail(-3006);
				auth.provider = provider; auth.userID = c.Str(5); auth.password = c.Str(6);
				return null;
			});
			On("Account", "changeCountryFlag", c => { c.U.p.countryFlag = (CountryFlag)c.I(2); return null; });
			On("Account", "changeLanguage", c => { c.U.p.language = c.S(2); return null; });
			On("Account", "changeProfileImage", c => { c.U.p.profileImage = c.S(2); return null; });
			On("Account", "isValidNickname", c => { CheckNickname(c.Str(2), c.U); return null; });
			// nickname, clientVersion, channelID, channel: a nickname changer is used first, diamonds otherwise
			On("Account", "changeNickname", c =>
			{
				CheckNickname(c.Str(2), c.U);
				if (c.U.p.nicknameChanger > 0) c.U.p.nicknameChanger--;
				else Spend(c.U, ItemCategory.DIAMOND, Cfg(GameConfig.NICKNAME_CHANGE_DIAMOND_COST, 0));
				c.U.p.nickname = c.Str(2);
				return null;
			});

			// Subscriptions: the daily effect of an active subscription is given once a day.
			// -10000 not subscribed, -10001 expired, -10002 already given today (not an issue day).
			On("Account", "affectDailySubscribeEffect", c =>
			{
				var type = (SubscribeType)c.S(2);
				var mine = c.U.subs.Where(s => s.type == type).ToList();
				if (mine.Count == 0) throw new Fail(-10000);
				var sub = mine.FirstOrDefault(s => s.expiredAt > Now);
				if (sub == null) throw new Fail(-10001);
				if (c.U.affected.Any(x => x.subscribeID == sub.objectID) && c.U.lastAffectDay == Today) throw new Fail(-10002);
				if (c.U.lastAffectDay != Today) { c.U.affected.Clear(); c.U.lastAffectDay = Today; }
				var row = Table("SubscribeStoreData").OfType<JObject>().FirstOrDefault(r => (int)r["subscribeType"] == (int)type);
				var list = new List<RecentProvide>();
				if (row != null && row["dailyItem"] != null)
				{
					var item = (ItemCategory)(int)row["dailyItem"]; int q = (int)row["dailyQuantity"];
					list.Add(Give(c, item, q, "subscribe"));
					c.U.affected.Add(new SubscribeAffected { effect = 0, category = (short)item, type = (short)type, subscribeID = sub.objectID, quantity = q });
				}
				return list;
			});
			On("Account", "getAffectedSubscribeEffect", c => c.U.lastAffectDay == Today ? c.U.affected.ToArray() : new SubscribeAffected[0]);
			On("Account", "getSubscribeStatus", c => c.U.p.subscribe = ActiveSubs(c.U));

			// Closed beta: codes from server.json "cbtCodes"; create makes a guest sign-in and its account.
			On("CBT", "checkCode", c => CbtCode(c.Str(0)), -1);
			On("CBT", "create", c =>
			{
				if (!CbtCode(c.Str(0))) throw new Fail(-1001);
				var id = Guid.NewGuid().ToString("N");
				var a = NewAuth(AuthProvider.TEMP, id, id);
				try { NewAccount(a, c.Str(1), c.S(2), 0); } catch (Fail) { auths.Remove(a); throw; }
				return new Authentication { userObjectID = a.acc.p.objectID, provider = a.provider, userID = a.userID };
			}, -1);
		}

		bool CbtCode(string code) { return Settings["cbtCodes"] is JArray codes && codes.Any(x => (string)x == code); }
	}
}
