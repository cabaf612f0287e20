/*
 * Client-side state and server calls for fandom groups. It caches browse results, search results,
 * the join requests sent to my fandom and my own pending requests, plus my membership and its
 * fandom details. Open must run before any list method, because each of those returns without
 * effect while IsOpened is false, and Close drops every cache. Each public operation checks local
 * rights with CheckValid where needed, calls the matching Fandom command, updates UserControl
 * balances and the cached models on success, and maps server error codes to a per-operation result
 * enum passed to an optional callback. Several operations re-fetch details through GetInformation
 * before reporting Ok.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.control.contents
{
    /// <summary>
    /// All state is static, so every caller shares one set of caches and one membership; an
    /// instance made by the empty constructor holds nothing of its own.
    /// </summary>
    public class FandomControl
    {
        private const string CLASSNAME = "FandomControl";
        
        public FandomControl()
        {

        }

        /// <summary>
        /// The limits and tuning values below are assigned from outside this class and only read
        /// here: MaxFandomLevel caps GroupInfo.Level, MaxFandomStaff drives FandomInfo.IsAppoint,
        /// and the cheer values feed RemainingCheerCount.
        /// </summary>
        public static int MinFandomName { get; set; }

        public static int MaxFandomName { get; set; }

        /// <summary>
        /// Diamond cost checked against UserControl.Diamond before Create calls the server, and
        /// subtracted from it locally once the server reports success.
        /// </summary>
        public static int CreatePrice { get; set; }

        public static int MaxFandomMessage { get; set; }

        public static int MaxFandomStaff { get; set; }

        public static int MaxFandomLevel { get; set; }

        public static int MaxFandomJoin { get; set; }

        /// <summary>
        /// Base number of cheers per day. A super subscriber adds CheerCountForSuper, otherwise a
        /// special subscriber adds CheerCountForSpecial; the two bonuses are never added together.
        /// </summary>
        public static int DefaultCheerCount { get; set; }

        /// <summary>
        /// Join reads this as milliseconds through TimeSpan.FromMilliseconds; for example 3600000
        /// means one hour after UserControl.LastLeavedTime.
        /// </summary>
        public static long ReJoinTerm { get; set; }

        public static int CheerCountForSpecial { get; set; }

        public static int CheerCountForSuper { get; set; }

        /// <summary>
        /// Gate for every cache method. While false, the list, search and join-queue methods return
        /// at once, and the collections they would touch are null.
        /// </summary>
        public static bool IsOpened {
            get;
            private set;
        }

        /// <summary>
        /// Calls Close first, so a second Open throws away the previous caches instead of mixing
        /// old and new entries.
        /// </summary>
        public static void Open() {
            Close();
            IsOpened = true;
            
            // Each cache is a dictionary keyed by ObjectID plus a FastArray kept in display order;
            // the dictionary is the source and the array is rebuilt from it after every change.
            Map = new Dictionary<long, GroupInfo>();
            DisplayList = new FastArray<GroupInfo>(16);

            SearchMap = new Dictionary<long, GroupInfo>();
            DisplaySearchList = new FastArray<GroupInfo>(16);

            JoinMemberMap = new Dictionary<long, JoinMember>();
            DisplayJoinMemberList = new FastArray<JoinMember>(16);

            MyJoinQueueMap = new Dictionary<long, JoinQueueInfo>();
        }

        /// <summary>
        /// Does nothing when already closed. Besides the caches it also drops MyFandom and
        /// MyFandomInfo, so MyId and MyFandomId read as null and CheckValid answers Unregist until
        /// GetMyFandom runs again.
        /// </summary>
        public static void Close() {
            if(IsOpened) {
                IsOpened = false;

                Map = null;
                DisplayList = null;

                SearchMap = null;
                DisplaySearchList = null;

                JoinMemberMap = null;
                DisplayJoinMemberList = null;

                MyFandom = null;
                MyFandomInfo = null;

                MyJoinQueueMap = null;
            }
        }

        /// <summary>
        /// Zero-based page index sent to Fandom.getList. A fresh GetList resets it to 0, and each
        /// GetList with isAdded set advances it by one.
        /// </summary>
        public static int CurrentListPage { get; private set; }

        /// <summary>
        /// Browse results keyed by fandom ObjectID. Edit Map and then call UpdateDisplayList;
        /// changes made only to DisplayList are lost on the next rebuild.
        /// </summary>
        public static Dictionary<long, GroupInfo> Map {
            get;
            private set;
        }

        public static FastArray<GroupInfo> DisplayList {
            get;
            private set;
        }

        /// <summary>
        /// Replaces the browse results: Map is cleared, then the new page is merged through
        /// AddList, which also rebuilds the display order.
        /// </summary>
        public static void OpenList(List<FandomGroup> list) {
            if(IsOpened) {
                Map.Clear();
                AddList(list);
            }
        }

        /// <summary>
        /// Merges a page into Map. A fandom already present is replaced by the newer GroupInfo, so
        /// overlapping pages never produce duplicates in DisplayList.
        /// </summary>
        public static void AddList(List<FandomGroup> list) {
            if(IsOpened) {
                foreach(FandomGroup raw in list) {
                    // Building GroupInfo also computes the level and target exp from the raw exp,
                    // so this step reads FandomLevelControl for every row.
                    GroupInfo info = new GroupInfo(raw);

                    if(Map.ContainsKey(info.ObjectID)) {
                        Map[info.ObjectID] = info;
                    }
                    else {
                        Map.Add(info.ObjectID, info);
                    }
                }

                UpdateDisplayList();
            }
        }

        /// <summary>
        /// Copies all of Map into DisplayList and sorts it by accrued exp descending, then level
        /// descending, then name ascending.
        /// </summary>
        public static void UpdateDisplayList() {
            if(IsOpened) {
                DisplayList.Clear();

                foreach(GroupInfo item in Map.Values) {
                    DisplayList.Add(item);
                }

                // Example: A with 500 exp at level 3, B with 500 exp at level 4 and C with 900 exp
                // sort as C, B, A; a further exact tie on exp and level falls back to the name
                // order.
                DisplayList.Sort((GroupInfo l, GroupInfo r) => {
                    return l.AccrueExp < r.AccrueExp   ?  1 :
                           l.AccrueExp > r.AccrueExp   ? -1 :
                           l.Level     < r.Level       ?  1 :
                           l.Level     > r.Level       ? -1 :
                           l.Name.CompareTo(r.Name);
                });
            }
        }

        /// <summary>
        /// Page index for Fandom.search, handled like CurrentListPage: reset to 0 by a fresh Search
        /// and advanced by one for each Search with isAdded set.
        /// </summary>
        public static int CurrentSearchPage {
            get;
            private set;
        }

        /// <summary>
        /// Kept apart from Map so a search never disturbs the browse results; it follows the same
        /// replace-by-ObjectID rule.
        /// </summary>
        public static Dictionary<long, GroupInfo> SearchMap {
            get;
            private set;
        }

        public static FastArray<GroupInfo> DisplaySearchList {
            get;
            private set;
        }

        /// <summary>
        /// Replaces the search results with a new first page, then rebuilds the display order
        /// through AddSearch.
        /// </summary>
        public static void OpenSearch(List<FandomGroup> list) {
            if(IsOpened) {
                SearchMap.Clear();
                AddSearch(list);
            }
        }

        /// <summary>
        /// Merges a search page into SearchMap; a repeated fandom replaces its earlier entry rather
        /// than adding a second one.
        /// </summary>
        public static void AddSearch(List<FandomGroup> list) {
            if(IsOpened) {
                foreach(FandomGroup raw in list) {
                    GroupInfo info = new GroupInfo(raw);

                    if(SearchMap.ContainsKey(info.ObjectID)) {
                        SearchMap[info.ObjectID] = info;
                    }
                    else {
                        SearchMap.Add(info.ObjectID, info);
                    }
                }

                UpdateDisplaySearchList();
            }
        }

        /// <summary>
        /// Same ordering as UpdateDisplayList: accrued exp descending, level descending, then name
        /// ascending.
        /// </summary>
        public static void UpdateDisplaySearchList() {
            if(IsOpened) {
                DisplaySearchList.Clear();

                foreach(GroupInfo item in SearchMap.Values) {
                    DisplaySearchList.Add(item);
                }

                DisplaySearchList.Sort((GroupInfo l, GroupInfo r) => {
                    return l.AccrueExp < r.AccrueExp   ?  1 :
                           l.AccrueExp > r.AccrueExp   ? -1 :
                           l.Level     < r.Level       ?  1 :
                           l.Level     > r.Level       ? -1 :
                           l.Name.CompareTo(r.Name);
                });
            }
        }

        /// <summary>
        /// Join requests sent to my fandom, keyed by the join queue ObjectID. Accept and deny
        /// responses remove entries locally instead of reloading the whole list.
        /// </summary>
        public static Dictionary<long, JoinMember> JoinMemberMap {
            get;
            private set;
        }

        public static FastArray<JoinMember> DisplayJoinMemberList {
            get;
            private set;
        }

        /// <summary>
        /// Clears the cache and rebuilds it from the server list. Add is used rather than the
        /// indexer, so a list holding the same ObjectID twice throws ArgumentException.
        /// </summary>
        public static void OpenJoinMemberList(List<FandomJoinQueue> list) {
            if(IsOpened) {
                JoinMemberMap.Clear();

                foreach(FandomJoinQueue raw in list) {
                    JoinMember info = new JoinMember(raw);
                    JoinMemberMap.Add(info.ObjectID, info);
                }

                UpdateDisplayJoinMemberList();
            }
        }

        /// <summary>
        /// Removing an absent id has no effect because Dictionary.Remove only returns false. The
        /// rebuild afterwards checks IsOpened itself.
        /// </summary>
        private static void JoinMemberRemove(long joinQueueID) {
            if(IsOpened) {
                JoinMemberMap.Remove(joinQueueID);
            }
            UpdateDisplayJoinMemberList();
        }

        /// <summary>
        /// Sorts requests oldest first, breaking ties on CreateTime by larger ObjectID first, then
        /// numbers them from the end so that the newest request gets 1.
        /// </summary>
        private static void UpdateDisplayJoinMemberList() {
            if(IsOpened) {
                DisplayJoinMemberList.Clear();

                foreach(JoinMember item in JoinMemberMap.Values) {
                    DisplayJoinMemberList.Add(item);
                }

                DisplayJoinMemberList.Sort((JoinMember l, JoinMember r) => {
                    return l.CreateTime > r.CreateTime   ?  1 :
                           l.CreateTime < r.CreateTime   ? -1 :
                           l.ObjectID   < r.ObjectID     ?  1 :
                           l.ObjectID   > r.ObjectID     ? -1 :
                           0;
                });

                // Example: requests created at 10:00, 11:00 and 12:00 sort in that order and
                // receive NumberCount 3, 2 and 1.
                int count = 0;
                for(int i = DisplayJoinMemberList.Count - 1;i >= 0;i --) {
                    JoinMember member = DisplayJoinMemberList[i];
                    member.NumberCount = ++ count;
                }
            }
        }

        /// <summary>
        /// My own pending requests, keyed by fandom ObjectID rather than request id, so the map
        /// holds at most one entry per fandom.
        /// </summary>
        public static Dictionary<long, JoinQueueInfo> MyJoinQueueMap {
            get;
            private set;
        }

        /// <summary>
        /// Rebuilds the map from the server list. When several requests point at one fandom, the
        /// one with the latest CreateTime is kept; on an equal time the first one seen stays.
        /// </summary>
        public static void OpenMyJoinQueueList(List<MyJoinQueue> list) {
            if(IsOpened) {
                MyJoinQueueMap.Clear();

                foreach(MyJoinQueue raw in list) {
                    JoinQueueInfo info = new JoinQueueInfo(raw);

                    JoinQueueInfo find;
                    if(MyJoinQueueMap.TryGetValue(raw.fandomObjectID, out find)) {
                        // 최근 정보가 큰것으로 한다...
                        if(info.CreateTime > find.CreateTime) {
                            MyJoinQueueMap[raw.fandomObjectID] = info;
                        }
                    }
                    else {
                        MyJoinQueueMap.Add(raw.fandomObjectID, info);
                    }
                }
            }
        }

        /// <summary>
        /// My membership. After ClearMyFandom it can be non-null yet invalid, so readers test
        /// IsValid and not only null.
        /// </summary>
        public static MemberInfo MyFandom {
            get;
            private set;
        }

        /// <summary>
        /// Null unless MyFandom exists and is valid. MyId and MyType use the same test, so MyId and
        /// MyFandomId are always both null or both set.
        /// </summary>
        public static long? MyFandomId {
            get {
                var me = MyFandom;
                return (me != null && me.IsValid) ? me.FandomID : (long?) null;
            }
        }

        public static long? MyId {
            get {
                var me = MyFandom;
                return (me != null && me.IsValid) ? me.ObjectID : (long?) null;
            }
        }

        public static FandomMemberType MyType {
            get {
                var me = MyFandom;
                return (me != null && me.IsValid) ? me.Role : FandomMemberType.MEMBER;
            }
        }

        /// <summary>
        /// True only with a valid membership and when the current date, taken at midnight, is later
        /// than UserControl.LastDonate; without a membership it is always false.
        /// </summary>
        public static bool IsAvailableDonate {
            get {
                var me = MyFandom;

                if(me != null && me.IsValid) {
                    var last = UserControl.LastDonate;
                    var current = TimeControl.CurrentTime.Date;

                    if(current > last) {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Goes through RemainingCheerCount, so reading this flag can also reset the stored daily
        /// cheer count.
        /// </summary>
        public static bool IsAvailableCheer {
            get {
                var me = MyFandom;
                if(me != null && me.IsValid) {
                    if(RemainingCheerCount > 0) {
                        return true;
                    }

                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Getter with a side effect: when the current date is past UserControl.LastCheer it first
        /// sets UserControl.CheerCount to 0. Example: default 3, super bonus 2 and 4 cheers used
        /// today give 5 - 4 = 1. Returns -1 without a valid membership.
        /// </summary>
        public static int RemainingCheerCount {
            get {
                var me = MyFandom;
                if(me != null && me.IsValid) {
                    int totalCount = DefaultCheerCount;

                    // Super is tested first, so a user flagged both super and special receives
                    // only the super bonus.
                    if(UserControl.IsSuper) {
                        totalCount += CheerCountForSuper;
                    }
                    else if(UserControl.IsSpecial) {
                        totalCount += CheerCountForSpecial;
                    }

                    var last = UserControl.LastCheer;
                    var current = TimeControl.CurrentTime.Date;
                    if(current > last) {
                        UserControl.CheerCount = 0;
                    }

                    // The result can be zero or negative if CheerCount has reached the total;
                    // IsAvailableCheer treats anything not above zero as no cheers left.
                    return totalCount - UserControl.CheerCount;
                }
                return -1;
            }
        }

        /// <summary>
        /// Details of my own fandom. GetInformation replaces them only for the fandom matching
        /// MyFandomId, and the staff, master and ban operations patch them in place after success.
        /// </summary>
        public static FandomInfo MyFandomInfo {
            get;
            private set;
        }

        public static short SelectGroupID {
            get;
            set;
        }

        /// <summary>
        /// Invalidates the existing MemberInfo instead of replacing it, so every holder of that
        /// object sees IsValid turn false. MyFandom must be non-null when this runs.
        /// </summary>
        private static void ClearMyFandom() {
            MyFandom.Clear();
            MyFandomInfo = null;
        }

        /// <summary>
        /// Checks the cached diamond balance first and answers NotEnoughDiamond without a server
        /// call when it is short; the server can still reject with -6001.
        /// </summary>
        public static void Create(string name, short groupID, Action<CREATE_RESULT> callback) {
            if(CreatePrice <= UserControl.Diamond) {
                Fandom.create((handle, group, member) => {
                    if(handle.isSucceed) {
                        // Diamond 차감
                        UserControl.Diamond -= CreatePrice;
                        // The balance is reduced locally, and observers receive the amount spent
                        // rather than the new balance.
                        ObserverMap.NotifyObservers(ObservePattern.Diamond, CreatePrice);

                        // My own user record is attached to the returned member before wrapping,
                        // so name and subscription data come from UserControl.Me.
                        if(member != null) {
                            member.user = UserControl.Me;
                        }

                        MyFandom = new MemberInfo(member);
                        // The single-member FandomInfo constructor does not run UpdateList, so the
                        // creator's NumberCount stays 0 until the details are fetched again.
                        MyFandomInfo = new FandomInfo(group, member);
                        MyJoinQueueMap.Clear();

                        if(callback != null) {
                            callback(CREATE_RESULT.Ok);
                        }
                    }
                    else {
                        // Each known server code maps to its own result; every other code becomes
                        // Except.
                        switch(handle.code) {
                        case -6001: // NOT_ENOUGH_DIAMOND
                            if(callback != null) {
                                callback(CREATE_RESULT.NotEnoughDiamond);
                            }
                            break;

                        case -13001: // DUPLICATE_FANDOM_NAME
                            if(callback != null) {
                                callback(CREATE_RESULT.DuplicateFandomName);
                            }
                            break;

                        case -13002: // ALEADY_JOIN_FANDOM
                            if(callback != null) {
                                callback(CREATE_RESULT.AleadyJoinFandom);
                            }
                            break;

                        default:
                            if(callback != null) {
                                callback(CREATE_RESULT.Except);
                            }
                            break;
                        }
                    }
                }, name, groupID, VersionControl.VersionString, LoginControl.ChannelId, LoginControl.ChannelIdNumber);
            }
            else {
                if(callback != null) {
                    callback(CREATE_RESULT.NotEnoughDiamond);
                }
            }
        }

        /// <summary>
        /// Asks the server whether a name may be used. Nothing is cached, and the callback receives
        /// Ok, BadFandomName, DuplicateFandomName or Except.
        /// </summary>
        public static void IsAvailableName(string name, Action<IS_AVAILABLE_NAME_RESULT> callback) {
            Fandom.isAvailableName((handle) => {
                if(handle.isSucceed) {
                    if(callback != null) {
                        callback(IS_AVAILABLE_NAME_RESULT.Ok);
                    }
                }
                else {
                    switch(handle.code) {
                    case -13000: // BAD_FANDOM_NAME
                        if(callback != null) {
                            callback(IS_AVAILABLE_NAME_RESULT.BadFandomName);
                        }
                        break;

                    case -13001: // DUPLICATE_FANDOM_NAME
                        if(callback != null) {
                            callback(IS_AVAILABLE_NAME_RESULT.DuplicateFandomName);
                        }
                        break;

                    default:
                        if(callback != null) {
                            callback(IS_AVAILABLE_NAME_RESULT.Except);
                        }
                        break;
                    }
                }
            }, name);
        }

        /// <summary>
        /// With isAdded false it fetches page 0 and replaces Map; with true it fetches the next
        /// page and merges it. A page of 20 or more reports Ok, meaning another page may follow, 1
        /// to 19 reports OkEnd and 0 reports Empty.
        /// </summary>
        public static void GetList(bool isAdded, short groupID, Action<GET_LIST_RESULT> callback) {
            // The counter is moved before the request, so the page number sent is already the new
            // one.
            CurrentListPage = (isAdded == true) ? CurrentListPage + 1 : 0;

            // The cache update runs before the callback, so the callback can read DisplayList in
            // its new order.
            Fandom.getList((handle, list) => {
                if(handle.isSucceed) {
                    if(isAdded == true) {
                        AddList(list);
                    }
                    else {
                        OpenList(list);
                    }

                    if(callback != null) {
                        if(list.Count <= 0) {
                            callback(GET_LIST_RESULT.Empty);
                        }
                        else if(list.Count >= 20) {
                            callback(GET_LIST_RESULT.Ok);
                        }
                        else {
                            callback(GET_LIST_RESULT.OkEnd);
                        }
                    }
                }
                else {
                    if(callback != null) {
                        callback(GET_LIST_RESULT.Except);
                    }
                }
            }, CurrentListPage, groupID);
        }

        /// <summary>
        /// Same paging rules as GetList, with the keyword and group filter sent to Fandom.search
        /// and the results kept in SearchMap.
        /// </summary>
        public static void Search(bool isAdded, short groupID, string keyword, Action<SEARCH_RESULT> callback) {
            CurrentSearchPage = (isAdded == true) ? CurrentSearchPage + 1 : 0;

            Fandom.search((handle, list) => {
                if(handle.isSucceed) {
                    if(isAdded == true) {
                        AddSearch(list);
                    }
                    else {
                        OpenSearch(list);
                    }

                    if(callback != null) {
                        if(list.Count <= 0) {
                            callback(SEARCH_RESULT.Empty);
                        }
                        else if(list.Count >= 20) {
                            callback(SEARCH_RESULT.Ok);
                        }
                        else {
                            callback(SEARCH_RESULT.OkEnd);
                        }
                    }
                }
                else {
                    if(callback != null) {
                        callback(SEARCH_RESULT.Except);
                    }
                }
            }, CurrentSearchPage, groupID, keyword);
        }

        /// <summary>
        /// Builds a new FandomInfo from the group and member list. info stays null on failure, so
        /// callbacks must check the result before using it.
        /// </summary>
        public static void GetInformation(long fandomID, Action<GET_INFORMATION_RESULT, FandomInfo> callback) {
            Fandom.getInfomation((handle, group, list) => {
                FandomInfo info = null;
                if(handle.isSucceed) {
                    info = new FandomInfo(group, list);

                    var my = MyFandomId;
                    // my is nullable; the comparison is false when MyFandomId is null, and the
                    // extra null test states that explicitly. Only my own fandom updates
                    // MyFandomInfo, while other fandoms are just handed to the callback.
                    if(my == fandomID && my != null) {
                        MyFandomInfo = info;
                    }

                    if(callback != null) {
                        callback(GET_INFORMATION_RESULT.Ok, info);
                    }
                }
                else {
                    switch(handle.code) {
                    case -13007: // NOT_EXIST_FANDOM
                        if(callback != null) {
                            callback(GET_INFORMATION_RESULT.NotExistFandom, info);
                        }
                        break;

                    default:
                        if(callback != null) {
                            callback(GET_INFORMATION_RESULT.Except, info);
                        }
                        break;
                    }
                }
            }, fandomID);
        }

        public static void GetMyFandom(Action<GET_MY_FANDOM_RESULT> callback) {
            Fandom.getMyFandom((handle, member) => {
                if(handle.isSucceed) {
                    if(member != null) {
                        member.user = UserControl.Me;
                    }

                    // A new MemberInfo replaces the old object, so earlier holders of MyFandom
                    // keep the previous state.
                    MyFandom = new MemberInfo(member);

                    if(callback != null) {
                        callback(GET_MY_FANDOM_RESULT.Ok);
                    }
                }
                else {
                    switch(handle.code) {
                    // Being removed and never having joined both arrive as -13004; a valid
                    // membership cached before the call makes it I_Was_Kicked_Out, otherwise
                    // EmptyFandom.
                    case -13004: // NOT_EXIST_MEMBER
                        {
                            // 강퇴 처리...
                            if(MyFandomId.HasValue == true) {
                                ClearMyFandom();

                                if(callback != null) {
                                    callback(GET_MY_FANDOM_RESULT.I_Was_Kicked_Out);
                                }
                            }
                            else {
                                if(callback != null) {
                                    callback(GET_MY_FANDOM_RESULT.EmptyFandom);
                                }
                            }
                        }
                        break;

                    case -13005: // PERMISSION_DENIED
                        if(callback != null) {
                            callback(GET_MY_FANDOM_RESULT.PermissionDenied);
                        }
                        break;

                    default:
                        {
                            if(callback != null) {
                                callback(GET_MY_FANDOM_RESULT.Except);
                            }
                        }
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Needs STAFF or higher. The casts of MyId and MyFandomId below are reached only after
        /// CheckValid returned Ok, which guarantees both are set.
        /// </summary>
        public static void ModifyMessage(string message, Action<MODIFY_MESSAGE_RESULT> callback) {
            var valid = CheckValid(FandomMemberType.STAFF);
            if(valid != VALID_RESULT.Ok) {
                // Any check result without its own case stays Except.
                MODIFY_MESSAGE_RESULT result = MODIFY_MESSAGE_RESULT.Except;

                switch(valid) {
                case VALID_RESULT.Unregist:
                    result = MODIFY_MESSAGE_RESULT.Unregist;
                    break;

                case VALID_RESULT.PermissionDenied:
                    result = MODIFY_MESSAGE_RESULT.PermissionDenied;
                    break;
                }

                if(callback != null) {
                    callback(result);
                }
                return;
            }

            Fandom.modifyMessage((handle) => {
                if(handle.isSucceed) {
                    FandomInfo info = MyFandomInfo;
                    if(info != null) {
                        // The cached group message is updated locally instead of re-fetched; an
                        // empty message then shows the localized default through
                        // GroupInfo.Message.
                        info.Group.Message = message;
                    }

                    if(callback != null) {
                        callback(MODIFY_MESSAGE_RESULT.Ok);
                    }
                }
                else {
                    switch(handle.code) {
                    case -13004: // NOT_EXIST_MEMBER
                        if(callback != null) {
                            callback(MODIFY_MESSAGE_RESULT.NotExistMember);
                        }
                        break;

                    case -13005: // PERMISSION_DENIED
                        if(callback != null) {
                            callback(MODIFY_MESSAGE_RESULT.PermissionDenied);
                        }
                        break;

                    case -13007: // NOT_EXIST_FANDOM
                        if(callback != null) {
                            callback(MODIFY_MESSAGE_RESULT.NotExistFandom);
                        }
                        break;
                    
                    default:
                        if(callback != null) {
                            callback(MODIFY_MESSAGE_RESULT.Except);
                        }
                        break;
                    }
                }
            }, (long) MyId, (long) MyFandomId, message);
        }

        /// <summary>
        /// Needs a current membership: casting a null MyFandomId to long throws
        /// InvalidOperationException before any request is sent. On success the join request cache
        /// is rebuilt from the list.
        /// </summary>
        public static void GetJoinQueueList(Action<GET_JOIN_QUEUE_LIST_RESULT> callback) {
            Fandom.getJoinQueueList((handle, list) => {
                if(handle.isSucceed) {
                    OpenJoinMemberList(list);

                    if(callback != null) {
                        callback(GET_JOIN_QUEUE_LIST_RESULT.Ok);
                    }
                }
                else {
                    if(callback != null) {
                        callback(GET_JOIN_QUEUE_LIST_RESULT.Except);
                    }
                }
            }, (long) MyFandomId);
        }

        /// <summary>
        /// Loads my pending join requests into MyJoinQueueMap; any failure reports Except and
        /// leaves the map as it was.
        /// </summary>
        public static void GetMyJoinQueueList(Action<GET_MY_JOIN_QUEUE_LIST_RESULT> callback) {
            Fandom.getMyJoinQueueList((handle, list) => {
                if(handle.isSucceed) {
                    OpenMyJoinQueueList(list);

                    if(callback != null) {
                        callback(GET_MY_JOIN_QUEUE_LIST_RESULT.Ok);
                    }
                }
                else {
                    if(callback != null) {
                        callback(GET_MY_JOIN_QUEUE_LIST_RESULT.Except);
                    }
                }
            });
        }

        /// <summary>
        /// The rejoin wait is checked locally only when a MyFandom object exists, whether valid or
        /// cleared; the server may still reject with -13015.
        /// </summary>
        public static void Join(long fandomID, Action<JOIN_RESULT> callback) {
            DateTime nowTime = TimeControl.CurrentTime;
            TimeSpan reJoinTerm = TimeSpan.FromMilliseconds(ReJoinTerm);

            MemberInfo my = MyFandom;
            // Example: leaving at 09:00 with ReJoinTerm 7200000 blocks a new request until 11:00.
            if(my != null && nowTime < (UserControl.LastLeavedTime + reJoinTerm)) {
                if(callback != null) {
                    callback(JOIN_RESULT.ReJoinTermLimit);
                }
                return;
            }

            Fandom.join((handle) => {

                if(handle.isSucceed) {
                    // Ok is reported only after my pending request list has been reloaded, so
                    // MyJoinQueueMap already holds the new request when the callback runs.
                    Join_Step1(callback);
                }
                else {
                    switch(handle.code) {
                    case -13002: // ALEADY_JOIN_FANDOM
                        if(callback != null) {
                            callback(JOIN_RESULT.AlreadyJoinFandom);
                        }
                        break;

                    case -13007: // NOT_EXIST_FANDOM
                        if(callback != null) {
                            callback(JOIN_RESULT.NotExistFandom);
                        }
                        break;

                    case -13008: // EXCEED_DAY_MAX_JOIN_REQUEST
                        if(callback != null) {
                            callback(JOIN_RESULT.ExceedDailyMaxJoinRequest);
                        }
                        break;

                    case -13015: // RE_JOIN_TERM_LIMIT
                        if(callback != null) {
                            callback(JOIN_RESULT.ReJoinTermLimit);
                        }
                        break;

                    case -13016: // DUPLICATE_JOIN_REQUEST
                        if(callback != null) {
                            callback(JOIN_RESULT.DuplicateJoinRequest);
                        }
                        break;

                    case -13020: // JOIN_WAIT_EXCEED
                        if(callback != null) {
                            callback(JOIN_RESULT.JoinWaitExceed);
                        }
                        break;

                    default:
                        if(callback != null) {
                            callback(JOIN_RESULT.Except);
                        }
                        break;
                    }
                }
            }, (long) fandomID);
        }

        /// <summary>
        /// Any failure of the reload maps to Except, even though the join request itself was
        /// accepted by the server.
        /// </summary>
        private static void Join_Step1(Action<JOIN_RESULT> callback) {
            GetMyJoinQueueList((result) => {
                switch(result) {
                case GET_MY_JOIN_QUEUE_LIST_RESULT.Ok:
                    if(callback != null) {
                        callback(JOIN_RESULT.Ok);
                    }
                    break;

                default:
                    if(callback != null) {
                        callback(JOIN_RESULT.Except);
                    }
                    break;
                }
            });
        }

        /// <summary>
        /// joinQueueID is used only for the local cache; the server receives my member id, the
        /// applicant's user id and my fandom id.
        /// </summary>
        public static void AcceptJoin(long joinQueueID, long userObjectID, Action<ACCEPT_JOIN_RESULT> callback) {
            // 마스터나 임원만 사용해야한다...
            var valid = CheckValid(FandomMemberType.STAFF);
            if(valid != VALID_RESULT.Ok) {
                ACCEPT_JOIN_RESULT result = ACCEPT_JOIN_RESULT.Except;

                switch(valid) {
                case VALID_RESULT.Unregist:
                    result = ACCEPT_JOIN_RESULT.Unregist;
                    break;

                case VALID_RESULT.PermissionDenied:
                    result = ACCEPT_JOIN_RESULT.PermissionDenied;
                    break;
                }

                if(callback != null) {
                    callback(result);
                }
                return;
            }

            Fandom.acceptJoin((handle) => {
                if(handle.isSucceed) {
                    // 해당 JoinQueue는 제거하고 업데이트 한다...
                    JoinMemberRemove(joinQueueID);

                    // After the local removal the fandom details are re-fetched, so the new member
                    // is in MyFandomInfo before Ok is reported.
                    AcceptJoin_Step1((result) => {
                        if(callback != null) {
                            callback(result);
                        }
                    });
                }
                else {
                    // Codes meaning the request no longer applies also drop it from the local
                    // list; the other error cases leave the entry in place.
                    switch(handle.code) {
                    case -13002: // ALEADY_JOIN_FANDOM
                        JoinMemberRemove(joinQueueID);
                        if(callback != null) {
                            callback(ACCEPT_JOIN_RESULT.AlreadyJoinFandom);
                        }
                        break;

                    case -13004: // NOT_EXIST_MEMBER
                        if(callback != null) {
                            callback(ACCEPT_JOIN_RESULT.NotExistMember);
                        }
                        break;

                    case -13005: // PERMISSION_DENIED
                        if(callback != null) {
                            callback(ACCEPT_JOIN_RESULT.PermissionDenied);
                        }
                        break;

                    case -13007: // NOT_EXIST_FANDOM
                        if(callback != null) {
                            callback(ACCEPT_JOIN_RESULT.NotExistFandom);
                        }
                        break;

                    case -13009: // EXCEED_MAX_MEMBER
                        if(callback != null) {
                            callback(ACCEPT_JOIN_RESULT.ExceedMaxMember);
                        }
                        break;

                    case -13010: // NOT_EXIST_JOIN_QUEUE
                        JoinMemberRemove(joinQueueID);
                        if(callback != null) {
                            callback(ACCEPT_JOIN_RESULT.NotExistJoinQueue);
                        }
                        break;

                    case -13011: // ALREADY_ACCEPT_JOIN
                        JoinMemberRemove(joinQueueID);

                        // The details are refreshed, and a successful refresh reports
                        // AlreadyAcceptJoin instead of Ok; a failed refresh passes its own result
                        // through.
                        AcceptJoin_Step1((result) => {
                            switch(result) {
                            case ACCEPT_JOIN_RESULT.Ok:
                                if(callback != null) {
                                    callback(ACCEPT_JOIN_RESULT.AlreadyAcceptJoin);
                                }
                                break;

                            default:
                                if(callback != null) {
                                    callback(result);
                                }
                                break;
                            }
                        });
                        break;

                    case -13018: // ALREADY_OTHER_FANDOM_JOIN
                        JoinMemberRemove(joinQueueID);
                        if(callback != null) {
                            callback(ACCEPT_JOIN_RESULT.AlreadyOtherFandomJoin);
                        }
                        break;

                    default:
                        if(callback != null) {
                            callback(ACCEPT_JOIN_RESULT.Except);
                        }
                        break;
                    }
                }
            }, (long) MyId, userObjectID, (long) MyFandomId);
        }

        /// <summary>
        /// Relies on MyFandomId being set, which the caller's CheckValid guaranteed. The FandomInfo
        /// passed back is ignored because GetInformation already stored it as MyFandomInfo.
        /// </summary>
        private static void AcceptJoin_Step1(Action<ACCEPT_JOIN_RESULT> callback) {
            // 정보 갱신...

            GetInformation((long) MyFandomId, (result, info) => {
                switch(result) {
                case GET_INFORMATION_RESULT.Ok:
                    if(callback != null) {
                        callback(ACCEPT_JOIN_RESULT.Ok);
                    }
                    break;

                case GET_INFORMATION_RESULT.NotExistFandom:
                    if(callback != null) {
                        callback(ACCEPT_JOIN_RESULT.NotExistFandom);
                    }
                    break;

                default:
                    if(callback != null) {
                        callback(ACCEPT_JOIN_RESULT.Except);
                    }
                    break;
                }
            });
        }

        /// <summary>
        /// Needs STAFF or higher. Unlike AcceptJoin, the server receives the join queue id instead
        /// of the applicant's user id.
        /// </summary>
        public static void DeniedJoin(long joinQueueID, Action<DENIED_JOIN_RESULT> callback) {
            var valid = CheckValid(FandomMemberType.STAFF);
            if(valid != VALID_RESULT.Ok) {
                DENIED_JOIN_RESULT result = DENIED_JOIN_RESULT.Except;

                switch(valid) {
                case VALID_RESULT.Unregist:
                    result = DENIED_JOIN_RESULT.Unregist;
                    break;

                case VALID_RESULT.PermissionDenied:
                    result = DENIED_JOIN_RESULT.PermissionDenied;
                    break;
                }

                if(callback != null) {
                    callback(result);
                }
                return;
            }

            Fandom.deniedJoin((handle) => {
                if(handle.isSucceed) {
                    // The request is removed locally on success; no fandom details are re-fetched
                    // since the member list is unchanged.
                    JoinMemberRemove(joinQueueID);

                    if(callback != null) {
                        callback(DENIED_JOIN_RESULT.Ok);
                    }
                }
                else {
                    switch(handle.code) {
                    case -13004: // NOT_EXIST_MEMBER
                        if(callback != null) {
                            callback(DENIED_JOIN_RESULT.NotExistMember);
                        }
                        break;

                    case -13005: // PERMISSION_DENIED
                        if(callback != null) {
                            callback(DENIED_JOIN_RESULT.PermissionDenied);
                        }
                        break;

                    case -13010: // NOT_EXIST_JOIN_QUEUE
                        JoinMemberRemove(joinQueueID);

                        if(callback != null) {
                            callback(DENIED_JOIN_RESULT.NotExistJoinQueue);
                        }
                        break;

                    case -13011: // ALREADY_ACCEPT_JOIN
                        JoinMemberRemove(joinQueueID);

                        // The details are refreshed, and a successful refresh reports
                        // AlreadyAcceptJoin; a failed refresh passes its own result through.
                        DeniedJoin_Step1((result) => {
                            switch(result) {
                            case DENIED_JOIN_RESULT.Ok:
                                if(callback != null) {
                                    callback(DENIED_JOIN_RESULT.AlreadyAcceptJoin);
                                }
                                break;

                            default:
                                if(callback != null) {
                                    callback(result);
                                }
                                break;
                            }
                        });
                        break;

                    default:
                        if(callback != null) {
                            callback(DENIED_JOIN_RESULT.Except);
                        }
                        break;
                    }
                }
            }, (long) MyId, joinQueueID);
        }

        /// <summary>
        /// Same mapping as AcceptJoin_Step1: refresh the details of my fandom and translate the
        /// outcome into a DENIED_JOIN_RESULT.
        /// </summary>
        private static void DeniedJoin_Step1(Action<DENIED_JOIN_RESULT> callback) {
            // 정보 갱신...

            GetInformation((long) MyFandomId, (result, info) => {
                switch(result) {
                case GET_INFORMATION_RESULT.Ok:
                    if(callback != null) {
                        callback(DENIED_JOIN_RESULT.Ok);
                    }
                    break;

                case GET_INFORMATION_RESULT.NotExistFandom:
                    if(callback != null) {
                        callback(DENIED_JOIN_RESULT.NotExistFandom);
                    }
                    break;

                default:
                    if(callback != null) {
                        callback(DENIED_JOIN_RESULT.Except);
                    }
                    break;
                }
            });
        }

        /// <summary>
        /// Outcome of CheckValid. The checks run in the listed order, so no membership wins over a
        /// missing role, which wins over targeting oneself.
        /// </summary>
        private enum VALID_RESULT {
            Ok,
            Unregist,
            PermissionDenied,
            TergetIsSelf
        }

        /// <summary>
        /// Compares roles by enum value, so a required role whose value is greater than MyType is
        /// denied. fanId is compared with my member ObjectID, not my user id, and is skipped when
        /// null.
        /// </summary>
        private static VALID_RESULT CheckValid(FandomMemberType permission = FandomMemberType.MEMBER, long? fanId = null) {
            if(MyId == null) {
                return VALID_RESULT.Unregist;
            }

            if(permission > MyType) {
                return VALID_RESULT.PermissionDenied;
            }

            if(fanId != null && MyId == fanId) {
                return VALID_RESULT.TergetIsSelf;
            }
            return VALID_RESULT.Ok;
        }

        public static void ChangeMaster(long fanId, Action<CHANGE_MASTER_RESULT> callback) {
            // Requires MASTER and a target other than myself; targeting myself is reported as
            // AllocateFailed.
            var valid = CheckValid(FandomMemberType.MASTER, fanId);
            if(valid != VALID_RESULT.Ok) {
                CHANGE_MASTER_RESULT result = CHANGE_MASTER_RESULT.Except;

                switch(valid) {
                case VALID_RESULT.Unregist:
                    result = CHANGE_MASTER_RESULT.Unregist;
                    break;

                case VALID_RESULT.PermissionDenied:
                    result = CHANGE_MASTER_RESULT.PermissionDenied;
                    break;

                case VALID_RESULT.TergetIsSelf:
                    result = CHANGE_MASTER_RESULT.AllocateFailed;
                    break;
                }

                if(callback != null) {
                    callback(result);
                }
                return;
            }

            Fandom.changeMaster((handle) => {
                if(handle.isSucceed) {
                    // 정보는 강제로 바꿔준다...
                    MyFandom.Role = FandomMemberType.MEMBER;

                    FandomInfo info = MyFandomInfo;
                    if(info != null && info.MemberList != null) {
                        foreach(var item in info.MemberList) {
                            if(item.ObjectID == MyId) {
                                item.Role = FandomMemberType.MEMBER;
                            }
                            if(item.ObjectID == fanId) {
                                item.Role = FandomMemberType.MASTER;
                            }
                        }
                    }

                    if(callback != null) {
                        callback(CHANGE_MASTER_RESULT.Ok);
                    }
                }
                else {
                    switch(handle.code) {
                    case -13003: // ALLOCATE_FAILED
                        if(callback != null) {
                            callback(CHANGE_MASTER_RESULT.AllocateFailed);
                        }
                        break;

                    case -13004: // NOT_EXIST_MEMBER
                        if(callback != null) {
                            callback(CHANGE_MASTER_RESULT.NotExistMember);
                        }
                        break;

                    case -13005: // PERMISSION_DENIED
                        if(callback != null) {
                            callback(CHANGE_MASTER_RESULT.PermissionDenied);
                        }
                        break;

                    case -13017: // USER_NOT_FOUND
                        if(callback != null) {
                            callback(CHANGE_MASTER_RESULT.UserNotFound);
                        }
                        break;

                    default:
                        if(callback != null) {
                            callback(CHANGE_MASTER_RESULT.Except);
                        }
                        break;
                    }
                }
            }, (long) MyId, fanId);
        }

        public static void AppointStaff(long fanId, Action<APPOINT_STAFF_RESULT> callback) {
            // Requires MASTER and a target other than myself. A full staff list comes back as
            // -13006; IsAppoint gives the same answer locally from the cached StaffList.
            var valid = CheckValid(FandomMemberType.MASTER, fanId);
            if(valid != VALID_RESULT.Ok) {
                APPOINT_STAFF_RESULT result = APPOINT_STAFF_RESULT.Except;

                switch(valid) {
                case VALID_RESULT.Unregist:
                    result = APPOINT_STAFF_RESULT.Unregist;
                    break;

                case VALID_RESULT.PermissionDenied:
                    result = APPOINT_STAFF_RESULT.PermissionDenied;
                    break;

                case VALID_RESULT.TergetIsSelf:
                    result = APPOINT_STAFF_RESULT.AllocateFailed;
                    break;
                }

                if(callback != null) {
                    callback(result);
                }
                return;
            }

            Fandom.appointStaff((handle) => {
                if(handle.isSucceed) {
                    FandomInfo info = MyFandomInfo;
                    if(info != null) {
                        // SetAppoint also re-sorts and renumbers the cached lists.
                        info.SetAppoint(fanId);
                    }

                    if(callback != null) {
                        callback(APPOINT_STAFF_RESULT.Ok);
                    }
                }
                else {
                    switch(handle.code) {
                    case -13003: // ALLOCATE_FAILED
                        if(callback != null) {
                            callback(APPOINT_STAFF_RESULT.AllocateFailed);
                        }
                        break;

                    case -13005: // PERMISSION_DENIED
                        if(callback != null) {
                            callback(APPOINT_STAFF_RESULT.PermissionDenied);
                        }
                        break;

                    case -13006: // EXCEED_MAX_STAFF
                        if(callback != null) {
                            callback(APPOINT_STAFF_RESULT.ExceedMaxStaff);
                        }
                        break;

                    case -13017: // USER_NOT_FOUND
                        if(callback != null) {
                            callback(APPOINT_STAFF_RESULT.UserNotFound);
                        }
                        break;
                    
                    default:
                        if(callback != null) {
                            callback(APPOINT_STAFF_RESULT.Except);
                        }
                        break;
                    }
                }
            }, fanId);
        }

        public static void DismissalStaff(long fanId, Action<DISMISSAL_STAFF_RESULT> callback) {
            // Requires MASTER and a target other than myself. On success the member returns to
            // MEMBER in the cached lists without a re-fetch.
            var valid = CheckValid(FandomMemberType.MASTER, fanId);
            if(valid != VALID_RESULT.Ok) {
                DISMISSAL_STAFF_RESULT result = DISMISSAL_STAFF_RESULT.Except;

                switch(valid) {
                case VALID_RESULT.Unregist:
                    result = DISMISSAL_STAFF_RESULT.Unregist;
                    break;

                case VALID_RESULT.PermissionDenied:
                    result = DISMISSAL_STAFF_RESULT.PermissionDenied;
                    break;

                case VALID_RESULT.TergetIsSelf:
                    result = DISMISSAL_STAFF_RESULT.AllocateFailed;
                    break;
                }

                if(callback != null) {
                    callback(result);
                }
                return;
            }

            Fandom.dismissalStaff((handle) => {
                if(handle.isSucceed) {
                    FandomInfo info = MyFandomInfo;
                    if(info != null) {
                        info.SetDismissal(fanId);
                    }

                    if(callback != null) {
                        callback(DISMISSAL_STAFF_RESULT.Ok);
                    }
                }
                else {
                    switch(handle.code) {
                    case -13003: // ALLOCATE_FAILED
                        if(callback != null) {
                            callback(DISMISSAL_STAFF_RESULT.AllocateFailed);
                        }
                        break;

                    case -13004: // NOT_EXIST_MEMBER
                        if(callback != null) {
                            callback(DISMISSAL_STAFF_RESULT.NotExistMember);
                        }
                        break;

                    case -13005: // PERMISSION_DENIED
                        if(callback != null) {
                            callback(DISMISSAL_STAFF_RESULT.PermissionDenied);
                        }
                        break;

                    case -13017: // USER_NOT_FOUND
                        if(callback != null) {
                            callback(DISMISSAL_STAFF_RESULT.UserNotFound);
                        }
                        break;
                    
                    default:
                        if(callback != null) {
                            callback(DISMISSAL_STAFF_RESULT.Except);
                        }
                        break;
                    }
                }
            }, (long) MyId, fanId);
        }

        /// <summary>
        /// Requires only a valid membership; a master who tries to leave is refused by the server
        /// with -13012, not locally.
        /// </summary>
        public static void Leave(Action<LEAVE_RESULT> callback) {
            var valid = CheckValid(FandomMemberType.MEMBER);
            if(valid != VALID_RESULT.Ok) {
                LEAVE_RESULT result = LEAVE_RESULT.Except;

                // Any failed check other than Unregist is reported as Except.
                switch(valid) {
                case VALID_RESULT.Unregist:
                    result = LEAVE_RESULT.Unregist;
                    break;
                }

                if(callback != null) {
                    callback(result);
                }
                return;
            }

            Fandom.leave((handle) => {
                if(handle.isSucceed) {
                    ClearMyFandom();

                    if(callback != null) {
                        callback(LEAVE_RESULT.Ok);
                    }
                }
                else {
                    switch(handle.code) {
                    case -13004: // NOT_EXIST_MEMBER
                        ClearMyFandom();

                        if(callback != null) {
                            callback(LEAVE_RESULT.NotExistMember);
                        }
                        break;

                    case -13005: // PERMISSION_DENIED
                        if(callback != null) {
                            callback(LEAVE_RESULT.PermissionDenied);
                        }
                        break;

                    case -13012: // MASTER_CAN_NOT_LEAVE
                        if(callback != null) {
                            callback(LEAVE_RESULT.MasterCanNotLeave);
                        }
                        break;

                    case -13017: // USER_NOT_FOUND
                        if(callback != null) {
                            callback(LEAVE_RESULT.UserNotFound);
                        }
                        break;
                    
                    default:
                        if(callback != null) {
                            callback(LEAVE_RESULT.Except);
                        }
                        break;
                    }
                }
            }, (long) MyId);
        }

        public static void Ban(long fanId, Action<BAN_RESULT> callback) {
            // Requires STAFF or higher, and banning oneself is caught locally as SelfKick. On
            // success the member is removed from the cached lists without a re-fetch.
            var valid = CheckValid(FandomMemberType.STAFF, fanId);
            if(valid != VALID_RESULT.Ok) {
                BAN_RESULT result = BAN_RESULT.Except;

                switch(valid) {
                case VALID_RESULT.Unregist:
                    result = BAN_RESULT.Unregist;
                    break;

                case VALID_RESULT.PermissionDenied:
                    result = BAN_RESULT.PermissionDenied;
                    break;

                case VALID_RESULT.TergetIsSelf:
                    result = BAN_RESULT.SelfKick;
                    break;
                }

                if(callback != null) {
                    callback(result);
                }
                return;
            }

            Fandom.ban((handle) => {
                if(handle.isSucceed) {
                    FandomInfo info = MyFandomInfo;
                    if(info != null) {
                        info.SetBan(fanId);
                    }

                    if(callback != null) {
                        callback(BAN_RESULT.Ok);
                    }
                }
                else {
                    switch(handle.code) {
                    case -13004: // NOT_EXIST_MEMBER
                        if(callback != null) {
                            callback(BAN_RESULT.NotExistMember);
                        }
                        break;

                    case -13005: // PERMISSION_DENIED
                        if(callback != null) {
                            callback(BAN_RESULT.PermissionDenied);
                        }
                        break;

                    case -13012: // MASTER_CAN_NOT_LEAVE
                        if(callback != null) {
                            callback(BAN_RESULT.MasterCanNotLeave);
                        }
                        break;

                    case -13017: // USER_NOT_FOUND
                        if(callback != null) {
                            callback(BAN_RESULT.UserNotFound);
                        }
                        break;
                    
                    default:
                        if(callback != null) {
                            callback(BAN_RESULT.Except);
                        }
                        break;
                    }
                }
            }, (long) MyId, fanId);
        }

        public static void Donate(FandomDonateControl.Data data, Action<DONATE_RESULT> callback) {
            Fandom.donate((handle) => {
                if(handle.isSucceed) {
                    // 개인 성원 포인트를 획득한 수량으로 치환해준다...
                    int count = (int)(data.Quantity + data.BonusQuantity);
                
                    // 마스터 금액 차감...
                    switch(data.PaymentType) {
                    // PaymentType 0 pays in rhythm points and 1 in diamonds; any other value
                    // leaves both balances unchanged locally.
                    case 0:
                        UserControl.RhythmPoint -= data.Price;
                        ObserverMap.NotifyObservers(ObservePattern.RhythmPoint, data.Price);
                        break;

                    case 1:
                        UserControl.Diamond -= data.Price;
                        ObserverMap.NotifyObservers(ObservePattern.Diamond, data.Price);
                        break;
                    }

                    // My personal fandom points and my cached membership total both grow by
                    // quantity plus bonus; for example quantity 10 with bonus 2 adds 12 to each.
                    UserControl.FandomPoint += count;
                    UserControl.LastDonateMs = TimeControl.CurrentTimeMs;

                    MyFandom.Point += count;

                    // The fandom details are re-fetched so that MyFandomInfo is rebuilt from the
                    // server before Ok is reported.
                    Donate_Step1((result) => {
                        if(callback != null) {
                            callback(result);
                        }
                    });
                }
                else {
                    switch(handle.code) {
                    case -6001: // NOT_ENOUGH_DIAMOND
                        if(callback != null) {
                            callback(DONATE_RESULT.DiamondShortage);
                        }
                        break;

                    case -6004: // NOT_ENOUGH_RHYTHM_POINT
                        if(callback != null) {
                            callback(DONATE_RESULT.RhythmPointShortage);
                        }
                        break;

                    case -13004: // NOT_EXIST_MEMBER
                        if(callback != null) {
                            callback(DONATE_RESULT.NotExistMember);
                        }
                        break;

                    case -13013: // DONATE_FREQUENCY_EXCESS
                        if(callback != null) {
                            callback(DONATE_RESULT.DonateFrequencyExcess);
                        }
                        break;

                    default:
                        if(callback != null) {
                            callback(DONATE_RESULT.Except);
                        }
                        break;
                    }
                }
            }, (long) MyId, data.Code, VersionControl.VersionString, LoginControl.ChannelId, LoginControl.ChannelIdNumber);
        }

        /// <summary>
        /// Translates the refresh outcome: Ok, NotExistFandom, or Except for any other failure.
        /// </summary>
        private static void Donate_Step1(Action<DONATE_RESULT> callback) {
            GetInformation((long) MyFandomId, (result, info) => {
                switch(result) {
                case GET_INFORMATION_RESULT.Ok:
                    if(callback != null) {
                        callback(DONATE_RESULT.Ok);
                    }
                    break;

                case GET_INFORMATION_RESULT.NotExistFandom:
                    if(callback != null) {
                        callback(DONATE_RESULT.NotExistFandom);
                    }
                    break;

                default:
                    if(callback != null) {
                        callback(DONATE_RESULT.Except);
                    }
                    break;
                }
            });
        }

        /// <summary>
        /// Like Donate, runs no local checks and needs a valid membership for the MyId cast;
        /// success also spends one of today's cheers.
        /// </summary>
        public static void Cheer(FandomCheerControl.Data data, Action<CHEER_RESULT> callback) {
            Fandom.cheer((handle) => {
                if(handle.isSucceed) {
                    // 개인 성원 포인트를 획득한 수량으로 치환해준다...
                    int count = (int)(data.Quantity + data.BonusQuantity);

                    // 마스터 금액 차감...
                    switch(data.PaymentType) {
                    // FLOWER is paid in rhythm points, FAN_LETTER and HEART in diamonds; any other
                    // type leaves the balances unchanged locally.
                    case CheerType.FLOWER:
                        UserControl.RhythmPoint -= data.Price;
                        ObserverMap.NotifyObservers(ObservePattern.RhythmPoint, data.Price);
                        break;

                    case CheerType.FAN_LETTER:
                        UserControl.Diamond -= data.Price;
                        ObserverMap.NotifyObservers(ObservePattern.Diamond, data.Price);
                        break;
                        
                    case CheerType.HEART:
                        UserControl.Diamond -= data.Price;
                        ObserverMap.NotifyObservers(ObservePattern.Diamond, data.Price);
                        break;
                    }

                    UserControl.FandomPoint += count;
                    UserControl.LastCheerMs = TimeControl.CurrentTimeMs;

                    // Raising CheerCount lowers RemainingCheerCount by one for the rest of the
                    // day.
                    UserControl.CheerCount ++;

                    MyFandom.Point += count;

                    Cheer_Step1((result) => {
                        if(callback != null) {
                            callback(result);
                        }
                    });
                }
                else {
                    switch(handle.code) {
                    case -6001: // NOT_ENOUGH_DIAMOND
                        if(callback != null) {
                            callback(CHEER_RESULT.DiamondShortage);
                        }
                        break;

                    case -6004: // NOT_ENOUGH_RHYTHM_POINT
                        if(callback != null) {
                            callback(CHEER_RESULT.RhythmPointShortage);
                        }
                        break;

                    case -13004: // NOT_EXIST_MEMBER
                        if(callback != null) {
                            callback(CHEER_RESULT.NotExistMember);
                        }
                        break;

                    case -13014: // CHEER_FREQUENCY_EXCESS
                        if(callback != null) {
                            callback(CHEER_RESULT.CheerFrequencyExcess);
                        }
                        break;

                    default:
                        if(callback != null) {
                            callback(CHEER_RESULT.Except);
                        }
                        break;
                    }
                }
            }, (long) MyId, data.Code, VersionControl.VersionString, LoginControl.ChannelId, LoginControl.ChannelIdNumber);
        }

        /// <summary>
        /// Translates the refresh outcome for a cheer: Ok, NotExistFandom, or Except for any other
        /// failure.
        /// </summary>
        private static void Cheer_Step1(Action<CHEER_RESULT> callback) {
            GetInformation((long) MyFandomId, (result, info) => {
                switch(result) {
                case GET_INFORMATION_RESULT.Ok:
                    if(callback != null) {
                        callback(CHEER_RESULT.Ok);
                    }
                    break;

                case GET_INFORMATION_RESULT.NotExistFandom:
                    if(callback != null) {
                        callback(CHEER_RESULT.NotExistFandom);
                    }
                    break;

                default:
                    if(callback != null) {
                        callback(CHEER_RESULT.Except);
                    }
                    break;
                }
            });
        }

        /// <summary>
        /// Spends fandom points on a store item without re-fetching the fandom details. On failure
        /// the provide list is null, so callers should read it only on Ok.
        /// </summary>
        public static void Buy(FandomStoreControl.Data data, Action<BUY_RESULT, List<ProvideControl.Provide>> callback) {
            Fandom.buy((handle, recents) => {
                if(handle.isSucceed) {
                    // Fandom Point 차감...
                    UserControl.FandomPoint -= data.Price;

                    // Items granted by the server are converted through ProvideControl before
                    // being passed to the callback.
                    var providelist = ProvideControl.CreateList(recents);

                    if(callback != null) {
                        callback(BUY_RESULT.Ok, providelist);
                    }
                }
                else {
                    switch(handle.code) {
                    case -6016: // NOT_ENOUGH_FANDOM_POINT
                        if(callback != null) {
                            callback(BUY_RESULT.FandomPointShortage, null);
                        }
                        break;

                    default:
                        if(callback != null) {
                            callback(BUY_RESULT.Except, null);
                        }
                        break;
                    }
                }
            }, data.Code, VersionControl.VersionString, LoginControl.ChannelId, LoginControl.ChannelIdNumber);
        }

        public enum GET_JOIN_QUEUE_LIST_RESULT {
            Ok,
            Except
        }
        
        public enum GET_MY_JOIN_QUEUE_LIST_RESULT {
            Ok,
            Except
        }
        
        /// <summary>
        /// EmptyFandom and I_Was_Kicked_Out both come from server code -13004; which one is
        /// reported depends on whether a valid membership was cached.
        /// </summary>
        public enum GET_MY_FANDOM_RESULT {
            Ok,
            Except,
            EmptyFandom,
            I_Was_Kicked_Out,
            PermissionDenied
        }
        
        public enum GET_INFORMATION_RESULT {
            Ok,
            Except,
            NotExistFandom
        }
        
        /// <summary>
        /// Ok means a full page arrived and more may follow, OkEnd means a final page of fewer than
        /// 20, and Empty means no rows at all.
        /// </summary>
        public enum SEARCH_RESULT {
            Ok,
            Except,
            OkEnd,
            Empty
        }
        
        public enum GET_LIST_RESULT {
            Ok,
            Except,
            OkEnd,
            Empty
        }

        public enum IS_AVAILABLE_NAME_RESULT {
            Ok,
            Except,
            BadFandomName,
            DuplicateFandomName
        }
        
        public enum CREATE_RESULT {
            Ok,
            Except,
            NotEnoughDiamond,
            DuplicateFandomName,
            AleadyJoinFandom
        }

        public enum MODIFY_MESSAGE_RESULT {
            Ok,
            Except,
            Unregist,
            NotExistMember,
            PermissionDenied,
            NotExistFandom
        }

        public enum JOIN_RESULT {
            Ok,
            Except,
            AlreadyJoinFandom,
            NotExistFandom,
            ExceedDailyMaxJoinRequest,
            ReJoinTermLimit,
            DuplicateJoinRequest,
            JoinWaitExceed
        }

        public enum ACCEPT_JOIN_RESULT {
            Ok,
            Except,
            Unregist,
            AlreadyJoinFandom,
            NotExistMember,
            PermissionDenied,
            NotExistFandom,
            ExceedMaxMember,
            NotExistJoinQueue,
            AlreadyAcceptJoin,
            AlreadyOtherFandomJoin
        }

        public enum DENIED_JOIN_RESULT {
            Ok,
            Except,
            Unregist,
            NotExistMember,
            PermissionDenied,
            NotExistFandom,
            NotExistJoinQueue,
            AlreadyAcceptJoin
        }
        
        public enum CHANGE_MASTER_RESULT {
            Ok,
            Except,
            Unregist,
            AllocateFailed,
            NotExistMember,
            PermissionDenied,
            UserNotFound
        }

        public enum APPOINT_STAFF_RESULT {
            Ok,
            Except,
            Unregist,
            AllocateFailed,
            PermissionDenied,
            ExceedMaxStaff,
            UserNotFound
        }

        public enum DISMISSAL_STAFF_RESULT {
            Ok,
            Except,
            Unregist,
            AllocateFailed,
            NotExistMember,
            PermissionDenied,
            UserNotFound
        }

        public enum LEAVE_RESULT {
            Ok,
            Except,
            Unregist,
            NotExistMember,
            PermissionDenied,
            MasterCanNotLeave,
            UserNotFound
        }

        public enum BAN_RESULT {
            Ok,
            Except,
            Unregist,
            SelfKick,
            NotExistMember,
            PermissionDenied,
            MasterCanNotLeave,
            UserNotFound
        }

        public enum DONATE_RESULT {
            Ok,
            Except,
            DiamondShortage,
            RhythmPointShortage,
            NotExistMember,
            NotExistFandom,
            DonateFrequencyExcess
        }

        public enum CHEER_RESULT {
            Ok,
            Except,
            DiamondShortage,
            RhythmPointShortage,
            NotExistMember,
            NotExistFandom,
            CheerFrequencyExcess
        }

        public enum BUY_RESULT {
            Ok,
            Except,
            FandomPointShortage,
            NotExistFandom,
            UserNotFound
        }

        /// <summary>
        /// Wraps a server group record. Level and TargetExp are computed once in the constructor
        /// from the accrued exp; the rest read the record on every access.
        /// </summary>
        public class GroupInfo {
            private FandomGroup Raw;

            public GroupInfo(FandomGroup raw) {
                Raw = raw;
                // Level must be set before TargetExp, because the target is looked up from the
                // clamped level, and the Level setter also loads LevelRaw.
                Level = FandomLevelControl.GetLevel(raw.exp);
                TargetExp = FandomLevelControl.GetTargetExp(Level);
            }

            public long ObjectID {
                get { return Raw.objectID; }
            }

            public string Name {
                get { return Raw.name; }
            }

            private int _level;
            public int Level {
                get { return _level; }
                // Clamps to MaxFandomLevel and refreshes LevelRaw, which Exp and MaxMember read.
                // Example: a computed level 12 with a cap of 10 stores 10.
                set {
                    _level = value;
                    if(_level > FandomControl.MaxFandomLevel) {
                        _level = FandomControl.MaxFandomLevel;
                    }
                    
                    LevelRaw = FandomLevelControl.Find(_level);
                }
            }

            public int AccrueExp {
                get { return Raw.exp; }
            }

            /// <summary>
            /// Progress inside the current level: accrued exp minus the level's starting exp, so
            /// 1500 accrued at a level starting at 1000 gives 500.
            /// </summary>
            public int Exp {
                get { return Raw.exp - LevelRaw.Exp; }
            }

            public short GroupID {
                get { return Raw.groupID; }
            }

            public short CurrentMember {
                get { return Raw.currentMember; }
            }

            /// <summary>
            /// A null or empty stored message reads as the localized default text; the setter
            /// always writes the raw record.
            /// </summary>
            public string Message {
                get {
                    string msg = Raw.message;
                    if(string.IsNullOrEmpty(msg) == true) {
                        msg = LocaleControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_DEFAULT_MESSAGE);
                    }
                    return msg;
                }

                set {
                    Raw.message = value;
                }
            }

            private int _targetExp;
            public int TargetExp {
                get { return _targetExp; }
                set { _targetExp = value; }
            }

            public short MaxMember {
                get { return LevelRaw.MaxMember; }
            }

            private FandomLevelControl.Data LevelRaw;

            /// <summary>
            /// Example: Exp 500 with TargetExp 2000 gives 0.25. With float division a TargetExp of
            /// 0 yields Infinity or NaN instead of throwing.
            /// </summary>
            public float ExpProgress {
                get { return (float)Exp / (float)TargetExp; }
            }

            public bool IsMaxLevel {
                get { return FandomControl.MaxFandomLevel <= Level; }
            }
        }

        /// <summary>
        /// Wraps one join request sent to my fandom. Subscriptions are copied once, while IsSpecial
        /// and IsSuper are evaluated against the current time on every read.
        /// </summary>
        public class JoinMember {
            private FandomJoinQueue Raw;
            private List<UserSubscribe> SubscribeList;

            public JoinMember(FandomJoinQueue raw) {
                Raw = raw;

                SubscribeList = new List<UserSubscribe>();
                // raw.user must be non-null here; a missing or empty subscription array leaves the
                // list empty.
                if(raw.user.subscribe != null && 0 < raw.user.subscribe.Length) {
                    foreach(var rawSub in raw.user.subscribe) {
                        SubscribeList.Add(new UserSubscribe(rawSub));
                    }
                }
            }

            public long ObjectID {
                get { return Raw.objectID; }
            }

            /// <summary>
            /// createAt is nullable milliseconds; a missing value maps to SystemExtension.DateNone,
            /// which then takes part in the sort like any other time.
            /// </summary>
            public DateTime CreateTime {
                get {
                    if(Raw.createAt != null) {
                        return ((long) Raw.createAt).MsToDateTime();
                    }
                    return SystemExtension.DateNone;
                }
            }

            public long UserObjectID {
                get { return Raw.user.objectID; }
            }

            public string Name {
                get { return Raw.user.nickname; }
            }

            /// <summary>
            /// -1 stands for no profile image.
            /// </summary>
            public short ProfileArtistCode {
                get {
                    if(Raw.user.profileImage != null) {
                        return (short) Raw.user.profileImage;
                    }
                    return -1;
                }
            }

            public bool IsSpecial {
                get {
                    DateTime nowTime = TimeControl.CurrentTime;
                    var subscribe = UserSubscribe.FindSubscribe(SubscribeList, SubscribeType.SPECIAL, nowTime);
                    return subscribe != null;
                }
            }

            public bool IsSuper {
                get {
                    DateTime nowTime = TimeControl.CurrentTime;
                    var subscribe = UserSubscribe.FindSubscribe(SubscribeList, SubscribeType.SUPER, nowTime);
                    return subscribe != null;
                }
            }

            /// <summary>
            /// Set by UpdateDisplayJoinMemberList, where 1 is the newest request.
            /// </summary>
            public int NumberCount { get; set; }
        }

        /// <summary>
        /// My own pending request. ObjectID returns the fandom id, not the request id, which
        /// matches the MyJoinQueueMap key.
        /// </summary>
        public class JoinQueueInfo {
            private MyJoinQueue Raw;

            public JoinQueueInfo(MyJoinQueue raw) {
                Raw = raw;
            }

            /// <summary>
            /// A missing createdAt maps to SystemExtension.DateNone, which decides the comparison
            /// when OpenMyJoinQueueList keeps the latest request.
            /// </summary>
            public DateTime CreateTime {
                get {
                    if(Raw.createdAt != null) {
                        return ((long) Raw.createdAt).MsToDateTime();
                    }
                    return SystemExtension.DateNone;
                }
            }

            public long ObjectID {
                get { return Raw.fandomObjectID; }
            }

            public FandomJoinStatus Status {
                get { return Raw.status; }
            }
        }

        /// <summary>
        /// Wraps one member record. A null record is allowed and makes IsValid false, and Clear
        /// sets it back to null; the record-based getters then throw NullReferenceException, while
        /// the subscription flags and NumberCount still work.
        /// </summary>
        public class MemberInfo {
            private FandomMember Raw;
            private List<UserSubscribe> SubscribeList;


            public MemberInfo(FandomMember raw) {
                Raw = raw;
                SubscribeList = new List<UserSubscribe>();
                // Every link is null-checked, so a member without user data still builds with an
                // empty subscription list.
                if(raw != null && raw.user != null && raw.user.subscribe != null) {
                    foreach(var rawSub in raw.user.subscribe) {
                        SubscribeList.Add(new UserSubscribe(rawSub));
                    }
                }
            }

            public bool IsValid {
                get { return Raw != null; }
            }

            public long ObjectID {
                get { return Raw.objectID; }
            }

            public long UserObjectID {
                get { return Raw.owner; }
            }

            public long FandomID {
                get { return Raw.fandomObjectID; }
            }

            /// <summary>
            /// The setter writes straight into the raw record, so role changes made here are seen
            /// by every holder of that record.
            /// </summary>
            public FandomMemberType Role {
                get { return Raw.role; }
                set { Raw.role = value; }
            }

            public int RoleValue {
                get { return (int) Role; }
            }

            /// <summary>
            /// Returns null for any role other than MEMBER, STAFF and MASTER.
            /// </summary>
            public string RoleText {
                get {
                    string role = null;
                    switch(Role) {
                    case FandomMemberType.MEMBER:
                        role = LocaleControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_ROLE_MEMBER);
                        break;
                    case FandomMemberType.STAFF:
                        role = LocaleControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_ROLE_STAFF);
                        break;
                    case FandomMemberType.MASTER:
                        role = LocaleControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_ROLE_MASTER);
                        break;
                    }
                    return role;
                }
            }

            /// <summary>
            /// The setter writes the raw record, so Donate and Cheer adjust the cached total
            /// without a re-fetch.
            /// </summary>
            public int Point {
                get { return Raw.accumFandomPoint; }
                set { Raw.accumFandomPoint = value; }
            }

            public string Name {
                get { return Raw.user.nickname; }
            }

            public short ProfileArtistCode {
                get {
                    if(Raw.user.profileImage != null) {
                        return (short) Raw.user.profileImage;
                    }
                    return -1;
                }
            }

            public bool IsSpecial {
                get {
                    DateTime nowTime = TimeControl.CurrentTime;
                    var subscribe = UserSubscribe.FindSubscribe(SubscribeList, SubscribeType.SPECIAL, nowTime);
                    return subscribe != null;
                }
            }

            public bool IsSuper {
                get {
                    DateTime nowTime = TimeControl.CurrentTime;
                    var subscribe = UserSubscribe.FindSubscribe(SubscribeList, SubscribeType.SUPER, nowTime);
                    return subscribe != null;
                }
            }

            /// <summary>
            /// Position among plain members, set by FandomInfo.UpdateList; it stays 0 until that
            /// runs.
            /// </summary>
            public int NumberCount { get; set; }

            public void Clear() {
                Raw = null;
            }
        }

        /// <summary>
        /// Details of one fandom: the group plus its members, with StaffList holding the same
        /// MemberInfo objects as MemberList, never copies.
        /// </summary>
        public class FandomInfo {
            /// <summary>
            /// Only STAFF members go into StaffList, so the master appears only in MemberList.
            /// </summary>
            public FandomInfo(FandomGroup group, List<FandomMember> list) {
                Group = new GroupInfo(group);

                MemberList = new List<MemberInfo>();
                StaffList = new List<MemberInfo>();
                foreach(var raw in list) {
                    MemberInfo member = new MemberInfo(raw);
                    MemberList.Add(member);

                    if(member.Role == FandomMemberType.STAFF) {
                        StaffList.Add(member);
                    }
                }
                // Ranks both lists once every member has been added.
                UpdateList();
            }

            /// <summary>
            /// Used after creation with only the creator known; no ranking is done, so NumberCount
            /// stays 0.
            /// </summary>
            public FandomInfo(FandomGroup group, FandomMember member) {
                Group = new GroupInfo(group);

                MemberList = new List<MemberInfo>();
                StaffList = new List<MemberInfo>();
                MemberList.Add(new MemberInfo(member));
            }

            public GroupInfo Group {
                get;
                private set;
            }

            public List<MemberInfo> MemberList {
                get;
                private set;
            }

            public List<MemberInfo> StaffList {
                get;
                private set;
            }

            /// <summary>
            /// True while the cached staff count is below MaxFandomStaff; with a limit of 3 and 3
            /// staff it is false.
            /// </summary>
            public bool IsAppoint {
                get { return StaffList.Count < FandomControl.MaxFandomStaff; }
            }

            /// <summary>
            /// An unknown fanID changes nothing but a re-sort; a found member becomes STAFF, joins
            /// StaffList and is re-ranked.
            /// </summary>
            public void SetAppoint(long fanID) {
                if(MemberList != null) {
                    foreach(MemberInfo member in MemberList) {
                        if(member.ObjectID == fanID) {
                            member.Role = FandomMemberType.STAFF;
                            StaffList.Add(member);
                            break;
                        }
                    }
                }

                UpdateList();
            }

            /// <summary>
            /// A found member goes back to MEMBER and leaves StaffList, then both lists are
            /// re-ranked and the member receives a number again.
            /// </summary>
            public void SetDismissal(long fanID) {
                if(MemberList != null) {
                    foreach(MemberInfo member in MemberList) {
                        if(member.ObjectID == fanID) {
                            member.Role = FandomMemberType.MEMBER;
                            StaffList.Remove(member);
                            break;
                        }
                    }
                }

                UpdateList();
            }

            /// <summary>
            /// Removes the first match from each list by member ObjectID. StaffList is searched on
            /// its own because the same MemberInfo object sits in both lists.
            /// </summary>
            public void SetBan(long fanID) {
                // Remove From Member List
                if(MemberList != null) {
                    for(int i = 0;i < MemberList.Count;i ++) {
                        MemberInfo member = MemberList[i];
                        if(member.ObjectID == fanID) {
                            MemberList.RemoveAt(i);
                            break;
                        }
                    }

                    // Remove From Staff List
                    for(int i = 0;i < StaffList.Count;i ++) {
                        MemberInfo staff = StaffList[i];
                        if(staff.ObjectID == fanID) {
                            StaffList.RemoveAt(i);
                            break;
                        }
                    }
                }

                UpdateList();
            }

            /// <summary>
            /// Numbers only MEMBER-role entries, 1 upward in sorted order; staff and master keep
            /// their earlier NumberCount. Example: a master, one staff and members with 90 and 40
            /// points give the two members numbers 1 and 2.
            /// </summary>
            private void UpdateList() {
                MemberList.Sort(Compare);
                StaffList.Sort(Compare);

                int count = 0;
                foreach(var member in MemberList) {
                    if(member.Role == FandomMemberType.MEMBER) {
                        member.NumberCount = ++ count;

                        // NumberCount 업데이트
                        if(member.ObjectID == FandomControl.MyId) {
                            // MyFandom is a separate object from my entry in MemberList, so my
                            // number is copied across by matching ObjectID.
                            MemberInfo my = FandomControl.MyFandom;
                            if(my != null && my.IsValid) {
                                my.NumberCount = count;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Higher role value first, then higher Point, then Name ascending; two staff with 300
            /// and 200 points order 300 first, and equal points fall back to the name.
            /// </summary>
            private int Compare(MemberInfo l, MemberInfo r) {
                return l.Role < r.Role      ?  1 :
                       l.Role > r.Role      ? -1 :
                       l.Point < r.Point    ?  1 :
                       l.Point > r.Point    ? -1 :
                       l.Name.CompareTo(r.Name);
            }
        }
    }
}
