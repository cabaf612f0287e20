/*
 * Displays one song slot in the song list. Refresh plays or stops the selection animation from
 * isSelected and refreshes the inner music view. For locked songs it shows the lock overlay, with
 * a band and an icon colour chosen by member grade. For grade 1 with a time limit, Refresh starts
 * a coroutine through CoroutineTaskManager that rewrites a countdown label every frame until the
 * end time. lockTimerGeneration, raised on each Refresh, and isDestroy, set in OnDestroy, let that
 * coroutine's CancellableSignal report that the coroutine belongs to an old refresh or a destroyed
 * object, and it then stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.view.selectmusic
{
    public class SelectMusicObject : View
    {
        public class Params : IDisposable
        {
            /// <summary>
            /// Supplies the current time for the countdown. The timer coroutine calls it once per
            /// pass.
            /// </summary>
            public delegate DateTime TimeFuncCallback();

            // 選択しているかどうか
            public bool isSelected;

            // ロック状態なのか
            public bool isLocked;
            // 所属しているメンバーのグレード情報
            public int memberGrade;
            // メンバーのグレード情報にて日数制限がある場合の残り時間タイマー用コールバック
            // メンバーのグレードが1（24時間プレイ制限付き）の場合に使用
            public TimeFuncCallback timerFunc;
            // 日数制限かどうか
            public bool isRemainingTime;
            // 開始時間
            public DateTime generalStartTime;
            // 終了時間
            public DateTime generalEndTime;
            // メンバーのグレードが2以下の場合に表示する帯文言
            public String spectialText;
            // メンバーのグレードが3以下の場合に表示する帯文言
            public String superText;

            // 楽曲情報
            public MusicObject.Params musicParam;

            public Params()
            {
            }

            public void Dispose()
            {
                // 引数の初期化
                this.isSelected = false;
                this.isLocked = false;
                this.memberGrade = 0;
                this.isRemainingTime = false;
                this.generalStartTime = new DateTime();
                this.generalEndTime = new DateTime();
                this.spectialText = null;
                this.superText = null;
                this.musicParam = null;
            }
        }

        public UICache Base;
        public UICache Basic;
        public MusicObject Music;

        public UICache Lock;
        public UICache LockIcon;
        // 帯
        public UICache GeneralBase;     // 24時間制限
        public UILabel GeneralText;
        public UICache SpecialBase;     // スペシャル
        public UILabel SpecialText;
        public UICache SuperBase;       // スーパー
        public UILabel SuperText;

        public List<AnimationClip> AnimClip;

        /// <summary>
        /// The single Params instance handed out by GetSharedParam.
        /// </summary>
        Params SharedParam_ = null;

        /// <summary>
        /// Set in OnDestroy and read by the countdown's cancel check.
        /// </summary>
        private bool isDestroy = false;

        // Incremented on every refresh so that an earlier countdown task stops
        private int lockTimerGeneration = 0;

        public SelectMusicObject()
            : base()
        {
        }

        /// <summary>
        /// After the first call this returns the same instance, cleared first, so a caller must be
        /// done with the previous contents before asking again.
        /// </summary>
        public Params GetSharedParam()
        {
            if (SharedParam_ == null)
            {
                return (SharedParam_ = new Params());
            }
            else
            {
                SharedParam_.Dispose();
                return SharedParam_;
            }
        }

        void Awake()
        {
            AddView("music", Music);
        }

        /// <summary>
        /// Raising the generation first makes any countdown started by an earlier Refresh cancel
        /// itself, whether or not this call starts a new one.
        /// </summary>
        public void Refresh(Params p)
        {
            lockTimerGeneration++;

            // 選択されているデータの場合
            if (p.isSelected)
            {
                // A selected slot whose Basic x scale is exactly 1 gets the animation forced on.
                // Sample applies the current animation state in this frame.
                if (Basic.transform.localScale.x == 1f)
                {
                    Base.animation.ForcePlay(true);
                    Base.animation.Sample();
                }
            }
            else
            {
                // サイズが小さい状態の場合 または アニメーション実行中の場合
                if (Basic.transform.localScale.x != 1f ||
                    Base.animation.isPlaying)
                {
                    Base.animation.ForceStop(true);
                    Base.animation.Sample();
                }
            }

            // ロック状態
            if (p.isLocked)
            {
                // The flag passed to Music.Refresh matches the lock state. The album is faded to
                // 0.6 alpha while locked and restored to 1 otherwise.
                Music.Refresh(p.musicParam, true);
                Music.AlbumAlpha = 0.6f;
                Music.Hide();

                Lock.gameObject.SetActive(true);

                LockRefresh(p);
            }
            else
            {
                Music.Refresh(p.musicParam, false);
                Music.AlbumAlpha = 1f;

                Lock.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// ロック状態時の表示
        /// </summary>
        void LockRefresh(Params p)
        {
            // All three bands are hidden first. A grade outside 0 to 3 therefore shows no band and
            // leaves the lock icon's colour as it was.
            GeneralBase.gameObject.SetActive(false);
            SpecialBase.gameObject.SetActive(false);
            SuperBase.gameObject.SetActive(false);

            switch (p.memberGrade)
            {
                case 0:
                    // ロックアイコンを表示する
                    GeneralBase.gameObject.SetActive(true);

                    GeneralText.gameObject.SetActive(false);

                    LockIcon.sprite.color = Color.white;
                    break;

                case 1:
                    // メンバーによるロック状態なので、ロックアイコンを温かい黄色表示にする
                    //　24時間制限の帯は表示して、24時間を切っている場合はカウントダウンを表示する
                    GeneralBase.gameObject.SetActive(true);

                    // Without a time limit the band is shown with its text hidden, and no task is
                    // started.
                    if (p.isRemainingTime)
                    {
                        GeneralText.gameObject.SetActive(true);

                        DateTime endTime = p.generalEndTime;
                        // Each refresh of grade 1 with a countdown starts a new task; the signal
                        // cancels it once this object is destroyed or refreshed again.
                        int generation = lockTimerGeneration;
                        // generation is copied into a local so the lambda compares the value at
                        // start with the live field. For example, a task started at 4 sees the
                        // field become 5 after a later Refresh, and its check returns true.
                        CoroutineTaskManager.AddTask(OneDayLockTimerTask(
                            new CancellableSignal(() =>
                            {
                                // 不正な参照関係検知か？
                                return (null == this) || this.isDestroy ||
                                       generation != this.lockTimerGeneration;
                            }, null, 1), endTime, p.timerFunc));
                    }
                    else
                    {
                        GeneralText.gameObject.SetActive(false);
                    }
                    LockIcon.sprite.color = Color.yellow;
                    break;

                case 2:
                    // メンバーのグレードによるロック状態なので、ロックアイコンを緑色表示にする
                    //　グレード付ロックの帯を表示する。引数のメンバーグレードによって帯の文字列を変える
                    SpecialBase.gameObject.SetActive(true);

                    SpecialText.text = p.spectialText;
                    LockIcon.sprite.color = SSColor.Convert(0, 255, 60);
                    break;
                case 3:
                    // メンバーのグレードによるロック状態なので、ロックアイコンをピンク色表示にする
                    //　グレード付ロックの帯を表示する。引数のメンバーグレードによって帯の文字列を変える
                    SuperBase.gameObject.SetActive(true);

                    SuperText.text = p.superText;
                    LockIcon.sprite.color = SSColor.Convert(255, 0, 170);
                    break;
            }
        }

        /// <summary>
        /// Each pass writes the label, waits for the end of the frame, and then checks for
        /// cancellation, so a cancelled task returns without writing again. The loop ends once the
        /// time returned by timerFunc reaches endTime, and the countdown text is then hidden.
        /// </summary>
        private IEnumerator OneDayLockTimerTask(CancellableSignal signal, DateTime endTime, Params.TimeFuncCallback timerFunc)
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();

            DateTime startTime;

            while (true)
            {
                startTime = timerFunc();

                TimeSpan remainingTime = endTime - startTime;

                // Only the Hours and Minutes components are used, zero-padded: 5 h 7 min left
                // shows "05:07".
                GeneralText.text = String.Format("{0:D2}:{1:D2}",
                                                 remainingTime.Hours,
                                                 remainingTime.Minutes);

                yield return wfef;

                if (CancellableSignal.IsCanceled(signal))
                {
                    yield break;
                }

                // 終了時間を迎えていた場合タイマーを終了する
                if (endTime <= startTime)
                    break;
            }

            // タイマー垂れ流しが終わった
            GeneralText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Marks the object destroyed. The countdown's cancel check reads this flag.
        /// </summary>
        void OnDestroy()
        {
            isDestroy = true;
        }
    }

}
