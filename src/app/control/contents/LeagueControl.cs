/*
 * Builds the client's daily and weekly league standings from server replies and keeps them in
 * static state for the rest of the app to read. GetRank fetches a league, then Open turns each raw
 * entry into a Ranking and sorts the entries with LeagueControl.Compare. Open then places them in
 * a fixed table of MaxCount slots padded with blank entries, records the player's own entry and
 * passes the table to LeagueNpcControl.SetupNpc. Find and GetRanking read that table only while it
 * is open, and Close drops it. GetReward fetches the season reward and maps server error codes
 * onto result values. The weekly side also loads trophy textures that Open looks up, so
 * LoadTextures has to run before the weekly Open.
 */
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.control.contents
{
    public class LeagueControl
    {
        /// <summary>
        /// Orders rankings for List.Sort: the higher Score comes first, then the later UpdatedTime,
        /// then the lower user object ID, so two entries with distinct object IDs never compare
        /// equal. Example: Score 900 against 800 returns -1, putting 900 ahead. On equal scores,
        /// the entry updated more recently comes first. User is read only when score and time both
        /// tie, and the Open methods apply this only to entries built from server data.
        /// </summary>
        public static Int32 Compare(Ranking l, Ranking r)
        {
            return l.Score < r.Score ? 1 :
                l.Score > r.Score ? -1 :
                l.UpdatedTime < r.UpdatedTime ? 1 :
                l.UpdatedTime > r.UpdatedTime ? -1 :
                l.User.objectID < r.User.objectID ? -1 :
                l.User.objectID > r.User.objectID ? 1 : 0;
        }

        /// <summary>
        /// Shared view of one league entry. The parameterless constructor makes a blank place with
        /// no Raw, User or card, and the Open methods use it to pad the table.
        /// </summary>
        public class Ranking : IRanking
        {
            public Ranking() { SubscribeList = new List<UserSubscribe>(); }
            /// <summary>
            /// Copies the user fields out of the raw entry into a new User, and IsMe, Name and
            /// lookups by object ID all read this copy.
            /// </summary>
            public Ranking(ILeagueRanking raw)
            {
                Raw = raw;
                User = new User();
                User.objectID = raw.objectID;
                User.nickname = raw.nickname;
                User.profileImage = raw.profileImage;
                User.level = raw.level;
                if (raw.leaderCard != null)
                {
                    // The leader card becomes a CardItem only when its code resolves in
                    // CardControl. An unknown code leaves CardItem null, which turns
                    // EmblemGroupCode into -1.
                    CardControl.Data cardData = CardControl.Find(raw.leaderCard.c);
                    if (cardData != null) { CardItem = new InventoryControl.CardItem(cardData, raw.leaderCard.g, raw.leaderCard.l); }
                }
                SubscribeList = new List<UserSubscribe>();
                // A null or empty subscribe array leaves the list empty rather than null, so
                // IsSpecial and IsSuper read false instead of failing.
                if (raw.subscribe != null && 0 < raw.subscribe.Length) { foreach (Subscribe subscribe in raw.subscribe) { SubscribeList.Add(new UserSubscribe(subscribe)); } }
            }

            public ILeagueRanking Raw { get; private set; }
            public User User { get; set; }
            /// <summary>
            /// False when nobody is logged in and for blank places, which have no User, so a blank
            /// entry never becomes MyRanking.
            /// </summary>
            public Boolean IsMe { get { return LoginControl.IsLogined && User != null ? User.objectID == UserControl.ObjectID : false; } }
            public String Name { get { return User != null ? User.nickname : String.Empty; } }
            /// <summary>
            /// Zero-based slot index in the table, set by Open from the entry's position rather
            /// than taken from the server.
            /// </summary>
            public Int64 Rank { get; set; }
            public Int32 Score { get; set; }

            /// <summary>
            /// -1 stands for no profile image and is passed as is to ViewControl.ToProfilePath by
            /// ExtractPath.
            /// </summary>
            public Int16 ProfileArtistCode { get { return User != null && User.profileImage != null ? User.profileImage.Value : (Int16)(-1); } }
            public InventoryControl.CardItem CardItem { get; private set; }
            public Int16 EmblemGroupCode { get { return CardItem != null ? CardItem.Card.GroupCode : (Int16)(-1); } }

            public List<UserSubscribe> SubscribeList { get; private set; }
            /// <summary>
            /// Evaluated against TimeControl.CurrentTime on every read, so the answer can change
            /// while the same entry stays on screen; IsSuper works the same way.
            /// </summary>
            public Boolean IsSpecial
            {
                get
                {
                    DateTime today = TimeControl.CurrentTime;
                    UserSubscribe specialSubscribe = UserSubscribe.FindSubscribe(SubscribeList, SubscribeType.SPECIAL, today);
                    return specialSubscribe != null;
                }
            }

            public Boolean IsSuper
            {
                get
                {
                    DateTime today = TimeControl.CurrentTime;
                    UserSubscribe superSubscribe = UserSubscribe.FindSubscribe(SubscribeList, SubscribeType.SUPER, today);
                    return superSubscribe != null;
                }
            }
            /// <summary>
            /// The server sends updateAt in milliseconds. Blank places report
            /// SystemExtension.DateNone.
            /// </summary>
            public DateTime UpdatedTime { get { return Raw != null ? Raw.updateAt.MsToDateTime() : SystemExtension.DateNone; } }

            /// <summary>
            /// Adds the download paths for the profile image, emblem and leader card. Blank entries
            /// still pass their -1 codes to the path builders, and AddPathSafe decides whether
            /// anything is added.
            /// </summary>
            public void ExtractPath(List<WWWFile.DownloadPath> paths)
            {
                AssetControl.AddPathSafe(paths, ViewControl.ToProfilePath(ProfileArtistCode));
                AssetControl.AddPathSafe(paths, ViewControl.ToEmblemPath(EmblemGroupCode));
                if (CardItem != null) { CardItem.ExtractPath(paths); }
            }
        }
    }

    public class LeagueDailyControl
    {
        private const String CLASSNAME = "LeagueDailyControl";

        /// <summary>
        /// Size of the standings table; it must be set before Open, which allocates exactly this
        /// many slots.
        /// </summary>
        public static Int32 MaxCount { get; set; }

        public static Boolean IsOpened { get; private set; }
        public static LeagueDailyClass LeagueClass { get; private set; }
        public static DateTime EndTime { get; private set; }
        /// <summary>
        /// After Open this holds MaxCount entries, blanks included; after Close it is null.
        /// </summary>
        public static FastArray<Ranking> RankingList { get; private set; }
        public static Ranking MyRanking { get; private set; }

        public static String TitleText { get { return LocaleControl.GetString(LocaleCodes.LOBBY_LEAGUE_DAILY_TITLE_TEXT); } }
        /// <summary>
        /// Set by GetRank: true once the current time has reached EndTime.
        /// </summary>
        public static Boolean IsReward { get; private set; }

        /// <summary>
        /// Keeps only the daily reward definitions for the current LeagueClass. Before any Open,
        /// this compares against the default class value.
        /// </summary>
        public static List<LeagueDailyRewardControl.Data> GetRewardDatas()
        {
            List<LeagueDailyRewardControl.Data> datas = new List<LeagueDailyRewardControl.Data>();
            foreach (LeagueDailyRewardControl.Data data in LeagueDailyRewardControl.Map.Values)
            {
                if (data.LeagueClass == LeagueClass) { datas.Add(data); }
            }
            return datas;
        }


        public static Ranking Find(Int32 rank)
        {
            if (IsOpened)
            {
                // rank is a zero-based slot index. A closed table or an index outside 0..Count-1
                // gives null. Open fills every slot, so an in-range index always returns an entry,
                // possibly a blank one.
                if (rank < 0 || RankingList.Count <= rank) { return null; }
                Ranking ranking = RankingList[rank];
                if (ranking != null) { return ranking; }
            }
            return null;
        }

        public static Ranking GetRanking(Int64 objectID)
        {
            if (IsOpened)
            {
                // An object ID of -1 is turned away before the scan.
                if (objectID == -1) { return null; }
                for (Int32 i = 0, max = RankingList.Count; i < max; ++i)
                {
                    Ranking ranking = RankingList[i];
                    // Blank places have a null User and are skipped; only entries built from
                    // server data carry one.
                    if (ranking != null && ranking.User != null && ranking.User.objectID == objectID) { return ranking; }
                }
            }
            return null;
        }

        public static void Open(LeagueDaily league)
        {
            // Close clears the previous table first, and MyRanking is reset so it is only set
            // when the player appears in the new standings.
            Close();
            MyRanking = null;
            IsOpened = true;
            LeagueClass = league.leagueClass;
            EndTime = league.endAt.MsToDateTime();
            List<Ranking> rankingList = new List<Ranking>();
            // Each LeagueDaily.Ranking constructor sums five song scores into Score, so the sort
            // compares totals. Compare takes the base type, and its method group still converts to
            // the comparison delegate this derived list needs.
            foreach (LeagueDaily.Ranking r in league.ranking) { rankingList.Add(new Ranking(r)); }
            rankingList.Sort(LeagueControl.Compare);
            Int32 maxCount = MaxCount;
            // The table is fixed at MaxCount slots and sorted entry i is written to slot i, so the
            // server list is expected to hold no more than MaxCount entries.
            RankingList = new FastArray<Ranking>(maxCount, maxCount);

            for (Int32 i = 0; i < rankingList.Count; ++i)
            {
                // If the player is not in the list, MyRanking stays null from the reset above.
                if (rankingList[i].IsMe) { MyRanking = rankingList[i]; }
                RankingList[i] = rankingList[i];
                RankingList[i].Rank = i;
            }

            // Pads every empty slot with a blank Ranking that carries its index, so no slot is
            // null afterwards. Example: 3 entries and MaxCount 5 give players at Rank 0 to 2 and
            // blanks at Rank 3 and 4.
            for (Int32 i = 0; i < maxCount; ++i)
            {
                Ranking ranking = RankingList[i];
                if (ranking == null)
                {
                    ranking = new Ranking();
                    ranking.Rank = i;
                    RankingList[i] = ranking;
                }
            }

            // The daily table goes to the NPC setup with false and a promote value of -1; the
            // weekly calls pass true and Promote.
            LeagueNpcControl.SetupNpc(RankingList.ToArray(), maxCount, false, -1);
        }

        /// <summary>
        /// Only the table is dropped, and Find and GetRanking start returning null. LeagueClass,
        /// EndTime, MyRanking and IsReward keep their last values.
        /// </summary>
        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                RankingList = null;
            }
        }

        public enum LEAGUE_GET_RANK_RESULT
        {
            Ok = 0,
            Except,
        }
        /// <summary>
        /// Requests the daily standings; callback may be null. On success the table is reopened
        /// before the callback runs, so the callback reads the new state.
        /// </summary>
        public static void GetRank(Action<LEAGUE_GET_RANK_RESULT> callback)
        {
            League.getDailyRank((handle, rank) =>
            {
                if (handle.isSucceed)
                {

                    Open(rank);
                    DateTime now = TimeControl.CurrentTime;
                    // Example: with EndTime 12:00, a current time of 11:59 gives false, and 12:00
                    // or later gives true.
                    IsReward = now < EndTime ? false : true;

                    if (callback != null) { callback(LEAGUE_GET_RANK_RESULT.Ok); }
                }
                else
                {
                    if (callback != null) { callback(LEAGUE_GET_RANK_RESULT.Except); }
                    return;
                }
            });
        }

        public class Reward
        {
            public Reward(LeagueDailyReward raw)
            {
                Raw = raw;

                ProvideList = new List<ProvideControl.Provide>();
                foreach (RecentProvide provide in raw.reward) { ProvideList.Add(new ProvideControl.Provide(provide)); }
            }

            public LeagueDailyReward Raw { get; private set; }
            public List<ProvideControl.Provide> ProvideList { get; private set; }

            public Int32 Rank { get { return Raw.rank; } }
        }

        public enum LEAGUE_GET_REWARD_RESULT
        {
            Ok = 0,
            Except,
            NotRewardTiming,
            RewardPeriodOver,
            HaveReward,
        }
        /// <summary>
        /// On failure the callback always gets a null reward. Codes -11001, -11002 and -11003 map
        /// to the three named results, and any other code maps to Except.
        /// </summary>
        public static void GetReward(Action<LEAGUE_GET_REWARD_RESULT, Reward> callback)
        {
            League.getDailyReward((handle, reward) =>
            {
                if (handle.isSucceed)
                {
                    // Set before the callback runs, so the callback already sees the flag.
                    LeagueNpcControl.IsDailyBuilding = true;
                    Reward leagueReward = new Reward(reward);
                    if (callback != null) { callback(LEAGUE_GET_REWARD_RESULT.Ok, leagueReward); }
                }
                else
                {
                    switch (handle.code)
                    {
                        case -11001: if (callback != null) { callback(LEAGUE_GET_REWARD_RESULT.NotRewardTiming, null); } break;
                        case -11002: if (callback != null) { callback(LEAGUE_GET_REWARD_RESULT.RewardPeriodOver, null); } break;
                        case -11003: if (callback != null) { callback(LEAGUE_GET_REWARD_RESULT.HaveReward, null); } break;
                        default: if (callback != null) { callback(LEAGUE_GET_REWARD_RESULT.Except, null); } break;
                    }
                }
            });
        }
        public class Ranking : LeagueControl.Ranking
        {
            public Ranking() { }
            /// <summary>
            /// Builds one record per song from the five numbered raw fields, then orders them.
            /// </summary>
            public Ranking(LeagueDaily.Ranking raw)
                : base(raw)
            {
                List = new List<LeagueRecord>();
                List.Add(new LeagueRecord(raw.music1ID, raw.score1));
                List.Add(new LeagueRecord(raw.music2ID, raw.score2));
                List.Add(new LeagueRecord(raw.music3ID, raw.score3));
                List.Add(new LeagueRecord(raw.music4ID, raw.score4));
                List.Add(new LeagueRecord(raw.music5ID, raw.score5));

                // Songs are ordered by score from high to low. On equal scores, an entry with
                // MusicID -1 goes after a real ID; otherwise the lower ID goes first. Example: (id
                // 7, 500), (id 3, 500), (id 9, 300), (id -1, 0), (id 2, 0) sort as 3, 7, 9, 2, -1.
                List.Sort(delegate (LeagueRecord l, LeagueRecord r)
                {
                    Int32 ret = l.Score < r.Score ? 1 : l.Score > r.Score ? -1 : 0;
                    if (ret == 0) { return l.MusicID == -1 ? 1 : r.MusicID == -1 ? -1 : l.MusicID.CompareTo(r.MusicID); }
                    return ret;
                });

                // Score is the sum of all five song scores, whatever their order; the example
                // above totals 1300.
                Score = 0;
                foreach (LeagueRecord record in List) { Score += record.Score; }
            }

            public List<LeagueRecord> List { get; private set; }
            /// <summary>
            /// The highest-scoring song after the sort. It is null for blank entries, whose List is
            /// never created.
            /// </summary>
            public LeagueRecord TopRecord { get { return List != null && 0 < List.Count ? List[0] : null; } }
        }
    }

    public class LeagueWeeklyControl
    {
        private const String CLASSNAME = "LeagueWeeklyControl";

        /// <summary>
        /// Sizes both the weekly standings table and the table inside each weekly Reward.
        /// </summary>
        public static Int32 MaxCount { get; set; }

        public static Dictionary<Int16, Texture2D> LargeTrophyTextures { get; private set; }
        public static Dictionary<Int16, Texture2D> SmallTrophyTextures { get; private set; }

        /// <summary>
        /// Loads a large and a small trophy for every class code from CLASS_A up to 11, using the
        /// lowercased enum name as the file name. FindTrophy reads these dictionaries directly, so
        /// this must run before FindTrophy or the weekly Open.
        /// </summary>
        public static void LoadTextures()
        {
            LargeTrophyTextures = new Dictionary<Int16, Texture2D>();
            SmallTrophyTextures = new Dictionary<Int16, Texture2D>();
            for (LeagueWeeklyClass leagueClass = LeagueWeeklyClass.CLASS_A; (Int32)leagueClass <= 11; ++leagueClass)
            {
                String file = leagueClass.ToString().ToLower();
                LargeTrophyTextures.Add((Int16)leagueClass, Resources.Load<Texture2D>(string.Format("Texture/Trophy/Large/{0}", file)));
                SmallTrophyTextures.Add((Int16)leagueClass, Resources.Load<Texture2D>(string.Format("Texture/Trophy/Small/{0}", file)));
            }
        }

        /// <summary>
        /// Gives null for a class code that has no loaded texture.
        /// </summary>
        public static Texture2D FindTrophy(Boolean isLarge, Int16 code)
        {
            Texture2D tex;
            if (isLarge) { if (LargeTrophyTextures.TryGetValue(code, out tex)) return tex; }
            else { if (SmallTrophyTextures.TryGetValue(code, out tex)) return tex; }
            return null;
        }

        /// <summary>
        /// Only the large dictionary is checked because LoadTextures creates both together. After
        /// this runs, LoadTextures must run again before FindTrophy.
        /// </summary>
        public static void UnloadTextures()
        {
            if (LargeTrophyTextures != null)
            {
                UnloadTexture.UnloadAssetCollection<Texture2D>(LargeTrophyTextures.Values);
                LargeTrophyTextures.Clear();
                LargeTrophyTextures = null;

                UnloadTexture.UnloadAssetCollection<Texture2D>(SmallTrophyTextures.Values);
                SmallTrophyTextures.Clear();
                SmallTrophyTextures = null;
            }
        }


        public static Boolean IsOpened { get; private set; }
        public static LeagueWeeklyClass LeagueClass { get; private set; }
        public static DateTime EndTime { get; private set; }
        public static FastArray<Ranking> RankingList { get; private set; }
        public static Ranking MyRanking { get; private set; }

        /// <summary>
        /// Filled from the class info data in Open. Promote also decides whether entries are placed
        /// from the top or the bottom of the table.
        /// </summary>
        public static Int16 Degrade { get; private set; }
        public static Int16 Promote { get; private set; }
        public static Texture2D LargeTrophy { get; private set; }
        public static Texture2D SmallTrophy { get; private set; }
        public static String ClassName { get; private set; }
        public static Color32 ClassColor { get; private set; }

        public static String TitleText { get { return LocaleControl.GetString(LocaleCodes.LOBBY_LEAGUE_WEEKLY_TITLE_TEXT); } }
        public static Boolean IsReward { get; private set; }

        public static List<LeagueWeeklyRewardControl.Data> GetRewardDatas()
        {
            List<LeagueWeeklyRewardControl.Data> datas = new List<LeagueWeeklyRewardControl.Data>();
            foreach (LeagueWeeklyRewardControl.Data data in LeagueWeeklyRewardControl.Map.Values)
            {
                if (data.LeagueClass == LeagueClass) { datas.Add(data); }
            }
            return datas;
        }


        public static Ranking Find(Int32 rank)
        {
            if (IsOpened)
            {
                if (rank < 0 || RankingList.Count <= rank) { return null; }
                Ranking ranking = RankingList[rank];
                if (ranking != null) { return ranking; }
            }
            return null;
        }

        public static Ranking GetRanking(Int64 objectID)
        {
            if (IsOpened)
            {
                if (objectID == -1) { return null; }
                for (Int32 i = 0, max = RankingList.Count; i < max; ++i)
                {
                    Ranking ranking = RankingList[i];
                    if (ranking != null && ranking.User != null && ranking.User.objectID == objectID) { return ranking; }
                }
            }
            return null;
        }

        /// <summary>
        /// Works like the daily Open, but it also reads class info and trophies, and it places
        /// entries according to Promote.
        /// </summary>
        public static void Open(LeagueWeekly league)
        {
            Close();
            MyRanking = null;
            IsOpened = true;
            LeagueClass = league.leagueClass;
            EndTime = league.endAt.MsToDateTime();

            // Open reads the fields of this lookup directly, so every class the server sends needs
            // an entry in this storage.
            LeagueWeeklyInfoData data = Storage<Int16, LeagueWeeklyInfoData>.Find((Int16)league.leagueClass);
            Degrade = data.degrade;
            Promote = data.promote;
            ClassName = LocaleControl.GetString(data.className);
            ClassColor = data.classColor.ToColor32();

            LargeTrophy = FindTrophy(true, (Int16)league.leagueClass);
            SmallTrophy = FindTrophy(false, (Int16)league.leagueClass);

            List<Ranking> rankingList = new List<Ranking>();
            foreach (LeagueWeekly.Ranking r in league.ranking) { rankingList.Add(new Ranking(r)); }
            rankingList.Sort(LeagueControl.Compare);
            Int32 maxCount = MaxCount;
            RankingList = new FastArray<Ranking>(maxCount, maxCount);

            for (Int32 i = 0; i < rankingList.Count; ++i)
            {
                // With Promote above 0, entries fill from slot 0. Otherwise they are packed
                // against the end of the table. Example: MaxCount 10 and 4 entries put them in
                // slots 6 to 9, so the leader gets Rank 6 and slots 0 to 5 become blanks.
                Int32 index = Promote > 0 ? i : maxCount - (rankingList.Count - i);
                if (rankingList[i].IsMe) { MyRanking = rankingList[i]; }
                RankingList[index] = rankingList[i];
                RankingList[index].Rank = index;
            }

            for (Int32 i = 0; i < maxCount; ++i)
            {
                Ranking ranking = RankingList[i];
                if (ranking == null)
                {
                    ranking = new Ranking();
                    ranking.Rank = i;
                    RankingList[i] = ranking;
                }
            }

            LeagueNpcControl.SetupNpc(RankingList.ToArray(), maxCount, true, Promote);
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                RankingList = null;
            }
        }

        public enum LEAGUE_GET_RANK_RESULT
        {
            Ok = 0,
            Except,
        }
        /// <summary>
        /// Same as the daily GetRank, but it also notifies the League and Emblem observers before
        /// the callback, so views can refresh from the reopened table.
        /// </summary>
        public static void GetRank(Action<LEAGUE_GET_RANK_RESULT> callback)
        {
            League.getWeeklyRank((handle, rank) =>
            {
                if (handle.isSucceed)
                {

                    Open(rank);
                    DateTime now = TimeControl.CurrentTime;
                    IsReward = now < EndTime ? false : true;

                    ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.League, null);
                    ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.Emblem, null);
                    if (callback != null) { callback(LEAGUE_GET_RANK_RESULT.Ok); }
                }
                else
                {
                    if (callback != null) { callback(LEAGUE_GET_RANK_RESULT.Except); }
                    return;
                }
            });
        }

        public enum LEAGUE_GET_REWARD_RESULT
        {
            Ok = 0,
            Except,
            NotRewardTiming,
            RewardPeriodOver,
            HaveReward,
        }
        public static void GetReward(Action<LEAGUE_GET_REWARD_RESULT, Reward> callback)
        {
            League.getWeeklyReward((handle, reward) =>
            {
                if (handle.isSucceed)
                {
                    // The weekly version of the daily flag, set before the callback runs.
                    LeagueNpcControl.IsWeeklyBuilding = true;
                    Reward leagueReward = new Reward(reward);
                    if (callback != null) { callback(LEAGUE_GET_REWARD_RESULT.Ok, leagueReward); }
                }
                else
                {
                    switch (handle.code)
                    {
                        case -11001: if (callback != null) { callback(LEAGUE_GET_REWARD_RESULT.NotRewardTiming, null); } break;
                        case -11002: if (callback != null) { callback(LEAGUE_GET_REWARD_RESULT.RewardPeriodOver, null); } break;
                        case -11003: if (callback != null) { callback(LEAGUE_GET_REWARD_RESULT.HaveReward, null); } break;
                        default: if (callback != null) { callback(LEAGUE_GET_REWARD_RESULT.Except, null); } break;
                    }
                }
            });
        }
        public class Ranking : LeagueControl.Ranking
        {
            public Ranking() { }
            public Ranking(LeagueWeekly.Ranking raw)
                : base(raw)
            {
                List = new List<LeagueRecord>();
                List.Add(new LeagueRecord(raw.music1ID, raw.score1));
                List.Add(new LeagueRecord(raw.music2ID, raw.score2));
                List.Add(new LeagueRecord(raw.music3ID, raw.score3));
                List.Add(new LeagueRecord(raw.music4ID, raw.score4));
                List.Add(new LeagueRecord(raw.music5ID, raw.score5));

                List.Sort(delegate (LeagueRecord l, LeagueRecord r)
                {
                    Int32 ret = l.Score < r.Score ? 1 : l.Score > r.Score ? -1 : 0;
                    if (ret == 0) { return l.MusicID == -1 ? 1 : r.MusicID == -1 ? -1 : l.MusicID.CompareTo(r.MusicID); }
                    return ret;
                });

                Score = 0;
                foreach (LeagueRecord record in List) { Score += record.Score; }
            }

            public List<LeagueRecord> List { get; private set; }
            public LeagueRecord TopRecord { get { return List != null && 0 < List.Count ? List[0] : null; } }
        }

        /// <summary>
        /// Takes the server's total score directly and keeps no per-song list, so unlike the other
        /// rankings it has no TopRecord.
        /// </summary>
        public class RewardRanking : LeagueControl.Ranking
        {
            public RewardRanking() { }
            public RewardRanking(LeagueWeeklyReward.Ranking raw)
                : base(raw)
            {
                Score = raw.totalScore;
            }
        }

        public class Reward
        {
            /// <summary>
            /// Builds this reward's own table with the same placement rule as the weekly Open. It
            /// reads the static MaxCount and the Promote left by the last weekly Open. Before any
            /// Open, Promote is 0, so entries are packed at the bottom.
            /// </summary>
            public Reward(LeagueWeeklyReward raw)
            {
                Raw = raw;

                ProvideList = new List<ProvideControl.Provide>();
                foreach (RecentProvide provide in raw.reward) { ProvideList.Add(new ProvideControl.Provide(provide)); }

                List<RewardRanking> rankingList = new List<RewardRanking>();
                foreach (LeagueWeeklyReward.Ranking rank in raw.ranking) { rankingList.Add(new RewardRanking(rank)); }
                rankingList.Sort(LeagueControl.Compare);
                Int32 maxCount = MaxCount;
                RankingList = new FastArray<RewardRanking>(maxCount, maxCount);

                for (Int32 i = 0; i < rankingList.Count; ++i)
                {
                    Int32 index = Promote > 0 ? i : maxCount - (rankingList.Count - i);
                    // MyRanking and RankingList here are this Reward's own properties, so building
                    // a reward leaves the open standings untouched.
                    if (rankingList[i].IsMe) { MyRanking = rankingList[i]; }
                    RankingList[index] = rankingList[i];
                    RankingList[index].Rank = index;
                }

                for (Int32 i = 0; i < maxCount; ++i)
                {
                    RewardRanking ranking = RankingList[i];
                    if (ranking == null)
                    {
                        ranking = new RewardRanking();
                        ranking.Rank = i;
                        RankingList[i] = ranking;
                    }
                }

                LeagueNpcControl.SetupNpc(RankingList.ToArray(), maxCount, true, Promote);
            }

            public LeagueWeeklyReward Raw { get; private set; }
            /// <summary>
            /// Both setters write through to the raw reward object instead of keeping a separate
            /// copy.
            /// </summary>
            public LeagueWeeklyClass LeagueClass { get { return Raw.leagueClass; } set { Raw.leagueClass = value; } }
            public LeagueWeeklyClass UpdateClass { get { return Raw.updateClass; } set { Raw.updateClass = value; } }
            public List<ProvideControl.Provide> ProvideList { get; private set; }
            public FastArray<RewardRanking> RankingList { get; private set; }
            public RewardRanking MyRanking { get; private set; }
        }
    }
}
