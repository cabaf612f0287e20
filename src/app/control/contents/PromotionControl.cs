/*
 * Keeps one process-wide snapshot of promotion events, builds it from the server status list, and
 * keeps each event's progress counter current from app-wide notifications. GetStatus asks the
 * server for the statuses, and on success Open replaces EventList with one sorted EventItem per
 * status and registers five ObserverMap handlers. Those handlers add purchase, consumption or play
 * amounts into the Value of matching events, found through FindEvent. Close drops the list and
 * unregisters the same handlers. EventItem works out its visibility, claimable steps and progress
 * from the current time, its seven step thresholds and its taken flags.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.client;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.app.control.based;

namespace com.quaretra.superstar.app.control.contents
{
    /// <summary>
    /// Every member is static, so the whole process shares a single event list, open flag and
    /// coupon flag.
    /// </summary>
    public class PromotionControl
    {
        private const string CLASSNAME = "PromotionControl";

        #region プロパティ

        /// <summary>
        /// 文字数
        /// </summary>
        public static int CharLength { get; set; }

        /// <summary>
        /// 開かれているか
        /// </summary>
        public static bool IsOpened { get; private set; }

        /// <summary>
        /// イベントリスト
        /// </summary>
        public static FastArray<EventItem> EventList { get; private set; }

        /// <summary>
        /// クーポン使用済みか
        /// </summary>
        public static bool IsUsed { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 開く(受取後使用)
        /// </summary>
        /// <param name="list">リスト</param>
        public static void Open(List<EventStatus> list)
        {
            // Close runs first, so a repeat Open drops the previous list and unregisters its
            // handlers before registering them again. When nothing is open, Close does nothing.
            Close();

            // The flag is set before the list is built; FindEvent and IsRefreshStatus both test it
            // before touching EventList.
            IsOpened = true;
            // Each Open resets the coupon-used flag, and only a successful UseCoupon sets it
            // again.
            IsUsed = false;
            // The list is sized to the number of statuses received. An empty input leaves the
            // control open with no events, so IsEvent is false and FindEvent returns empty lists.
            int count = list.Count;

            // リストを作る
            EventList = new FastArray<EventItem>(count);

            foreach (var item in list)
            {
                // Each EventItem looks up its master data by event ID and builds its seven steps.
                // Later changes to Value write into the stored status.
                EventList.Add(new EventItem(item));
            }
            // The order is Index ascending, then StartTime descending so the newer start comes
            // first, then EventID ascending. Example: A (Index 1, start 100, ID 5), B (Index 1,
            // start 200, ID 3) and C (Index 0) sort as C, B, A.
            EventList.Sort((l, r) =>
            {
                if (l.Data.Index > r.Data.Index) return 1;
                if (l.Data.Index < r.Data.Index) return -1;

                if (l.Data.StartTime < r.Data.StartTime) return 1;
                if (l.Data.StartTime > r.Data.StartTime) return -1;

                if (l.EventID > r.EventID) return 1;
                if (l.EventID < r.EventID) return -1;

                return 0;
            });

            // The handlers are registered only after EventList is filled, and they change it
            // through FindEvent. The same five pairs must be passed to Unregist in Close.
            ObserverMap.Regist((int)Define.VIEW_EVENT.EventPurchaseDiamond, OnUpdatePurchaseDiamond);
            ObserverMap.Regist((int)Define.VIEW_EVENT.EventPurchaseRhythmPoint, OnUpdatePurchaseRhythmPoint);
            ObserverMap.Regist((int)Define.VIEW_EVENT.EventConsumeRhythmPoint, OnUpdateConsumeRhythmPoint);
            ObserverMap.Regist((int)Define.VIEW_EVENT.EventConsumeDiamond, OnUpdateConsumeDiamond);
            ObserverMap.Regist((int)Define.VIEW_EVENT.EventPlayCount, OnUpdatePlayCount);
        }

        /// <summary>
        /// 発見
        /// </summary>
        /// <param name="type">種類</param>
        /// <returns></returns>
        public static List<EventItem> FindEvent(EventCategory type)
        {
            // Returns null when closed, and an empty list when open but no event has that
            // category. The handlers below depend on that null check.
            if (IsOpened)
            {
                List<EventItem> result = new List<EventItem>();

                for (int i = 0; i < EventList.Count; i++)
                {
                    EventItem item = EventList[i];
                    if (item != null)
                    {
                        // The match uses the category from the master data, not anything in the
                        // server status.
                        if (item.Data.Type == type)
                        {
                            result.Add(item);
                        }
                    }
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// 表示対象数の計算
        /// </summary>
        /// <returns></returns>
        public static int getShowCount()
        {
            // Counts the events whose IsShow is true at this moment. EventList must be non-null,
            // which holds only between Open and Close.
            int sum = 0;
            for (int i = 0; i < EventList.Count; i++)
            {
                if(EventList[i].IsShow == true)
                {
                    sum++;
                }
            }
            return sum;
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public static void Close()
        {
            // The IsOpened guard means calling Close twice, or before any Open, unregisters
            // nothing and leaves the state as it is.
            if (IsOpened)
            {
                IsOpened = false;
                EventList = null;

                ObserverMap.Unregist((int)Define.VIEW_EVENT.EventPurchaseDiamond, OnUpdatePurchaseDiamond);
                ObserverMap.Unregist((int)Define.VIEW_EVENT.EventPurchaseRhythmPoint, OnUpdatePurchaseRhythmPoint);
                ObserverMap.Unregist((int)Define.VIEW_EVENT.EventConsumeRhythmPoint, OnUpdateConsumeRhythmPoint);
                ObserverMap.Unregist((int)Define.VIEW_EVENT.EventConsumeDiamond, OnUpdateConsumeDiamond);
                ObserverMap.Unregist((int)Define.VIEW_EVENT.EventPlayCount, OnUpdatePlayCount);
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// イベントがあるか
        /// </summary>
        public static bool IsEvent
        {
            get
            {
                // Reads EventList without testing IsOpened, so it assumes Open has run and Close
                // has not.
                return (0 < PromotionControl.EventList.Count);
            }
        }

        /// <summary>
        /// ステータス更新が必要か
        /// </summary>
        public static bool IsRefreshStatus
        {
            get
            {
                // True when any event's RefreshTime is at or before the current time. A closed
                // control or an empty list gives false.
                DateTime now = TimeControl.CurrentTime;

                if (!PromotionControl.IsOpened || PromotionControl.EventList == null)
                    return false;

                for (int i = 0; i < PromotionControl.EventList.Count; ++i)
                {
                    EventItem ev = PromotionControl.EventList[i];
                    if (ev != null && ev.RefreshTime <= now)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// プレミアムビート購入通知時
        /// </summary>
        /// <param name="evt">evt</param>
        /// <param name="action">アクション</param>
        private static void OnUpdatePurchaseRhythmPoint(int evt, object action)
        {
            // action is unboxed as int, so the publisher must send a boxed int. The same amount
            // goes to both the cumulative and daily categories: a purchase of 50 raises the Value
            // of every PURCHASE_RP and DAILY_PURCHASE_RP event by 50.
            List<EventItem> l = FindEvent(EventCategory.PURCHASE_RP);
            if (l != null)
            {
                foreach (var item in l)
                {
                    item.Value += (int)action;
                }
            }
            l = FindEvent(EventCategory.DAILY_PURCHASE_RP);
            if (l != null)
            {
                foreach (var item in l)
                {
                    item.Value += (int)action;
                }
            }
        }

        /// <summary>
        /// プレミアポイント購入通知時
        /// </summary>
        /// <param name="evt">evt</param>
        /// <param name="action">アクション</param>
        private static void OnUpdatePurchaseDiamond(int evt, object action)
        {
            // Same pattern as the rhythm-point purchase handler, applied to the PURCHASE_DIAMOND
            // and DAILY_PURCHASE_DIAMOND categories.
            List<EventItem> l = FindEvent(EventCategory.PURCHASE_DIAMOND);
            if (l != null)
            {
                foreach (var item in l)
                {
                    item.Value += (int)action;
                }
            }
            l = FindEvent(EventCategory.DAILY_PURCHASE_DIAMOND);
            if (l != null)
            {
                foreach (var item in l)
                {
                    item.Value += (int)action;
                }
            }
        }

        /// <summary>
        /// プレミアムビート消費時
        /// </summary>
        /// <param name="evt">evt</param>
        /// <param name="action">アクション</param>
        private static void OnUpdateConsumeRhythmPoint(int evt, object action)
        {
            // Consumption is added, not subtracted, so Value counts the total spent. A consume of
            // 30 raises both the CONSUME_RP and DAILY_CONSUME_RP events by 30.
            List<EventItem> l = FindEvent(EventCategory.CONSUME_RP);
            if (l != null)
            {
                foreach (var item in l)
                {
                    item.Value += (int)action;
                }
            }
            l = FindEvent(EventCategory.DAILY_CONSUME_RP);
            if (l != null)
            {
                foreach (var item in l)
                {
                    item.Value += (int)action;
                }
            }
        }

        /// <summary>
        /// プレミアポイント消費時
        /// </summary>
        /// <param name="evt">evt</param>
        /// <param name="action">アクション</param>
        private static void OnUpdateConsumeDiamond(int evt, object action)
        {
            // Same additive pattern for diamond consumption, feeding CONSUME_DIAMOND and
            // DAILY_CONSUME_DIAMOND events.
            List<EventItem> l = FindEvent(EventCategory.CONSUME_DIAMOND);
            if (l != null)
            {
                foreach (var item in l)
                {
                    item.Value += (int)action;
                }
            }
            l = FindEvent(EventCategory.DAILY_CONSUME_DIAMOND);
            if (l != null)
            {
                foreach (var item in l)
                {
                    item.Value += (int)action;
                }
            }
        }

        /// <summary>
        /// プレイ数増減時
        /// </summary>
        /// <param name="evt">evt</param>
        /// <param name="action">アクション</param>
        private static void OnUpdatePlayCount(int evt, object action)
        {
            // The payload is ignored, and each notification adds exactly one to every PLAY event.
            // There is no daily play category here.
            List<EventItem> l = FindEvent(EventCategory.PLAY);
            if (l != null)
            {
                foreach (var item in l)
                {
                    ++item.Value;
                }
            }
        }

        #endregion

        #region クーポン

        /// <summary>
        /// クーポンの使用の結果
        /// </summary>
        public enum USE_COUPON_RESULT
        {
            /// <summary>
            /// 正常
            /// </summary>
            Ok = 0,
            /// <summary>
            /// 失敗
            /// </summary>
            Except,
            /// <summary>
            /// すでに使用されているクーポンである
            /// </summary>
            AlreadyUsedCoupon,
            /// <summary>
            /// そんなクーポンはないです
            /// </summary>
            NotExistCoupon,
            /// <summary>
            /// 有効期限切れクーポンです
            /// </summary>
            ExpiredCoupon,
            /// <summary>
            /// 同じキャンペーンのクーポンはすでに使用しています
            /// </summary>
            AlreadyUsedSameCoupon,
        }

        /// <summary>
        /// クーポンを入力(受取後使用)
        /// </summary>
        /// <param name="number">クーポン</param>
        /// <param name="callback">コールバック</param>
        public static void UseCoupon(string number, Action<USE_COUPON_RESULT> callback)
        {
            // Only success sets the used flag and the new-message mark. Failure codes outside the
            // four mapped here are reported as Except.
            Promotion.useCoupon((handle) =>
            {
                // On success, the message mark and IsUsed are set before the callback runs, so the
                // callback already sees the new state. A null callback is accepted in every
                // branch, and the result is then discarded.
                if (handle.isSucceed)
                {
                    MessageControl.IsNewMark = true;
                    IsUsed = true;
                    if (callback != null) callback(USE_COUPON_RESULT.Ok);
                }
                else
                {
                    switch (handle.code)
                    {
                        case -9000:
                            if (callback != null) callback(USE_COUPON_RESULT.AlreadyUsedCoupon);
                            break;
                        case -9001:
                            if (callback != null) callback(USE_COUPON_RESULT.NotExistCoupon);
                            break;
                        case -9002:
                            if (callback != null) callback(USE_COUPON_RESULT.ExpiredCoupon);
                            break;
                        case -9005:
                            if (callback != null) callback(USE_COUPON_RESULT.AlreadyUsedSameCoupon);
                            break;
                        default:
                            if (callback != null) callback(USE_COUPON_RESULT.Except);
                            break;
                    }
                }
            }, number);
        }

        /// <summary>
        /// 結果
        /// </summary>
        public enum GET_REWARD_RESULT
        {
            /// <summary>
            /// 正常
            /// </summary>
            Ok = 0,
            /// <summary>
            /// 失敗
            /// </summary>
            Except,
        }

        /// <summary>
        /// 賞品受取
        /// </summary>
        /// <param name="eventID">イベントID</param>
        /// <param name="step">ステップ</param>
        /// <param name="callback">コールバック</param>
        public static void GetReward(short eventID, short step, Action<GET_REWARD_RESULT, List<ProvideControl.Provide>> callback)
        {
            // On success, the returned list becomes Provide entries for the caller; on failure,
            // the callback receives null. This method does not touch EventList or any step's
            // IsTakeReward.
            Promotion.getReward((handle, list) =>
            {
                List<ProvideControl.Provide> provide = null;
                if (handle.isSucceed)
                {
                    provide = ProvideControl.CreateList(list);
                    if (callback != null) callback(GET_REWARD_RESULT.Ok, provide);
                }
                else
                {
                    if (callback != null) callback(GET_REWARD_RESULT.Except, provide);
                }
            }, eventID, step);
        }

        /// <summary>
        /// 結果
        /// </summary>
        public enum GET_STATUS_RESULT
        {
            /// <summary>
            /// 正常
            /// </summary>
            Ok = 0,
            /// <summary>
            /// 失敗
            /// </summary>
            Except,
        }

        /// <summary>
        /// ステータス獲得
        /// </summary>
        /// <param name="language">言語</param>
        /// <param name="channel">販売チャンネル</param>
        /// <param name="callback">コールバック</param>
        public static void GetStatus(short language, int channel, Action<GET_STATUS_RESULT> callback)
        {
            // A successful fetch is what opens the control: Open rebuilds EventList and registers
            // the handlers before the callback runs, so the callback can read the new list. A
            // failed fetch leaves the previous state unchanged, whether open or closed.
            Promotion.getStatus((handle, list) =>
            {
                if (handle.isSucceed)
                {
                    Open(list);
                    if (callback != null) callback(GET_STATUS_RESULT.Ok);
                }
                else
                {
                    if (callback != null) callback(GET_STATUS_RESULT.Except);
                }
            }, language, channel);

        }

        #endregion

        #region クラス

        /// <summary>
        /// 受取可能ステータス
        /// </summary>
        public enum REWARD_TYPE
        {
            /// <summary>
            /// 受取不可能
            /// </summary>
            None = 0,
            /// <summary>
            /// 受取可能
            /// </summary>
            Receipt,
            /// <summary>
            /// 受取済み
            /// </summary>
            Take
        }

        /// <summary>
        /// イベントステップ
        /// </summary>
        public class EventStepItem
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public EventStepItem(short code, bool isTakeReward, int number)
            {
                // Data comes from EventStepControl by the step code. Its Value is the threshold
                // that IsReceipt, RewardStatus and GetProgress compare against, and Number is the
                // step's 1-based position.
                Data = EventStepControl.Find(code);
                IsTakeReward = isTakeReward;
                Number = number;
            }

            /// <summary>
            /// データ
            /// </summary>
            public EventStepControl.Data Data { get; private set; }

            /// <summary>
            /// 受け取り済みか
            /// </summary>
            public bool IsTakeReward { get; set; }

            /// <summary>
            /// イベントステップ番号
            /// </summary>
            public int Number { get; private set; }
        }

        /// <summary>
        /// イベントアイテム
        /// </summary>
        public class EventItem
        {
            /// <summary>
            /// The wrapped server status: EventID, Value and RefreshTime read it, and the Value
            /// setter writes back into it.
            /// </summary>
            private EventStatus Raw;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public EventItem(EventStatus raw)
            {
                Raw = raw;
                // Every event gets exactly seven steps, taken from Step1 to Step7 of the master
                // data and paired in order with the matching isTakeReward flags.
                Data = EventControl.Find(raw.eventID);
                Step = new List<EventStepItem>();
                Step.Add(new EventStepItem(Data.Step1, raw.isTakeReward1, 1));
                Step.Add(new EventStepItem(Data.Step2, raw.isTakeReward2, 2));
                Step.Add(new EventStepItem(Data.Step3, raw.isTakeReward3, 3));
                Step.Add(new EventStepItem(Data.Step4, raw.isTakeReward4, 4));
                Step.Add(new EventStepItem(Data.Step5, raw.isTakeReward5, 5));
                Step.Add(new EventStepItem(Data.Step6, raw.isTakeReward6, 6));
                Step.Add(new EventStepItem(Data.Step7, raw.isTakeReward7, 7));
            }

            /// <summary>
            /// イベントID
            /// </summary>
            public short EventID
            {
                get
                {
                    return Raw.eventID;
                }
            }

            /// <summary>
            /// データ
            /// </summary>
            public EventControl.Data Data { get; private set; }

            /// <summary>
            /// デイリーイベントか
            /// </summary>
            public bool isDailyEvent
            {
                get
                {
                    // Only the four DAILY_ categories count as daily; PLAY and the cumulative
                    // categories do not.
                    if (Data.Type == EventCategory.DAILY_PURCHASE_RP || Data.Type == EventCategory.DAILY_PURCHASE_DIAMOND || Data.Type == EventCategory.DAILY_CONSUME_RP || Data.Type == EventCategory.DAILY_CONSUME_DIAMOND)
                    {
                        return true;
                    }
                    return false;
                }
            }

            /// <summary>
            /// 値
            /// </summary>
            public int Value
            {
                get
                {
                    return Raw.value;
                }
                set
                {
                    Raw.value = value;
                }
            }

            /// <summary>
            /// 更新時刻
            /// </summary>
            public DateTime RefreshTime
            {
                get
                {
                    // refreshAt is converted with MsToDateTime, and IsRefreshStatus compares the
                    // result with TimeControl.CurrentTime.
                    return Raw.refreshAt.MsToDateTime();
                }
            }

            /// <summary>
            /// 表示対象か
            /// </summary>
            public bool IsShow
            {
                get
                {
                    // The event is visible while inside ActivatedTerm. Outside it, the event is
                    // visible only if ExpiredTime is still ahead and at least one step is
                    // claimable. Example: the term has ended, ExpiredTime is later, and Value 150
                    // reaches an untaken step with threshold 100, so it shows; once that step is
                    // taken it hides.
                    DateTime now = TimeControl.CurrentTime;
                    // 開催中
                    if (Data.ActivatedTerm.Contains(now))
                    {
                        return true;
                    }

                    // 開催後 または 受取報酬なし
                    if (Data.ExpiredTime <= now || !IsReceipt)
                    {
                        return false;
                    }

                    return true;
                }
            }

            /// <summary>
            /// 開催中かどうか
            /// </summary>
            public bool isIng
            {
                get
                {
                    // Unlike IsShow, this ignores ExpiredTime and whether any step is claimable.
                    DateTime now = TimeControl.CurrentTime;
                    // 開催中
                    if (Data.ActivatedTerm.Contains(now))
                    {
                        return true;
                    }

                    return false;
                }
            }

            /// <summary>
            /// 受取可能か
            /// </summary>
            public bool IsReceipt
            {
                get
                {
                    // A step is claimable when it is not taken and Value has reached its
                    // threshold. With thresholds 100 and 300 and Value 150, an untaken step 1
                    // gives true. If step 1 is taken and step 2 is not, 150 is below 300, so the
                    // result is false.
                    foreach (var step in Step)
                    {
                        if (!step.IsTakeReward && step.Data.Value <= Value)
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }

            /// <summary>
            /// 全て受取済みかどうか
            /// </summary>
            public bool isAllGet
            {
                get
                {
                    // True only when all seven steps are taken, whatever Value is.
                    foreach (var step in Step)
                    {
                        if (!step.IsTakeReward)
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            /// <summary>
            /// ステップ
            /// </summary>
            public List<EventStepItem> Step { get; private set; }

            /// <summary>
            /// 受取可能か
            /// </summary>
            public List<REWARD_TYPE> RewardStatus()
            {
                List<REWARD_TYPE> res = new List<REWARD_TYPE>();

                // Gives one entry per step, in step order. A taken step is Take even if Value is
                // below its threshold; otherwise reaching the threshold gives Receipt.
                foreach (var step in Step)
                {
                    if (step.IsTakeReward)
                    {
                        res.Add(REWARD_TYPE.Take);
                    }
                    else if (step.Data.Value <= Value)
                    {
                        res.Add(REWARD_TYPE.Receipt);
                    }
                    else
                    {
                        res.Add(REWARD_TYPE.None);
                    }
                }

                return res;
            }

            /// <summary>
            /// 進行度
            /// </summary>
            public List<float> GetProgress()
            {
                List<float> res = new List<float>();

                foreach (var step in Step)
                {
                    // The ratio is not clamped: Value 150 gives 0.5 for threshold 300 and 1.5 for
                    // threshold 100. Because this is float division, a zero threshold gives
                    // infinity, or NaN when Value is also zero.
                    res.Add((float)Value / step.Data.Value);
                }

                return res;
            }
        }
        #endregion
    }
}
