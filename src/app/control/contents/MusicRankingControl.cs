/*
 * Keeps per-music ranking data in a static in-memory map that exists only between Open and Close,
 * backed by JSON files in a per-user folder and by a server request. LoadRankData checks the map,
 * then the disk cache through a coroutine, and falls back to GameControl.GetMusicRanking when
 * nothing usable is found or NextUpdateTime has passed. Unless the work is canceled, each path
 * ends in LoadFinalStep, which refreshes the local user's row before running the callback. Data
 * wraps one raw server ranking and keeps a sorted list of Ranking rows plus the local user's row.
 * Ranking derives display values from one raw item. Open must be called before loading, because
 * Get and the cache code read Map directly.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.app.control.based;

namespace com.quaretra.superstar.app.control.contents {

    public static class MusicRankingControl {

        private const string CLASSNAME = nameof(MusicRankingControl);

        //================================================================
        #region OPEN/CLOSE
        //================================================================
        public static bool IsOpened { get; private set; }
        /// <summary>
        /// Closing first means a second Open discards the previous map and every Data it held, so
        /// each Open starts with an empty memory cache.
        /// </summary>
        public static void Open() {
            Close();

            IsOpened = true;

            Map = new Dictionary<short, Data>();
        }
        /// <summary>
        /// Map becomes null here, so Get, DeleteCache and the load paths all need the control to be
        /// open again before they are called.
        /// </summary>
        public static void Close() {
            if(IsOpened) {
                IsOpened = false;

                Map = null;
            }
        }
        #endregion

        //================================================================
        #region DATA
        //================================================================
        public static Dictionary<short, Data> Map { get; private set; }
        /// <summary>
        /// Returns null when the code has no entry, which LoadRankData treats as a memory-cache
        /// miss.
        /// </summary>
        public static Data Get(short musicCode) { Data ret; if(Map.TryGetValue(musicCode, out ret)) { return ret; } return null; }
        #endregion

        //================================================================
        #region LOAD
        //================================================================
        /// <summary>
        /// 요청 플로우
        /// </summary>
        public static void LoadRankData(short musicCode, bool needRequest, Action<Data> callback) {
            // The signal reports canceled once IsOpened is false. Server and coroutine callbacks
            // started by this load check it and stop, so after Close the caller's callback is not
            // run.
            var signal = new CancellableSignal(delegate () { return IsOpened == false; });

            //------------------------------------------------
            Data rankData = Get(musicCode);
            // 메모리 캐시 검사.
            if(rankData != null) {
                // 요청 필요시
                if(needRequest) {
                    // 캐시 유효 검사.
                    if(rankData.NextUpdateTime > TimeControl.CurrentTime) {
                        // 캐시 완료 반환
                        LoadFinalStep(rankData, callback);
                    }
                    // 메모리 캐시 폐기 및 세션 요청
                    else {
                        // The callback runs with server data on an Ok result, or with empty data
                        // on any other result.
                        Request(signal, musicCode, callback);
                    }
                }
                // 요청 불필요시
                else {
                    // 캐시 완료 반환
                    LoadFinalStep(rankData, callback);
                }
                // A memory hit never touches the disk cache, whether it is returned directly or
                // replaced by a request.
                return;
            }

            // The callback gets null in several cases: when no file exists, when reading or
            // parsing fails, or when the map already holds this code, because OnLoad only hands
            // back an entry it newly added. Each of these cases is then handled like a cache miss.
            Data.LoadCacheAsync(signal, musicCode, delegate (Data cache) {
                // 로컬 캐시.
                rankData = cache;

                // 요청 필요시
                if(needRequest) {
                    // 로컬 캐시 유효 검사.
                    if(rankData != null && rankData.NextUpdateTime > TimeControl.CurrentTime) {
                        LoadFinalStep(rankData, callback);
                    }
                    // 로컬 캐시 폐기 및 세션 요청
                    else {
                        // DeleteCache also removes the map entry that OnLoad just added, so an
                        // expired copy does not stay in memory while the request is pending.
                        if(rankData != null) { Data.DeleteCache(musicCode); }
                        Request(signal, musicCode, callback);
                    }
                }
                // 요청 불필요시
                else {
                    // 불필요시에도 빈칸 생성.
                    if(rankData == null) { rankData = CreateEmptyRankData(musicCode); }

                    LoadFinalStep(rankData, callback);
                }
            });
        }

        /// <summary>
        /// On success the result is stored in Map and saved to disk. On any other result an empty,
        /// unstored Data is returned so the caller still gets a value, and the next load asks the
        /// server again.
        /// </summary>
        private static void Request(CancellableSignal signal, short musicCode, Action<Data> callback) {
            GameControl.GetMusicRanking(musicCode, delegate(GameControl.MUSIC_RANKING_RESULT result, com.quaretra.superstar.client.model.account.MusicRank rank) {
                // A result that arrives after Close is dropped and the callback is not run.
                if(CancellableSignal.IsCanceled(signal) == true) { return; }

                switch(result) {
                case GameControl.MUSIC_RANKING_RESULT.Ok: {
                        Data rankData = new Data(musicCode, rank);

                        // Replaces an entry left by an earlier load of the same code. This is the
                        // memory-hit expired path, where the stale Data was never removed from
                        // Map.
                        if(Map.ContainsKey(musicCode)) { Map[musicCode] = rankData; }
                        else { Map.Add(musicCode, rankData); }

                        // The save runs in the background with no callback. The caller is answered
                        // at once and does not wait for the disk write.
                        rankData.SaveCacheAsync(signal, null);

                        LoadFinalStep(rankData, callback);
                    }
                    break;
                default:
                    LoadFinalStep(CreateEmptyRankData(musicCode), callback);
                    break;
                }
            });
        }

        /// <summary>
        /// Before returning the data, the local user's row is rewritten from UserControl.Me.
        /// Nickname, profile, level and subscriptions then show current values, while the stored
        /// score and time stay the same.
        /// </summary>
        private static void LoadFinalStep(Data rankData, Action<Data> callback) {
            if(rankData != null) {
                rankData.UpdateMyRankInfo_ForClient();
            }

            if(callback != null) { callback(rankData); }
        }

        /// <summary>
        /// 세션 실패 대처용
        /// </summary>
        /// <param name="musicCode"></param>
        /// <returns></returns>
        private static Data CreateEmptyRankData(short musicCode) {
            com.quaretra.superstar.client.model.account.MusicRank raw
                = new com.quaretra.superstar.client.model.account.MusicRank();

            // Rebuild reads ranking.Length, so the array must exist even when empty; here it
            // yields zero rows and a null WorldRanker.
            raw.ranking = new com.quaretra.superstar.client.model.account.MusicRank.Item[] { };

            Data ret = new Data(musicCode, raw);
            return ret;
        }
        #endregion

        //================================================================
        #region UPDATE INFO
        //================================================================
        public static void UpdateUser(this com.quaretra.superstar.client.model.account.MusicRank.Item item, com.quaretra.superstar.client.model.account.User user) {
            item.objectID = user.objectID;
            item.nickname = user.nickname;
            item.profileImage = user.profileImage;
            item.level = user.level;
            item.leaderCard = user.leaderCard;

            item.countryFlag = user.countryFlag;

            item.subscribe = user.subscribe;
        }

        public static void UpdateRecord(this com.quaretra.superstar.client.model.account.MusicRank.Item item, int score, long updatedAt) {
            item.highscore = score;
            item.updatedAt = updatedAt;
        }
        #endregion

        //================================================================
        #region SORTING
        //================================================================
        public static int CalcNewRanker(MusicRank.Item l, MusicRank.Item r) {
            if(l.highscore < r.highscore) { return 1; }
            else if(l.highscore > r.highscore) { return -1; }
            else if(l.updatedAt < r.updatedAt) { return 1; }
            else if(l.updatedAt > r.updatedAt) { return -1; }
            else if(l.objectID < r.objectID) { return 1; }
            else if(l.objectID > r.objectID) { return -1; }
            else { return 0; }
        }
        /// <summary>
        /// Uses the same order as the Item overload, taking the values separately so one side can
        /// be a Record rather than an Item. A result of 1 means the right-hand values sort ahead of
        /// the left.
        /// </summary>
        public static int CalcNewRanker(int l_highscore, int r_highscore, long l_updatedAt, long r_updatedAt, long l_objectID, long r_objectID) {
            if(l_highscore < r_highscore) { return 1; }
            else if(l_highscore > r_highscore) { return -1; }
            else if(l_updatedAt < r_updatedAt) { return 1; }
            else if(l_updatedAt > r_updatedAt) { return -1; }
            else if(l_objectID < r_objectID) { return 1; }
            else if(l_objectID > r_objectID) { return -1; }
            else { return 0; }
        }
        #endregion

        //================================================================
        #region INNER CLASS
        //================================================================
        public class Data {
            /// <summary>
            /// Rows keep RawIndex into Raw.ranking, and Link writes into that array by the same
            /// index, so the array order must stay fixed after Rebuild.
            /// </summary>
            protected MusicRank Raw;

            /// <summary>
            /// Rebuild runs at once, so List, Rank values and MyRanking are ready as soon as the
            /// object exists. This requires raw.ranking to be non-null.
            /// </summary>
            public Data(short code, MusicRank raw) {
                Code = code;
                Raw = raw;

                Rebuild();
            }

            public short Code { get; private set; }

            /// <summary>
            /// Only the array slot is replaced. List and the Ranking objects are not touched until
            /// UpdateRaw or Rebuild is called.
            /// </summary>
            public void Link(int itemIndex, MusicRank.Item item) { Raw.ranking[itemIndex] = item; }

            public MusicControl.Data Music { get { return MusicControl.GetData(Code); } }

            public List<Ranking> List { get; private set; }
            /// <summary>
            /// List is sorted by CalcNewRanker in Rebuild, so the first element is the top row; it
            /// is null when there are no rows.
            /// </summary>
            public Ranking WorldRanker {
                get {
                    if(List != null && 0 < List.Count) { return List[0]; }
                    return null;
                }
            }

            /// <summary>
            /// Rebuild sets this when a row's objectID matches UserControl.ObjectID.
            /// </summary>
            public Ranking MyRanking { get; private set; }

            /// <summary>
            /// 서버와의 동기화를 시도하지 않습니다.
            /// 오직 클라이언트 레벨에서 동기화 할 뿐입니다.
            /// </summary>
            public void UpdateMyRankInfo_ForClient() {
                // Nothing happens when the local user has no row. The new item carries the same
                // score and time, so the sort order stays valid and no Rebuild is needed.
                Ranking ranking = MyRanking;
                if(ranking == null) { return; }

                MusicRank.Item item = new MusicRank.Item();
                item.UpdateUser(UserControl.Me);

                item.UpdateRecord(ranking.Score, ranking.UpdatedTimeMs);

                Link(ranking.RawIndex, item);

                ranking.UpdateRaw(item);
            }
            /// <summary>
            /// 서버와의 동기화를 시도하지 않습니다.
            /// 오직 클라이언트 레벨에서 동기화 할 뿐입니다.
            /// </summary>
            public void UpdateMyRecord_ForClient(Record record) {
                Ranking ranking = MyRanking;
                if(ranking == null) { return; }

                User userMe = UserControl.Me;

                // Current row on the left, new record on the right: 1 means the record sorts
                // ahead. Example: row score 800 and record 900 gives 1, so the row is replaced and
                // Rebuild re-sorts and re-ranks. A record of 700 gives -1 and only refreshes the
                // user info.
                int result = CalcNewRanker(ranking.Score, record.highscore, ranking.UpdatedTimeMs, record.updatedAt, ranking.Raw.objectID, userMe.objectID);
                if(result == 1) {
                    MusicRank.Item item = new MusicRank.Item();
                    item.UpdateUser(userMe);

                    item.UpdateRecord(record.highscore, record.updatedAt);

                    Link(ranking.RawIndex, item);

                    Rebuild();
                }
                else {
                    UpdateMyRankInfo_ForClient();
                }
            }

            /// <summary>
            /// Returns the row that would be first if this user's record counted, without changing
            /// Raw or List.
            /// </summary>
            public Ranking CalcWorldRanker(User user, Record record) {
                Ranking worldRanker = WorldRanker;
                if(worldRanker == null) { return null; }
                if(record == null) { return worldRanker; }

                MusicRank.Item rankItem = worldRanker.Raw;
                // If the top row already belongs to this user, it is returned as is; the record is
                // not compared against the user's own entry.
                if(rankItem.objectID == user.objectID) { return worldRanker; }

                // Any result other than -1 means the top row does not sort strictly ahead, so the
                // record takes first place. Example: top 900 at time 4000 against a record of 900
                // at time 5000 gives 1, so the record wins.
                int result = CalcNewRanker((int)rankItem.highscore, record.highscore, rankItem.updatedAt, record.updatedAt, rankItem.objectID, user.objectID);
                if(result != -1) {
                    MusicRank.Item item = new MusicRank.Item();
                    item.UpdateUser(user);

                    item.UpdateRecord(record.highscore, record.updatedAt);

                    // RawIndex -1 marks a row that is not in Raw.ranking, so it must not be passed
                    // to Link.
                    Ranking ret = new Ranking(-1, item);
                    return ret;
                }

                return worldRanker;
            }

            /// <summary>
            /// Raw.nextUpdate is in milliseconds; LoadRankData compares this against
            /// TimeControl.CurrentTime to decide whether a cache has expired.
            /// </summary>
            public DateTime NextUpdateTime { get { return TimeExtension.MsToDateTime(Raw.nextUpdate); } }

            /// <summary>
            /// Each raw slot becomes one Ranking that keeps its original index. The list is then
            /// sorted, and Rank is set to the zero-based position, so the top row gets Rank 0.
            /// </summary>
            public void Rebuild() {
                List = new List<Ranking>(Raw.ranking.Length);
                for(int cursor = 0; cursor < Raw.ranking.Length; ++cursor) {
                    List.Add(new Ranking(
                            cursor
                            , Raw.ranking[cursor]
                        ));
                }
                List.Sort(delegate (Ranking l, Ranking r) { return CalcNewRanker(l.Raw, r.Raw); });

                long myObjectID = UserControl.ObjectID;
                for(int cursor = 0; cursor < List.Count; ++cursor) {
                    Ranking ranking = List[cursor];
                    ranking.Rank = cursor;
                    if(ranking.Raw.objectID == myObjectID) {
                        MyRanking = ranking;
                    }
                }
            }

            //-----------------------------------------------------------------------
            #region CACHE
            public void SaveCacheAsync(CancellableSignal signal, Action callback) {
                JsonCache cache = new JsonCache();
                cache.code = Code;
                cache.rankDataRaw = Raw;

                // Files are stored per user and per music code. Example: user 42 and code 7 give
                // the data folder followed by "42/7.json". LoadCacheAsync and DeleteCache build
                // the same path.
                string path = string.Format("{0}{1}/{2}.json", AssetControl.PATH_FOLDER_DATA, UserControl.ObjectID, Code);

                // Saving runs as a coroutine through CoroutineTaskManager, so this method returns
                // before anything is written.
                CoroutineTaskManager.AddTask(OnSave(signal, cache, path, callback));
            }
            /// <summary>
            /// Each step is wrapped in try. On failure the error is logged, the callback still
            /// runs, and the coroutine ends. Between steps it yields a frame and stops silently if
            /// canceled, in which case the callback is not run.
            /// </summary>
            static IEnumerator OnSave(CancellableSignal signal, JsonCache cache, string path, Action callback) {
                try {
                    string dirName = Path.GetDirectoryName(path);
                    if(!Directory.Exists(dirName)) { Directory.CreateDirectory(dirName); }
                }
                catch(Exception e) {
                    Debug.LogWarning("MUSICRANK_SAVE_EXCEPT:" + e);
                    if(callback != null) { callback(); }
                    yield break;
                }

                // Yielding spreads the work across frames; the cancel check after each yield stops
                // the work once the control is closed.
                yield return 0;
                if(CancellableSignal.IsCanceled(signal)) { yield break; }

                string jsonText = null;
                try {
                    jsonText = JsonConvert.SerializeObject(cache);
                }
                catch(Exception e) {
                    Debug.LogWarning("MUSICRANK_SAVE_EXCEPT:" + e);
                    if(callback != null) { callback(); }
                    yield break;
                }

                yield return 0;
                if(CancellableSignal.IsCanceled(signal)) { yield break; }

                if(jsonText != null) {
                    try {
                        File.WriteAllText(path, jsonText, Encoding.UTF8);
                    }
                    catch(Exception e) {
                        Debug.LogWarning("MUSICRANK_SAVE_EXCEPT:" + e);
                        if(callback != null) { callback(); }
                        yield break;
                    }

                    yield return 0;
                    if(CancellableSignal.IsCanceled(signal)) { yield break; }
                }

                if(callback != null) { callback(); }
            }

            /// <summary>
            /// When no file exists, the callback runs synchronously, before this method returns.
            /// LoadRankData's callback may therefore run inside the LoadRankData call.
            /// </summary>
            public static void LoadCacheAsync(CancellableSignal signal, short musicCode, Action<Data> callback) {
                string path = string.Format("{0}{1}/{2}.json", AssetControl.PATH_FOLDER_DATA, UserControl.ObjectID, musicCode);
                if(!File.Exists(path)) {
                    if(callback != null) { callback(null); }
                    return;
                }

                CoroutineTaskManager.AddTask(OnLoad(signal, musicCode, path, callback));
            }
            /// <summary>
            /// Reads and parses over several frames, checking for cancellation after each yield.
            /// Read or parse errors are logged and answered with null.
            /// </summary>
            static IEnumerator OnLoad(CancellableSignal signal, short musicCode, string path, Action<Data> callback) {
                if(CancellableSignal.IsCanceled(signal)) { yield break; }

                string jsonText = null;
                try {
                    jsonText = File.ReadAllText(path, Encoding.UTF8);
                }
                catch(Exception e) {
                    Debug.LogWarning("MUSICRANK_SAVE_EXCEPT:" + e);
                    if(callback != null) { callback(null); }
                    yield break;
                }

                yield return 0;
                if(CancellableSignal.IsCanceled(signal)) { yield break; }

                if(jsonText != null) {
                    JsonCache cache = null;
                    try {
                        cache = JsonConvert.DeserializeObject<JsonCache>(jsonText);
                    }
                    catch(Exception e) {
                        Debug.LogWarning("MUSICRANK_SAVE_EXCEPT:" + e);
                        if(callback != null) { callback(null); }
                        yield break;
                    }

                    yield return 0;
                    if(CancellableSignal.IsCanceled(signal)) { yield break; }

                    Data rankData = null;
                    if(cache != null) {
                        // If another load already put this code in Map, the disk copy is thrown
                        // away and the code falls through to the null callback below.
                        rankData = Get(musicCode);

                        yield return 0;
                        if(CancellableSignal.IsCanceled(signal)) { yield break; }

                        if(rankData == null) {
                            rankData = new Data(musicCode, cache.rankDataRaw);

                            yield return 0;
                            if(CancellableSignal.IsCanceled(signal)) { yield break; }

                            // Map.Add would throw on a duplicate key. It is only reached after Get
                            // found no entry for this code.
                            Map.Add(musicCode, rankData);

                            yield return 0;
                            if(CancellableSignal.IsCanceled(signal)) { yield break; }

                            if(callback != null) { callback(rankData); }
                            yield break;
                        }
                    }
                }

                yield return 0;
                if(CancellableSignal.IsCanceled(signal)) { yield break; }

                if(callback != null) { callback(null); }
            }
            /// <summary>
            /// A failed delete is only logged; the map entry is removed in every case.
            /// </summary>
            public static void DeleteCache(short code) {
                string path = string.Format("{0}{1}/{2}.json", AssetControl.PATH_FOLDER_DATA, UserControl.ObjectID, code);
                if(File.Exists(path)) {
                    try {
                        File.Delete(path);
                    }
                    catch(Exception e) {
                        Debug.LogWarning(e);
                    }
                }

                Map.Remove(code);
            }
            /// <summary>
            /// Newtonsoft serializes these public fields. The raw ranking, including nextUpdate,
            /// travels with it, so a loaded cache keeps its expiry time.
            /// </summary>
            private class JsonCache {
                public short code;
                public MusicRank rankDataRaw;
            }
            #endregion
        }
        /// <summary>
        /// One displayed row. It builds a User from the raw item so display properties can read
        /// profile, flag and subscriptions in one place.
        /// </summary>
        public class Ranking : IRanking {
            private LeaderCard LeaderCard = null;
            public Ranking(int rawIndex, MusicRank.Item raw) {
                RawIndex = rawIndex;
                UpdateRaw(raw);
            }
            public int RawIndex { get; private set; }

            public MusicRank.Item Raw { get; private set; }

            /// <summary>
            /// Is false when not logged in. Otherwise it compares the row's objectID with the local
            /// user's.
            /// </summary>
            public bool IsMe {
                get {
                    if(LoginControl.IsLogined == false) { return false; }

                    User user = User;
                    if(user == null) { return false; }

                    return user.objectID == UserControl.ObjectID;
                }
            }
            public User User { get; set; }

            public string Name {
                get {
                    User user = User;
                    if(user == null) { return string.Empty; }
                    return user.nickname;
                }
            }
            /// <summary>
            /// Set by Data.Rebuild to the zero-based sorted position; rows made by CalcWorldRanker
            /// keep the default 0.
            /// </summary>
            public long Rank { get; set; }

            /// <summary>
            /// The stored highscore is cast to int, and a missing Raw gives 0.
            /// </summary>
            public int Score { get { return Raw != null ? (int)Raw.highscore : 0; } }

            public ArtistControl.Data ProfileArtist { get { return User != null && User.profileImage.HasValue ? ArtistControl.Find(User.profileImage.Value) : null; } }
            public short ProfileArtistCode { get { return User != null && User.profileImage.HasValue ? User.profileImage.Value : (short)-1; } }

            /// <summary>
            /// When the user has no country flag, the code "UN" is used.
            /// </summary>
            public string IsoCode { get { return User != null && User.countryFlag.HasValue ? User.countryFlag.Value.ToString() : "UN"; } }

            public InventoryControl.CardItem CardItem { get; private set; }
            /// <summary>
            /// Is -1 when no card item could be built from the leader card.
            /// </summary>
            public short EmblemGroupCode { get { return CardItem != null ? CardItem.Card.GroupCode : (short)-1; } }
            public List<UserSubscribe> SubscribeList { get; private set; }

            /// <summary>
            /// True when SubscribeList has a SPECIAL subscription that UserSubscribe.FindSubscribe
            /// matches at the current time; IsSuper does the same for SUPER.
            /// </summary>
            public bool IsSpecial { get { DateTime now = TimeControl.CurrentTime; UserSubscribe findSubscribe = UserSubscribe.FindSubscribe(SubscribeList, SubscribeType.SPECIAL, now); return findSubscribe != null; } }
            public bool IsSuper { get { DateTime now = TimeControl.CurrentTime; UserSubscribe findSubscribe = UserSubscribe.FindSubscribe(SubscribeList, SubscribeType.SUPER, now); return findSubscribe != null; } }

            public DateTime UpdatedTime { get { return TimeExtension.MsToDateTime(Raw.updatedAt); } }
            public long UpdatedTimeMs { get { return Raw.updatedAt; } }
            /// <summary>
            /// A new User is built from the item on each call, replacing the previous one.
            /// LeaderCard and CardItem are assigned only when the item has a leader card; otherwise
            /// they keep what they held.
            /// </summary>
            public void UpdateRaw(MusicRank.Item raw) {
                Raw = raw;

                User = new User();
                User.objectID = raw.objectID;
                User.nickname = raw.nickname;

                User.countryFlag = raw.countryFlag;

                User.profileImage = raw.profileImage;
                User.level = raw.level;

                User.subscribe = raw.subscribe;

                User.leaderCard = raw.leaderCard;
                if(raw.leaderCard != null) {
                    LeaderCard = raw.leaderCard;

                    // No CardItem is created when CardControl.Find returns null for LeaderCard.c.
                    CardControl.Data cardData = CardControl.Find(LeaderCard.c);
                    if(cardData != null) {
                        CardItem = new InventoryControl.CardItem(cardData, LeaderCard.g, LeaderCard.l);
                    }
                }


                // 구독 상품 목록.
                SubscribeList = new List<UserSubscribe>();
                // The list is rebuilt on every call and stays empty when the item has no
                // subscriptions, so IsSpecial and IsSuper are false.
                if(raw.subscribe != null && 0 < raw.subscribe.Length) {
                    foreach(Subscribe subscribe in raw.subscribe) { SubscribeList.Add(new UserSubscribe(subscribe)); }
                }
            }
        }
        #endregion
    }
}
