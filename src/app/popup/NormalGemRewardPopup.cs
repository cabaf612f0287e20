/*
 * Shows a gem reward popup that carries animation clips, gem reward view objects, reward labels
 * and a looping gem audio handle. Its parameters carry a gem change, the previous gem value and a
 * rhythm bonus. The audio handle is played through OnStartSoundEffect and released in OnClose.
 */
namespace com.quaretra.superstar.app.popup
{
    using com.quaretra.superstar.app;
    using com.quaretra.superstar.app.control;
    using com.quaretra.superstar.app.view;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class NormalGemRewardPopup : Popup
    {
        public UnityEngine.AnimationClip ResultAnimClip;
        public com.quaretra.superstar.app.view.GemRewardObject[] GemRewardObjectList;
        public UnityEngine.AnimationClip ShuffleAnimClip;
        private MiniAudioCS AudioHandle_GemLoop;
        public UICache BaseTransform;
        private bool IsRise;
        public UICache MaxReward;
        public UILabel MaxRewardHeader;
        public UILabel MaxRewardText;
        private float StartTime;
        private STATE State;

        private void OnRefreshAnim()
        {
            Params params2 = (Params) base.ParamBuffer;
        }

        protected override void OnBuild()
        {
        }

        protected override bool OnClickOverride(GameObject go)
        {
            return base.OnClickOverride(go);
        }

        protected override void OnClose()
        {
            base.OnClose();
            // OnClose closes the handle and then sets it to null. A second close, or a later
            // OnStartSoundEffect, then finds null and skips the audio call.
            if (this.AudioHandle_GemLoop != null)
            {
                this.AudioHandle_GemLoop.Close();
                this.AudioHandle_GemLoop = null;
            }
        }

        private void OnStartSoundEffect()
        {
            // Does nothing when no loop handle is held, for example after OnClose has released it.
            if (this.AudioHandle_GemLoop != null)
            {
                this.AudioHandle_GemLoop.Play(1f, 0.5f, 0f, false);
            }
        }

        private void StartResultAnim()
        {
        }

        private void Update()
        {
        }

        public class Params : Popup.Params
        {
            public Params()
            {
                // Every new instance starts with isInvisibleScene false. A caller that needs it
                // true must set it after construction.
                this.isInvisibleScene = false;
            }

            public int gemDelta;

            public int gemStatOld;

            public int rhythmBonus;
        }

        /// <summary>
        /// The numbers are assigned explicitly, so the jumbled declaration order does not matter:
        /// Initial 0, Build 1, Suffle 2, Result 3, End 4.
        /// </summary>
        private enum STATE
        {
            End = 4,
            Initial = 0,
            Result = 3,
            Suffle = 2,
            Build = 1
        }
    }
}
