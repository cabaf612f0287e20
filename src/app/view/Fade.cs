/*
 * Runs a full-screen colour fade through one registered Fill widget, keeping the fade state in
 * static properties so callers need no reference. In starts opaque and fades the fill away over
 * the given time, and Out does the reverse. Update moves the alpha each frame and, at the end,
 * calls Complete, which runs the one-shot callback. A finished FadeIn closes itself unless its
 * callback started another fade, while a finished FadeOut stays covering the screen until Close.
 * Hiding happens on the second LateUpdate after Close, and each IsActive change is broadcast under
 * SCREEN_LOCK.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class Fade : GamePanelContents
    {
        /// <summary>
        /// Broadcast key for the screen lock that follows IsActive.
        /// </summary>
        public const int SCREEN_LOCK = 7772;

        public enum STATE
        {
            None,
            FadeIn,
            FadeOut,
        }

        public delegate void OnDoneCallback();

        public UIWidget Fill;

        private static Fade Instance = null;



        private bool WillHide = false;
        private int HideFrame = 0;

        #region Get/Set
        static bool IsActive_ = false;
        public static bool IsActive
        {
            get
            {
                return IsActive_;
            }
            private set
            {
                IsActive_ = value;
                // Every assignment is broadcast, including one that does not change the value.
                BroadcastTunnel<int, bool>.Notify(SCREEN_LOCK, value);
            }
        }
        public static bool IsRunning
        {
            get
            {
                return STATE.None != State;
            }
        }
        public static Fade.STATE State
        {
            get;
            private set;
        }
        public static float TimeStart
        {
            get;
            private set;
        }
        public static float TimeLength
        {
            get;
            private set;
        }
        public static OnDoneCallback Callback
        {
            get;
            private set;
        }
        #endregion

        #region Static Controll
        public static void Purge()
        {
            Instance = null;
        }

        protected override void OnAwake()
        {
            Instance = this;
        }

        protected override void OnStart()
        {
            // NOP
        }

        /// <summary>
        /// Does nothing if no Fade has awakened. The colour's own alpha is ignored, because Update
        /// drives Fill.alpha from 1 down to 0.
        /// </summary>
        public static void In(Color color, float timeLength, OnDoneCallback callback)
        {
            if (null != Instance)
            {
                Instance.Show();

                // Cancels a hide queued by an earlier Close, so the new fade is not hidden two
                // frames later.
                Instance.WillHide = false;

                color.a = 1f;
                Fade.Instance.Fill.color = color;

                TimeStart = Time.time;
                TimeLength = timeLength;
                Callback = callback;
                State = Fade.STATE.FadeIn;

                IsActive = true;

                // Applies the first frame's alpha at once instead of waiting for the next Update.
                Instance.Update();
            }
        }

        public static void Out(Color color, float timeLength, OnDoneCallback callback)
        {
            if (null != Instance)
            {
                Instance.Show();

                Instance.WillHide = false;

                // Starts transparent, and Update raises Fill.alpha from 0 to 1.
                color.a = 0f;
                Fade.Instance.Fill.color = color;

                TimeStart = Time.time;
                TimeLength = timeLength;
                Callback = callback;
                State = Fade.STATE.FadeOut;

                IsActive = true;

                Instance.Update();
            }
        }

        public static void Close()
        {
            Instance.WillHide = true;
            IsActive = false;

            State = Fade.STATE.None;
            Callback = null;
        }

        /// <summary>
        /// The callback is cleared before it is invoked, so it can start a new fade and set a fresh
        /// callback without that being wiped.
        /// </summary>
        public static void Complete()
        {
            Stop();
            var callback = Callback;
            Callback = null;
            if (null != callback)
                callback();
        }

        /// <summary>
        /// Only resets State. IsActive, the callback and the visible fill stay as they are.
        /// </summary>
        public static void Stop()
        {
            State = Fade.STATE.None;
        }
        #endregion


        #region MonoBehaviour
        void Update()
        {
            if ((false == IsActive) || (Fade.STATE.None == State))
            {
                return;
            }

            // A length of zero or less finishes at once. For example, with TimeLength 0.5 and
            // 0.25s elapsed, weight is 0.5, giving a FadeIn alpha of 0.5.
            var weight = (0f < TimeLength) ? Mathf.Clamp01((Time.time - TimeStart) / TimeLength) : 1f;

            Fill.alpha = (Fade.STATE.FadeIn == State) ? (1f - weight) : weight;

            // The exact comparison works because Clamp01 returns exactly 1 once elapsed time
            // passes the length.
            var isDone = (1f == weight);
            if (isDone)
            {
                var prev = Fade.State;
                Complete();
                // If the callback called In or Out, State is no longer None and the new fade keeps
                // running instead of being closed.
                if ( Fade.STATE.FadeIn == prev && Fade.STATE.None == Fade.State )
                {
                    Close();
                }
            }
        }

        void LateUpdate()
        {
            if (this.WillHide)
            {
                ++this.HideFrame;
                
                // The hide waits for the second LateUpdate after the request, and any frame
                // without a pending request resets the count.
                if (2 <= this.HideFrame)
                {
                    Hide();
                    this.WillHide = false;
                    this.HideFrame = 0;
                }
            }
            else if (0 != this.HideFrame)
            {
                this.HideFrame = 0;
            }
        }
        #endregion
    }
}
