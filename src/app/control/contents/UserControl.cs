/*
 * Holds the logged-in player's account state in static members and keeps it in step with the
 * server and the UI. Open stores the Player, opens per-account storages and dependent controls,
 * and Close tears them down again. Between those calls IsOpened is true and most getters read Me;
 * otherwise they return defaults. Setters write into Me and raise ObserverMap events. The request
 * methods call Account, update local state through those setters on success, and map the result
 * codes to small enums for the caller's callback. Subscriptions, time-based headphone recharge, a
 * nickname-keyed cache of other users and per-account PlayerPrefs access are kept alongside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using com.quaretra.superstar;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
    /// <summary>
    /// Every member is static, so there is one account state per process, and Open and Close bound
    /// its lifetime.
    /// </summary>
    public class UserControl
    {
        /// <summary>
        /// The Define.VIEW_EVENT values this control notifies.
        /// </summary>
        public static class EVENT
        {
            public const int USER_OPEN = (int)Define.VIEW_EVENT.User;
            public const int USER_NICKNAME_CHANGED = (int)Define.VIEW_EVENT.Nickname;
            public const int USER_NICKNAME_CHANGER = (int)Define.VIEW_EVENT.NicknameChanger;
            public const int USER_STARS = (int)Define.VIEW_EVENT.CollectStars;
            public const int CURRENCY_USED_BY_NICKNAME = (int)Define.VIEW_EVENT.EventConsumeDiamond;
            public const int USER_SUBSCRIBE_EXPIRED = (int)Define.VIEW_EVENT.SubscribeExpired;
            public const int USER_SUBSCRIBE = (int)Define.VIEW_EVENT.Subscribe;
            /// <summary>
            /// Shares its value with USER_SUBSCRIBE_EXPIRED, so observers receive the same event
            /// number for either constant.
            /// </summary>
            public const int USER_SUBSCRIBE_REMOVED = (int)Define.VIEW_EVENT.SubscribeExpired;
            public const int USER_LANGUAGE_CHANGED = (int)Define.VIEW_EVENT.Language;
            public const int USER_PROFILE_IMAGE = (int)Define.VIEW_EVENT.ProfileImage;
            public const int USER_TUTORIAL_STEP = (int)Define.VIEW_EVENT.TutorialStep;
            public const int USER_HEADPHONE = (int)Define.VIEW_EVENT.Headphone;
            public const int USER_RHYTHM_POINT = (int)Define.VIEW_EVENT.RhythmPoint;
            public const int USER_DIAMOND = (int)Define.VIEW_EVENT.Diamond;
            public const int USER_CARD_INVEN_EXPAND_COUNT = (int)Define.VIEW_EVENT.CardInvenExpand;
            public const int MY_CARD_INVEN_MAX_COUNT = (int)Define.VIEW_EVENT.CardMaxCount;
            public const int USER_EXP = (int)Define.VIEW_EVENT.Exp;
            public const int USER_LEVEL = (int)Define.VIEW_EVENT.Level;
            public const int USER_HEADPHONE_REMAINING_TIME = (int)Define.VIEW_EVENT.HeadphoneTime;
        }

        private const string CLASSNAME = "UserControl";

      //---------------Value by server-------------//
        //닉네임 변경에 필요한 최소 다이아 갯수(보통 때),싸게 판매할 수 있지만, 비싸게는 안판다.
        public static int NicknameChangeDiamondCost = 50;
        //인벤토리 확장 최대 카운트
        public static int MaxCardInvenExpandCount = 300;
      //---------------Value by server-------------//

        //server에서 어느 정도 보장해도, 혹시 모를 사용자가 바이너리에서 bypass해서 끼어드는 것에 대해
        //client가 최소한의 방어를 해야한다.(어뷰징 방지)
        public static int MaxLevel = 99;    //maximal level
        /// <summary>
        /// Cap for time-based recharge. UpdateHeadphone adds headphones only while the count is
        /// below it, and UseHeadphone restarts the charge clock when spending from exactly this
        /// value.
        /// </summary>
        public static int MaxRechagableHeadphone = 5;
        /// <summary>
        /// Recharge interval in milliseconds: 5 times TimeControl's per-second and per-minute
        /// factors. UpdateHeadphone grants one headphone for each full interval that has passed.
        /// </summary>
        public static long HeadphoneChargeTermMs = 5 * TimeControl.MILLISECONDS_PER_S * TimeControl.SECONDS_PER_MINUTE;
        public static bool IsOpened
        {
            // A non-null Me is the single signal of an open session; Close clears Me first, so
            // everything gated on IsOpened sees the session as ended.
            get { return null != Me; }
        }

        /// <summary>
        /// Close runs first, so reopening with another player disposes the previous account's
        /// storages and controls. Me must be assigned before the dependent controls open and before
        /// UpdateHeadphone, which returns early while IsOpened is false.
        /// </summary>
        public static void Open(Player player)
        {
            Close();

            Me = player;
            SubscribeList = new List<UserSubscribe>( 8 ) ;

            // The three storages are tagged "Account" so Close can dispose them together through
            // DisposeMap. Records are keyed by musicID, and cards and messages by objectID.
            Storage<short, Record>.Open(null, delegate(Record v)
            {
                return v.musicID;
            }, "Account");
            Storage<long, Card>.Open(null, delegate(Card v)
            {
                return v.objectID;
            }, "Account");
            Storage<long, Message>.Open(null, delegate(Message v)
            {
                return v.objectID;
            }, "Account");

            ProvideControl.Open();
            FandomControl.Open();
            MusicRankingControl.Open();
            TutorialControl.Open();

            // Brings the headphone count up to date with the recharge time already stored on the
            // player.
            UpdateHeadphone();

            // Observers of USER_OPEN receive it on both Open and Close and can tell the two apart
            // through IsOpened.
            ObserverMap.NotifyObservers(EVENT.USER_OPEN, null);
        } //function

        /// <summary>
        /// Does nothing when no session is open. Me is cleared before the dependent controls close,
        /// so code they run already sees IsOpened as false.
        /// </summary>
        public static void Close()
        {
            if( IsOpened ) {
                Me = null;

                TutorialControl.Close();
                MusicRankingControl.Close();
                InventoryControl.Close();
                FandomControl.Close();
                ProvideControl.Close();
                // Disposes the storages that Open registered under the "Account" tag.
                DisposeMap.DisposeAllByTag("Account");

                // The property setter only writes while a session is open, so the backing field is
                // reset directly here.
                HeadphoneRemainingTimeMs_ = -1;

                ObserverMap.NotifyObservers(EVENT.USER_OPEN, null);

                // Both collections are null after Close until the next Open or UpdateMyEffects
                // creates them again.
                AvaliableBeginnerProducts = null;
                SubscribeList = null;
            }
        } //function

      /**
       * Singleton
       */
        public static Player Me { get; private set; }

        /// <summary>
        /// 스페셜 멤버 여부
        /// </summary>
        public static bool IsSpecial
        {
            // Goes through FindSubscribe, so reading it can remove an expired special entry and
            // raise USER_SUBSCRIBE_EXPIRED. It needs SubscribeList, which exists only between Open
            // and Close.
            get { return null != FindSubscribe(SubscribeType.SPECIAL); }
        }

        /// <summary>
        /// 슈퍼 멤버 여부
        /// </summary>
        public static bool IsSuper
        {
            get { return null != FindSubscribe(SubscribeType.SUPER); }
        }

      /**
       * property
       */
        public static long ObjectID
        {
            // Reads -1 when no session is open.
            get { return IsOpened ? Me.objectID : -1L; }
        }

        public static DateTime LastLoginTime
        {
            get { return IsOpened ? Me.lastLogin.MsToDateTime() : SystemExtension.DateNone; }
        }

        /// <summary>
        /// Reads empty when closed. Writes are ignored without a session and otherwise raise
        /// USER_NICKNAME_CHANGED; the counters below follow the same pattern with 0 as the closed
        /// value.
        /// </summary>
        public static string Nickname
        {
            get { return IsOpened ? Me.nickname : string.Empty; }
            set
            {
                if( IsOpened )
                {
                    Me.nickname = value;
                    ObserverMap.NotifyObservers(EVENT.USER_NICKNAME_CHANGED, null);
                }
            }
        }

        public static int NicknameChanger
        {
            get { return IsOpened ? Me.nicknameChanger : 0; }
            set
            {
                if(IsOpened)
                {
                    Me.nicknameChanger = value;
                    ObserverMap.NotifyObservers(EVENT.USER_NICKNAME_CHANGER, null);
                }
            }
        }

        public static int Stars
        {
            get { return IsOpened ? Me.collectStars : 0; }
            set
            {
                if(IsOpened)
                {
                    Me.collectStars = value;
                    ObserverMap.NotifyObservers(EVENT.USER_STARS, null);
                }
            }
        }

        /// <summary>
        /// Asks the server whether the nickname may be used, without changing anything locally. A
        /// succeeded handle maps to Ok, DUPLICATED_NICKNAME to Duplicated, INVALID to BadNickname
        /// and any other code to Except. With no session the callback gets NotLogin at once and no
        /// request is sent; a null callback is allowed.
        /// </summary>
        public static void ValidNickname(string nickname, Action<VALID_NICKNNAME_RESULT> callback)
        {
            if( IsOpened )
            {
                Account.validNickname(delegate(Client.NetworkHandler handle)
                {
                    if( handle.isSucceed )
                    {
                        if( null != callback ) {
                            callback(VALID_NICKNNAME_RESULT.Ok);
                        }
                    }
                    else
                    {
                        switch( handle.code )
                        {
                            case (int)RESULT_CODE_SERVER.DUPLICATED_NICKNAME:
                                if( null != callback ) {
                                    callback(VALID_NICKNNAME_RESULT.Duplicated);
                                }
                                break;

                            case (int)RESULT_CODE_SERVER.INVALID:
                                if( null != callback ) {
                                    callback(VALID_NICKNNAME_RESULT.BadNickname);
                                }
                                break;

                            default:
                                if( null != callback ) {
                                    callback(VALID_NICKNNAME_RESULT.Except);
                                }
                                break;
                        } //switch
                    }
                }, nickname);
            }
            else
            {
                if( null != callback ) {
                    callback(VALID_NICKNNAME_RESULT.NotLogin);
                }
            }
        } //function

        /// <summary>
        /// On success the local nickname is updated and the change is paid for locally, using a
        /// free change from NicknameChanger first and diamonds only when none is left. Example:
        /// with NicknameChanger 1 it drops to 0 and Diamond is untouched; with NicknameChanger 0,
        /// Diamond 120 and cost 50, Diamond becomes 70.
        /// </summary>
        public static void ChangeNickname(string nickname, Action<CHANGE_NICKNNAME_RESULT> callback)
        {
            if( IsOpened ) {
                Account.changeNickname(delegate(Client.NetworkHandler handle)
                {
                    if( handle.isSucceed ) {
                        Nickname = nickname;

                        if(0 < NicknameChanger) {
                            NicknameChanger--;
                        }
                        else {
                            int cost = NicknameChangeDiamondCost;
                            Diamond -= cost;

                            // The event payload is the number of diamonds spent, not the new
                            // balance.
                            ObserverMap.NotifyObservers(EVENT.CURRENCY_USED_BY_NICKNAME, cost);
                        }

                        if( null != callback ) {
                            callback(CHANGE_NICKNNAME_RESULT.Ok);
                        }
                    } else {
                        switch( handle.code ) {
                            case (int)RESULT_CODE_SERVER.DUPLICATED_NICKNAME:
                                if( null != callback ) {
                                    callback(CHANGE_NICKNNAME_RESULT.Duplicated);
                                }
                                break;

                            case (int)RESULT_CODE_SERVER.INVALID:
                                if( null != callback ) {
                                    callback(CHANGE_NICKNNAME_RESULT.BadNickname);
                                }
                            break;

                            default:
                                if( null != callback ) {
                                    callback(CHANGE_NICKNNAME_RESULT.Except);
                                }
                            break;
                        } //switch
                    }
                }, VersionControl.VersionString, LoginControl.ChannelId, LoginControl.ChannelIdNumber, nickname);
            } else {
                if( null != callback ) {
                    callback(CHANGE_NICKNNAME_RESULT.NotLogin);
                }
            }
        } //function

        public enum VALID_NICKNNAME_RESULT
        { Ok = 0
        , Duplicated = 1
        , BadNickname = 2
        , NotLogin = 3
        , Except = 4
        }

        public enum CHANGE_NICKNNAME_RESULT
        { Ok = 0
        , Duplicated = 1
        , BadNickname = 2
        , NotLogin = 3
        , Except = 4
        }

        /// <summary>
        /// Codes of limited packages that the server reports as still available. UpdateMyEffects
        /// replaces the set with an empty one and fills it, and Close sets it to null.
        /// </summary>
        public static HashSet<short> AvaliableBeginnerProducts { get; private set; }

        //나의 효과(이펙트) 업데이트(한정패키지,패키지 아이템 보유 카운트,가능하면 받을 수 있는 정기 보상 리스트,가능하면 받을 수 있는 월별 리워드)
        //별도로 PurchaseControl에서 갱신의 기준이 되는 맵은 갱신이 된 상태여야 한다.
        public enum UPDATE_MY_EFFECT_RESULT
        { Ok = 0
        , Except = 1
        }
        /// <summary>
        /// The set is reset synchronously, before the coroutine runs, so readers see it empty until
        /// the package checks finish. The task is cancelled once either StoreControl or
        /// MonthlyFeeStoreControl is not open, and on cancel the callback is never invoked.
        /// </summary>
        public static void UpdateMyEffects(Action<UPDATE_MY_EFFECT_RESULT, List<ProvideControl.Provide>> callback)
        {
            AvaliableBeginnerProducts = new HashSet<short>();
            CoroutineTaskManager.AddTask(OnUpdateMyEffects(new CancellableSignal(() => !StoreControl.IsOpened || !MonthlyFeeStoreControl.IsOpened, null, 1), callback));
        } //function

        /// <summary>
        /// Runs three phases in order: the per-package checks, a subscription status refresh and,
        /// when some subscription has not been rewarded today, the daily reward for each
        /// subscription. Each phase waits for its server reply by yielding one frame at a time and
        /// stops silently if the signal is cancelled. The first failing phase ends the run with
        /// Except. On success the collected rewards are returned, and the list stays null if none
        /// were granted.
        /// </summary>
        private static System.Collections.IEnumerator OnUpdateMyEffects(CancellableSignal signal, Action<UPDATE_MY_EFFECT_RESULT, List<ProvideControl.Provide>> callback)
        {
            List<ProvideControl.Provide> provideList = null;
            UPDATE_MY_EFFECT_RESULT ret = UPDATE_MY_EFFECT_RESULT.Ok;

            //한정패키지 업데이트
            foreach( PackageStoreControl.Data pd in PackageStoreControl.Map.Values ) {
                // These locals are captured by the callback; isWait is the flag the loop below
                // polls until the reply arrives.
                int code = 0;
                bool check_ = false;
                bool isWait = true;
                Store.isAvailableBeginnerPackage(delegate(Client.NetworkHandler handle, bool check)
                {
                    code = handle.code;
                    check_ = check;
                    isWait = false;
                }, pd.Code);
                while( isWait ) {
                    yield return 0;
                    if( CancellableSignal.IsCanceled(signal) ) {
                        yield break;
                    }
                }

                // Any non-negative code counts as success, and only then is check_ read to decide
                // whether the package is recorded as available.
                if( 0 <= code ) {
                    if( check_ ) {
                        AvaliableBeginnerProducts.Add(pd.Code);
                    }
                } else {
                    ret = UPDATE_MY_EFFECT_RESULT.Except;
                }

                if( UPDATE_MY_EFFECT_RESULT.Ok != ret ) {
                    break;
                }
            } //foreach

            if( CancellableSignal.IsCanceled(signal) ) {
                yield break;
            }
            if( UPDATE_MY_EFFECT_RESULT.Ok != ret ) {
                if( null != callback ) {
                    callback(UPDATE_MY_EFFECT_RESULT.Except, provideList);
                }
                yield break;
            }

            //정기보상 업데이트
            {
                // Starts as Except, so only an explicit Ok from GetSubscribeStatus lets the run
                // continue.
                GET_SUBSCRIBE_STATUS_RESULT result_ = GET_SUBSCRIBE_STATUS_RESULT.Except;
                bool isWait = true;
                // Refreshes SubscribeList from the server so the reward step below works on
                // current subscriptions.
                GetSubscribeStatus(false, delegate(GET_SUBSCRIBE_STATUS_RESULT result)
                {
                    result_ = result;
                    isWait = false;
                });
                while( isWait ) {
                    yield return 0;
                    if( CancellableSignal.IsCanceled(signal) ) {
                        yield break;
                    }
                }

                switch( result_ ) {
                    case GET_SUBSCRIBE_STATUS_RESULT.Ok:
                    break;

                    default:
                    ret = UPDATE_MY_EFFECT_RESULT.Except;
                    break;
                } //switch
            }
            if( CancellableSignal.IsCanceled(signal) ) {
                yield break;
            }
            if( UPDATE_MY_EFFECT_RESULT.Ok != ret ) {
                if( null != callback ) {
                    callback(UPDATE_MY_EFFECT_RESULT.Except, provideList);
                }
                yield break;
            }

            // Checked once across all subscriptions. Each AffectDailySubscribeEffect call below
            // checks again before it contacts the server.
            long day = TimeControl.CurrentDay;
            if( IsUpdateDailySubscribeReward(day) ) {
                foreach( UserSubscribe ud in GetAllSubscribe() )
                {
                    AFFECT_DAILY_SUBSCRIBE_EFFECT_RESULT result_ = AFFECT_DAILY_SUBSCRIBE_EFFECT_RESULT.Except;
                    List<ProvideControl.Provide> list_ = null;
                    bool isWait = true;
                    AffectDailySubscribeEffect(ud.Type, delegate(AFFECT_DAILY_SUBSCRIBE_EFFECT_RESULT result, List<ProvideControl.Provide> list)
                    {
                        result_ = result;
                        list_ = list;
                        isWait = false;
                    });
                    while( isWait ) {
                        yield return 0;
                        if( CancellableSignal.IsCanceled(signal) ) {
                            yield break;
                        }
                    }

                    switch( result_ ) {
                        case AFFECT_DAILY_SUBSCRIBE_EFFECT_RESULT.Ok:
                        // Rewards from several subscriptions are concatenated. The list is created
                        // lazily, so it stays null when nothing was granted.
                        if( null != list_ ) {
                            if( null == provideList ) {
                                provideList = new List<ProvideControl.Provide>();
                            }
                            provideList.AddRange(list_);
                        }
                        break;

                        // Invalid means there was nothing to collect for this subscription, so it
                        // is skipped without failing the whole update.
                        case AFFECT_DAILY_SUBSCRIBE_EFFECT_RESULT.Invalid:
                        break;

                        default:
                        ret = UPDATE_MY_EFFECT_RESULT.Except;
                        break;
                    } //switch

                    if( UPDATE_MY_EFFECT_RESULT.Ok != ret ) {
                        break;
                    }
                } //foreach
            } //if issue reward

            if( CancellableSignal.IsCanceled(signal) ) {
                yield break;
            }
            if( UPDATE_MY_EFFECT_RESULT.Ok != ret ) {
                if( null != callback ) {
                    callback(UPDATE_MY_EFFECT_RESULT.Except, provideList);
                }
                yield break;
            }

            if( null != callback ) {
                callback(UPDATE_MY_EFFECT_RESULT.Ok, provideList);
            }
        } //function

        public enum AFFECT_DAILY_SUBSCRIBE_EFFECT_RESULT
        { Ok = 0
        , Invalid = 1
        , NotLogin = 2
        , Except = 3
        } //enum

        //정기 보상에 의해 적용되는 이펙트(오늘 받을 수 있는 보상(Recent들)을 받을 수 있는 상태를 확인한다.
        public static void AffectDailySubscribeEffect(SubscribeType subscribeType, Action<AFFECT_DAILY_SUBSCRIBE_EFFECT_RESULT, List<ProvideControl.Provide>> callback)
        {
            // Requests today's subscription reward for the given type. The precheck uses the
            // overload that covers all subscriptions, so it passes when any valid subscription has
            // a stored reward day other than today. Otherwise the callback gets Invalid and no
            // request is sent.
            if( IsOpened )
            {
                long day = TimeControl.CurrentDay;
                if( IsUpdateDailySubscribeReward(day) ) {
                    Account.affectDailySubscribeEffect(delegate(Client.NetworkHandler handle, List<RecentProvide> list)
                    {
                        if( handle.isSucceed ) {
                            // Today is recorded as the reward day for this type only after the
                            // server confirms, so a failed request can be retried the same day.
                            SetSubscribeStartDay(subscribeType, day);

                            List<ProvideControl.Provide> a = ProvideControl.CreateList(list);
                            if( null != callback ) {
                                callback(AFFECT_DAILY_SUBSCRIBE_EFFECT_RESULT.Ok, a);
                            }
                        } else {
                            switch( handle.code ) {
                                // These codes mean there is no reward to collect rather than an
                                // error, so they map to Invalid with a null list.
                                case (int)RESULT_CODE_SERVER.EXPIRED_SUBSCRIBE:
                                case (int)RESULT_CODE_SERVER.NOT_ISSUE_DAY:
                                case (int)RESULT_CODE_SERVER.NOT_SUBSCRIBE:
                                if( null != callback ) {
                                    callback(AFFECT_DAILY_SUBSCRIBE_EFFECT_RESULT.Invalid, null);
                                }
                                break;

                                default:
                                if( null != callback ) {
                                    callback(AFFECT_DAILY_SUBSCRIBE_EFFECT_RESULT.Except, null);
                                }
                                break;
                            } //switch
                        }
                    }, (short) subscribeType);
                } else {
                    if( null != callback ) {
                        callback(AFFECT_DAILY_SUBSCRIBE_EFFECT_RESULT.Invalid, null);
                    }
                }
            }
            else
            {
                if( null != callback ) {
                    callback(AFFECT_DAILY_SUBSCRIBE_EFFECT_RESULT.NotLogin, null);
                }
            }
        } //function

        //이펙트 적용된 정기권 구독정보 요청(pack)
        public enum GET_AFFECTED_SUBSCRIBES_RESULT
        { Ok = 0
        , NotLogin = 1
        , Except = 2
        }

        //이펙트 적용된 정기권 구독정보 리턴
        public static void GetAffectedSubscribeEffects(Action<GET_AFFECTED_SUBSCRIBES_RESULT, SubscribeAffected[]> callback)
        {
            // On success the server's array is passed on unchanged. A failure gives Except with a
            // null array, and no local state changes either way.
            if( IsOpened ) {
                Account.getAffectedSubscribeEffect(delegate(Client.NetworkHandler handle, SubscribeAffected[] array)
                {
                    if( handle.isSucceed ) {
                        if( null != callback ) {
                            callback(GET_AFFECTED_SUBSCRIBES_RESULT.Ok, array);
                        }
                    } else {
                        if( null != callback ) {
                            callback(GET_AFFECTED_SUBSCRIBES_RESULT.Except, null);
                        }
                    }
                });
            }
            else
            {
                if( null != callback ) {
                    callback(GET_AFFECTED_SUBSCRIBES_RESULT.NotLogin, null);
                }
            }
        } //function

        //정기보상 수령 완료일
        private static void SetSubscribeStartDay(SubscribeType type, long day)
        {
            // Stores the day as text under a fixed prefix plus the numeric subscribe type. Because
            // it goes through Prefs, the value is per account and is dropped when no session is
            // open.
            Prefs.SetString("fdgjkofdgkjfdg" + ((short)type).ToString(), day.ToString());
        }
        private static long GetSubscribeStartDay(SubscribeType type)
        {
            // Defaults to -1 when nothing is stored, so a type without a stored day compares
            // unequal to any day other than -1. long.Parse throws if the stored text is not a
            // number.
            return long.Parse(Prefs.GetString("fdgjkofdgkjfdg" + ((short)type).ToString(), "-1"));
        }

        /// <summary>
        /// Returns true if any still-valid subscription has a stored reward day different from day.
        /// Expired entries are removed during the walk, each raising USER_SUBSCRIBE_EXPIRED. The
        /// index advances only when nothing was removed, because RemoveAt shifts the next entry
        /// into the same slot.
        /// </summary>
        public static bool IsUpdateDailySubscribeReward(long day)
        {
            bool ret = false;
            int ii = 0;
            while( ii < SubscribeList.Count ) {
                UserSubscribe us = SubscribeList[ii];
                if( CheckValidSubscribe(us) ) {
                    if( GetSubscribeStartDay(us.Type) != day ) {
                        ret = true;
                    }
                    ii++;
                } else {
                    RemoveExpiredSubscribe(ii);
                }
            }

            return ret;
        }
        /// <summary>
        /// Type-specific variant: true only when FindSubscribe finds a valid subscription of this
        /// type and its stored day differs from day.
        /// </summary>
        public static bool IsUpdateDailySubscribeReward(SubscribeType type, long day)
        {
            bool ret = false;
            UserSubscribe us = FindSubscribe(type);
            if( null != us ) {
                if( GetSubscribeStartDay(type) != day ) {
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Only the first entry of the given type is examined. If it has expired, it is removed,
        /// USER_SUBSCRIBE_EXPIRED is raised and null is returned without searching further.
        /// </summary>
        public static UserSubscribe FindSubscribe(SubscribeType type)
        {
            for( int ii = 0; ii < SubscribeList.Count; ii++ ) {
                UserSubscribe us = SubscribeList[ii];
                if( us.Type == type ) {
                    if( CheckValidSubscribe(us) ) {
                        return us;
                    } else {
                        RemoveExpiredSubscribe(ii);
                        return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a new list of the valid subscriptions and prunes expired ones from SubscribeList
        /// on the way, in the same manner as IsUpdateDailySubscribeReward.
        /// </summary>
        public static List<UserSubscribe> GetAllSubscribe()
        {
            List<UserSubscribe> ret = new List<UserSubscribe>();
            int ii = 0;
            while( ii < SubscribeList.Count ) {
                UserSubscribe us = SubscribeList[ii];
                if( CheckValidSubscribe(us) ) {
                    ret.Add(us);
                    ii++;
                } else {
                    RemoveExpiredSubscribe(ii);
                }
            }

            return ret;
        }

        /// <summary>
        /// A subscription is valid while TimeControl.CurrentTime is strictly before its
        /// ExpiredTime; at exactly ExpiredTime it counts as expired.
        /// </summary>
        static bool CheckValidSubscribe(UserSubscribe sd)
        {
            DateTime now = TimeControl.CurrentTime;
            return now < sd.ExpiredTime;
        }

        static void RemoveExpiredSubscribe(int n)
        {
            // The type is read before RemoveAt so observers are told which subscription ended.
            SubscribeType tp = SubscribeList[n].Type;
            SubscribeList.RemoveAt(n);

            ObserverMap.NotifyObservers(EVENT.USER_SUBSCRIBE_EXPIRED, tp);
        }

        /// <summary>
        /// Created in Open and set to null in Close. Every subscription helper dereferences it, so
        /// they must only run while a session is open.
        /// </summary>
        private static List<UserSubscribe> SubscribeList;

        /// <summary>
        /// Returns a zero TimeSpan when there is no valid subscription of the type. Otherwise it
        /// returns ExpiredTime minus the given now, which is negative if that now is later than
        /// ExpiredTime.
        /// </summary>
        public static TimeSpan SubscribeRemainingTime(SubscribeType type, DateTime now)
        {
            UserSubscribe ud = FindSubscribe(type);
            if( null == ud ) {
                return new TimeSpan();
            } else {
                return (ud.ExpiredTime - now);
            }
        } //function

        //구독중인 정기권 상태요청(pack)
        public enum GET_SUBSCRIBE_STATUS_RESULT
        { Ok = 0
        , NotLogin = 1
        , Except = 2
        }
        /// <summary>
        /// On success both Me.subscribe and SubscribeList are replaced with the server's list, and
        /// USER_SUBSCRIBE is raised once per subscription with its type. The immediately flag is
        /// passed to Account.getSubscribeStatus unchanged.
        /// </summary>
        public static void GetSubscribeStatus(bool immediately, Action<GET_SUBSCRIBE_STATUS_RESULT> callback)
        {
            if( IsOpened ) {
                Account.getSubscribeStatus(delegate(Client.NetworkHandler handle, Subscribe[] subscribe)
                {
                    if( handle.isSucceed ) {
                        Me.subscribe = subscribe;

                        // The list is cleared rather than merged, so subscriptions the server no
                        // longer reports disappear without a USER_SUBSCRIBE_EXPIRED event.
                        SubscribeList.Clear();
                        foreach(Subscribe s in subscribe) {
                            SubscribeList.Add(new UserSubscribe(s));

                            //내가 사용자로써 보유한 정기권 정보가 변경됨
                            ObserverMap.NotifyObservers(EVENT.USER_SUBSCRIBE, s.type);
                        }

                        if( null != callback ) {
                            callback(GET_SUBSCRIBE_STATUS_RESULT.Ok);
                        }
                    } else {
                        if( null != callback ) {
                            callback(GET_SUBSCRIBE_STATUS_RESULT.Except);
                        }
                    }
                }, immediately);
            }
            else
            {
                if( null != callback ) {
                    callback(GET_SUBSCRIBE_STATUS_RESULT.NotLogin);
                }
            }
        } //function

        public static Int32? Channel
        {
            // Null when no session is open.
            get { return IsOpened ? Me.channel : (Int32?)null; }
        }

        public static Int16? Language
        {
            get { return IsOpened ? Me.language : (Int16?)null; }
            // A null value falls back to VersionControl.BuildLanguage. LocaleControl is updated in
            // every case, while Me and USER_LANGUAGE_CHANGED are touched only during a session.
            set
            {
            //이 값은, IsOpened == false인 상태에서도 접근 되어진다.
                short tmp = (short)VersionControl.BuildLanguage;
                if( value.HasValue ) {
                    tmp = value.Value;
                }
                LocaleControl.LanguageCode = tmp;

                if( IsOpened ) {
                    Me.language = tmp;
                    ObserverMap.NotifyObservers(EVENT.USER_LANGUAGE_CHANGED, null);
                }
            }
        }

        //언어 변경 요청(pack)
        public enum CHANGE_LANGUAGE_RESULT
        { Ok = 0
        , NotLogin = 1
        , Except = 2
        }
        /// <summary>
        /// The local language, and through it LocaleControl, changes only after the server accepts
        /// the request.
        /// </summary>
        public static void ChangeLanguage(short language, Action<CHANGE_LANGUAGE_RESULT> callback)
        {
            if( IsOpened ) {
                Account.changeLanguage(delegate(Client.NetworkHandler handle)
                {
                    if( handle.isSucceed ) {
                        Language = language;

                        if( null != callback ) {
                            callback(CHANGE_LANGUAGE_RESULT.Ok);
                        }
                    } else {
                        if( null != callback ) {
                            callback(CHANGE_LANGUAGE_RESULT.Except);
                        }
                    }
                }, language);
            } else {
                if( null != callback ) {
                    callback(CHANGE_LANGUAGE_RESULT.NotLogin);
                }
            }
        } //function

        public static ArtistControl.Data ProfileArtist
        {
            // Null when closed or when the player has no profile image; otherwise it is the artist
            // found by the stored code.
            get { return IsOpened ? (Me.profileImage.HasValue ? ArtistControl.Find(Me.profileImage.Value) : null ) : null; }
            // value must be non-null while a session is open, because its Code is read.
            set
            {
                if( IsOpened ) {
                    Me.profileImage = value.Code;
                    ObserverMap.NotifyObservers(EVENT.USER_PROFILE_IMAGE, null);
                }
            }
        }

        //사용자 프로필 이미지 교체 요청(pack)
        public enum CHANGE_PROFILE_RESULT
        { Ok = 0
        , NotLogin = 1
        , Except = 2
        }
        /// <summary>
        /// artist must be non-null when a session is open, because its Code is sent. ProfileArtist,
        /// and with it USER_PROFILE_IMAGE, changes only after the server accepts the request.
        /// </summary>
        public static void ChangeProfileArtist(ArtistControl.Data artist, Action<CHANGE_PROFILE_RESULT> callback)
        {
            if( IsOpened ) {
                Account.changeProfileImage(delegate(Client.NetworkHandler handle)
                {
                    if( handle.isSucceed ) {
                        ProfileArtist = artist;

                        if( null != callback ) {
                            callback(CHANGE_PROFILE_RESULT.Ok);
                        }
                    } else {
                        if( null != callback ) {
                            callback(CHANGE_PROFILE_RESULT.Except);
                        }
                    }
                }, artist.Code);
            } else {
                if( null != callback ) {
                    callback(CHANGE_PROFILE_RESULT.NotLogin);
                }
            }
        } //function

        public static CountryFlag? CountryFlag
        {
            // Unlike most setters here, writing the flag raises no observer event.
            get { return IsOpened ? Me.countryFlag : null; }
            set
            {
                if( IsOpened ) {
                    Me.countryFlag = value;
                }
            }
        }

        //국기 변경 요청(pack)
        public enum CHANGE_COUNTRY_RESULT
        { Ok = 0
        , NotLogin = 1
        , Except = 2
        }
        /// <summary>
        /// The flag is applied locally only after the server accepts it, and no observer event
        /// follows, since the CountryFlag setter raises none.
        /// </summary>
        public static void ChangeCountryFlag(CountryFlag countryFlag, Action<CHANGE_COUNTRY_RESULT> callback)
        {
            if( IsOpened ) {
                Account.changeCountryFlag(delegate(Client.NetworkHandler handle)
                {
                    if( handle.isSucceed ) {
                        CountryFlag = countryFlag;

                        if( null != callback ) {
                            callback(CHANGE_COUNTRY_RESULT.Ok);
                        }
                    } else {
                        if( null != callback ) {
                            callback(CHANGE_COUNTRY_RESULT.Except);
                        }
                    }
                }, countryFlag);
            } else {
                if( null != callback ) {
                    callback(CHANGE_COUNTRY_RESULT.NotLogin);
                }
            }
        } //function

        public static TutorialStep TutorialStepValue
        {
            // TutorialStep.None when no session is open.
            get { return IsOpened ? Me.tutorialStep : TutorialStep.None; }
            set
            {
                if( IsOpened ) {
                    Me.tutorialStep = value;
                    ObserverMap.NotifyObservers(EVENT.USER_TUTORIAL_STEP, null);
                }
            }
        }

      /**
       * 헤드폰(재화) 로직
       **/
        public static long LastHeadphoneChargeMs
        {
            // Time in milliseconds from which the current recharge interval is counted.
            // UpdateHeadphone and UseHeadphone move it, and it reads 0 when closed.
            get { return IsOpened ? Me.lastHeadphoneCharge : 0; }
            set
            {
                if( IsOpened ) {
                    Me.lastHeadphoneCharge = value;
                }
            }
        }

        public static int Headphone
        {
            get { return IsOpened ? Me.headphone : 0; }
            set
            {
                if( IsOpened ) {
                    Me.headphone = value;
                    ObserverMap.NotifyObservers(EVENT.USER_HEADPHONE, null);
                }
            }
        }
        public static int RhythmPoint
        {
            get { return IsOpened ? Me.rhythmPoint : 0; }
            set
            {
                if( IsOpened ) {
                    Me.rhythmPoint = value;
                    ObserverMap.NotifyObservers(EVENT.USER_RHYTHM_POINT, null);
                }
            }
        }
        public static int Diamond
        {
            get { return IsOpened ? Me.diamond : 0; }
            set
            {
                if( IsOpened ) {
                    Me.diamond = value;
                    ObserverMap.NotifyObservers(EVENT.USER_DIAMOND, null);
                }
            }
        }
        /// <summary>
        /// Fandom points and the cheer and donate values below are written without observer events.
        /// </summary>
        public static int FandomPoint
        {
            get { return IsOpened ? Me.fandomPoint : 0; }
            set
            {
                if( IsOpened ) {
                    Me.fandomPoint = value;
                }
            }
        }
        public static Int16 CheerCount
        {
            // Reads -1 when no session is open.
            get { return IsOpened ? Me.cheerCount : (short)-1; }
            set
            {
                if( IsOpened ) {
                    Me.cheerCount = value;
                }
            }
        }
        public static long LastCheerMs
        {
            // Zero both when closed and when the player has no recorded cheer; LastDonateMs below
            // behaves the same way.
            get { return IsOpened && Me.lastCheer.HasValue ? Me.lastCheer.Value : 0; }
            set
            {
                if( IsOpened ) {
                    Me.lastCheer = value;
                }
            }
        }
        public static DateTime LastCheer
        {
            // DateNone both when closed and when no cheer time is recorded.
            get { return IsOpened && Me.lastCheer.HasValue ? Me.lastCheer.Value.MsToDateTime() : SystemExtension.DateNone; }
        }
        public static long LastDonateMs
        {
            get { return IsOpened && Me.lastDonate.HasValue ? Me.lastDonate.Value : 0; }
            set
            {
                if( IsOpened ) {
                    Me.lastDonate = value;
                }
            }
        }
        public static DateTime LastDonate
        {
            get { return IsOpened && Me.lastDonate.HasValue ? Me.lastDonate.Value.MsToDateTime() : SystemExtension.DateNone; }
        }
        public static DateTime LastLeavedTime
        {
            get { return IsOpened && Me.lastLeavedAt.HasValue ? Me.lastLeavedAt.Value.MsToDateTime() : SystemExtension.DateNone ; }
        }

      /**
        * 인벤토리 확장개수
        **/
        public static int CardInvenExpandCount
        {
            get { return IsOpened ? Me.cardInvenExpandCount : 0; }
            set
            {
                if( IsOpened ) {
                    Me.cardInvenExpandCount = value;
                    ObserverMap.NotifyObservers(EVENT.USER_CARD_INVEN_EXPAND_COUNT, null);
                }
            }
        }
        public static int CardInvenMaxCount
        {
            get { return IsOpened ? Me.maxCardInvenCount : 0; }
            set
            {
                if( IsOpened ) {
                    Me.maxCardInvenCount = value;
                    ObserverMap.NotifyObservers(EVENT.MY_CARD_INVEN_MAX_COUNT, null);
                }
            }
        }


        public static int Exp
        {
            get { return IsOpened ? Me.exp : 0; }
            set
            {
                if( IsOpened ) {
                    Me.exp = value;
                    ObserverMap.NotifyObservers(EVENT.USER_EXP, null);
                }
            }
        }
        /// <summary>
        /// Experience earned within the current level: Exp minus the AccrueExp of the level's data,
        /// clamped at zero. It is zero when no level data is found. Example: Exp 1500 with
        /// AccrueExp 1200 gives 300.
        /// </summary>
        public static float DeltaExp
        {
            get
            {
                LevelControl.Data ld = LevelData;
                float ret = 0.0f;
                if( null != ld ) {
                    ret = Exp - ld.AccrueExp;
                    if( ret < 0.0f ) {
                        ret = 0.0f;
                    }
                }
                return ret;
            }
        }
        public static int Level
        {
            get { return IsOpened ? Me.level : 0; }
            set
            {
                if( IsOpened ) {
                    Me.level = value;
                    ObserverMap.NotifyObservers(EVENT.USER_LEVEL, null);
                }
            }
        }
        public static LevelControl.Data LevelData
        {
            // Level 0 data is looked up when no session is open.
            get { return IsOpened ? LevelControl.Find((short)Level) : LevelControl.Find(0); }
        }

        /// <summary>
        /// Signed milliseconds until the next recharge, as last computed by UpdateHeadphone. It is
        /// negative when the interval had already passed at that moment, and Close sets it to -1.
        /// </summary>
        private static long HeadphoneRemainingTimeMs_ = 0L;
        public static long HeadphoneRemainingTimeMs
        {
            get { return IsOpened ? HeadphoneRemainingTimeMs_ : 0; }
            set
            {
                if( IsOpened ) {
                    HeadphoneRemainingTimeMs_ = value;
                    ObserverMap.NotifyObservers(EVENT.USER_HEADPHONE_REMAINING_TIME, null);
                }
            }
        }
        public static DateTime HeadphoneRemainingTime
        {
            get { return IsOpened ? HeadphoneRemainingTimeMs_.MsToDateTime() : SystemExtension.DateNone; }
        }

        /// <summary>
        /// Grants one headphone for each full HeadphoneChargeTermMs that has passed since
        /// LastHeadphoneChargeMs, up to MaxRechagableHeadphone, and carries the unused part of an
        /// interval forward. Nothing happens without a session or in the listed scenes.
        /// </summary>
        public static void UpdateHeadphone()
        {
            if( !IsOpened ) return;

            //<인게임/로딩/엔트리/타이틀 씬에서는 헤드폰 갱신을 하지 않는다>
            if( SceneControl.SceneId == SceneControl.SCENE_TYPE.Ingame
            ||  SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading
            ||  SceneControl.SceneId == SceneControl.SCENE_TYPE.Entry
            ||  SceneControl.SceneId == SceneControl.SCENE_TYPE.Title ) { //<- 튜토리얼의, MVP의 mv조사가 있기 때문에
                return;
            }

            // At or above the cap no time is counted, so a count above the cap is left as it is.
            if( Headphone < MaxRechagableHeadphone ) {
                long now = TimeControl.CurrentTimeMs;
                long endMs = LastHeadphoneChargeMs + HeadphoneChargeTermMs;
                // Computed from the old charge time, before any grant below; after a grant it
                // shows how far past the deadline now was.
                HeadphoneRemainingTimeMs = (endMs - now);

                if( endMs <= now ) {
                    // delta always equals HeadphoneChargeTermMs, since endMs was built as
                    // LastHeadphoneChargeMs plus that term.
                    long delta = (endMs - LastHeadphoneChargeMs);
                    long nmv = (now - LastHeadphoneChargeMs);
                    // Example with a 300000 ms term and a cap of 5: LastHeadphoneChargeMs 0, now
                    // 700000 and 2 headphones give n 2 and next 4. The charge time moves to
                    // 600000, keeping the 100000 ms already elapsed toward the fifth.
                    int n = (int)(nmv / delta);

                    int next = Headphone + n;
                    if( next < MaxRechagableHeadphone ) {
                    //아직은 최대치보다 모자른 상황
                        Headphone = next;
                        LastHeadphoneChargeMs = now - nmv % delta;
                    } else {
                        // Intervals beyond the cap are discarded.
                        Headphone = MaxRechagableHeadphone;
                        LastHeadphoneChargeMs = now; //최대로 찼으면, 턴을 시작해 봤자, 어차피 다시 MAX이니까, now로 고정시킨다.
                    }
                }
            }
        }

        /// <summary>
        /// Spends one headphone. When spending from a full count the recharge clock starts now,
        /// since UpdateHeadphone does not count time while the count is at the cap. With no
        /// headphone left it throws instead of going negative, and without a session Headphone
        /// reads 0, so it throws then too.
        /// </summary>
        public static void UseHeadphone()
        {
            if( 1 <= Headphone ) {
                if( MaxRechagableHeadphone == Headphone ) {
                    LastHeadphoneChargeMs = TimeControl.CurrentTimeMs;
                }
                Headphone--;
            } else {
                throw new Exception(string.Format("BAD LOGIC: UserControl.UseMyTicket = {0}", Headphone));
            }
        }

        /// <summary>
        /// Cache of other users looked up by nickname, filled by Add and read by Get. It is static
        /// and separate from the session, so Close does not clear it.
        /// </summary>
        public class Person
        {
            //nickname, datas
            private static Dictionary<string, Person> Map = new Dictionary<string, Person>();
            private User User_;
            private Person(User user)
            {
                User_ = user;
            }

            public long ObjectID
            {
                get { return User_.objectID; }
            }
            public string Nickname
            {
                get { return User_.nickname; }
            }
            public ArtistControl.Data ProfileArtist
            {
                get { return User_.profileImage.HasValue ? ArtistControl.Find(User_.profileImage.Value) : null; }
            }
            public CountryFlag? CountryFlag
            {
                get { return User_.countryFlag; }
            }

            public int Level
            {
                get { return User_.level; }
            }

            /// <summary>
            /// On success the user is stored under the queried nickname, replacing any earlier
            /// entry, and the user's nickname field is overwritten with the queried text. On
            /// failure the cache is left as it is and the callback gets null.
            /// </summary>
            public static void Add(string nickname, Action<Person> callback)
            {
                Account.findUser(delegate(Client.NetworkHandler handler, User user)
                {
                    Person p_ = null;
                    if( handler.isSucceed ) {
                        user.nickname = nickname;
                        p_ = new Person(user);
                        if( Map.ContainsKey(nickname) ) {
                            Map[nickname] = p_;
                        } else {
                            Map.Add(nickname, p_);
                        }
                    }

                    if( null != callback ) {
                        callback(p_);
                    }
                }, nickname);
            }
            public static bool Remove(string nickname)
            {
                return Map.Remove(nickname);
            }
            public static void Clear()
            {
                Map.Clear();
            }
            /// <summary>
            /// Reads only the cache and returns null for a nickname that Add has not stored; it
            /// sends no request.
            /// </summary>
            public static Person Get(string nickname)
            {
                Person p_;
                if( Map.TryGetValue(nickname, out p_) ) {
                    return p_;
                }
                return null;
            }
        }

        public static Texture2D EmptyFaceTexture = null;

        public static void LoadTextures()
        {
            // Resources.Load returns null when no asset exists at that path, so the texture can
            // stay null.
            EmptyFaceTexture = Resources.Load<Texture2D>("Texture/Faces/empty");
        }
        public static void UnloadTextures()
        {
            UnloadTexture.Unload(ref EmptyFaceTexture);
        }

        /// <summary>
        /// Wraps UnityEngine.PlayerPrefs with keys prefixed by the account's ObjectID and an
        /// underscore, so each account keeps its own values on the device. Example: ObjectID 42 and
        /// key "tab" give "42_tab". Without a session, writes are ignored and reads return the
        /// default.
        /// </summary>
        public static class Prefs
        {
            /// <summary>
            /// One builder is reused by every ConvertKey call, and its length is reset before each
            /// use.
            /// </summary>
            static StringBuilder sb = null;
            static string ConvertKey(string key)
            {
                if( null == sb ) {
                    sb = new StringBuilder(256);
                }
                sb.Length = 0;
                return sb.Append(ObjectID).Append('_').Append(key).ToString();
            }
            public static void SetString(string key, string value, bool forceSave = false)
            {
                if( IsOpened ) {
                    UnityEngine.PlayerPrefs.SetString(ConvertKey(key), value);
                    // PlayerPrefs.Save writes pending changes to disk now; without forceSave,
                    // Unity saves them later.
                    if( forceSave ) {
                        UnityEngine.PlayerPrefs.Save();
                    }
                }
            }
            public static string GetString(string key, string defaultValue = null)
            {
                return IsOpened ? UnityEngine.PlayerPrefs.GetString(ConvertKey(key), defaultValue) : defaultValue;
            }
            public static void SetInt(string key, int value, bool forceSave = false)
            {
                if( IsOpened ) {
                    UnityEngine.PlayerPrefs.SetInt(ConvertKey(key), value);
                    if( forceSave ) {
                        UnityEngine.PlayerPrefs.Save();
                    }
                }
            }
            public static int GetInt(string key, int defaultValue = 0)
            {
                return IsOpened ? UnityEngine.PlayerPrefs.GetInt(ConvertKey(key), defaultValue) : defaultValue;
            }
            public static void SetFloat(string key, float value, bool forceSave = false)
            {
                if( IsOpened ) {
                    UnityEngine.PlayerPrefs.SetFloat(ConvertKey(key), value);
                    if( forceSave ) {
                        UnityEngine.PlayerPrefs.Save();
                    }
                }
            }
            public static float GetFloat(string key, float defaultValue = 0)
            {
                return IsOpened ? UnityEngine.PlayerPrefs.GetFloat(ConvertKey(key), defaultValue) : defaultValue;
            }
            public static bool HasKey(string key)
            {
                return IsOpened ? UnityEngine.PlayerPrefs.HasKey(ConvertKey(key)) : false;
            }
            public static void DeleteKey(string key)
            {
                if( IsOpened ) {
                    string ckey = ConvertKey(key);
                    // The HasKey check skips the delete when the key does not exist.
                    if( UnityEngine.PlayerPrefs.HasKey(ckey) ) {
                        UnityEngine.PlayerPrefs.DeleteKey(ckey);
                    }
                }
            }
        }
    } //class
} //namespace
