/*
 * Runs a pack-opening sequence. Open shows the base with the looping clip and the touch collider
 * enabled. A touch disables the collider, plays the pack type's sound and fades out and back in
 * with white, and then switches to the fire-open clip. Update polls every frame, and once that
 * clip stops it invokes Callback one time. Close drops the callback and hides the base.
 */
using com.quaretra.superstar.app.control;
using UnityEngine;
using System;

namespace com.quaretra.superstar.app.view
{
    public class CardPackOpenObject : View
    {
        public enum STATE { Loop, FireOpen }
        public STATE State { get; set; }

        public enum TYPE { Normal, Premium }
        public TYPE PackType;

        public CardPackObject Pack;
        public UIDynamicSprite PackCutting;
        public UICache Base;
        public AnimationClip AnimLoop;
        public AnimationClip AnimFireOpen;
        public UIButtonMessage TouchPack;
        public BoxCollider TouchPackCollider;
        public UILabel TouchPackLabel;

        public Action Callback { get; protected set; }

        public void Open(Action callback)
        {
            Callback = callback;
            Base.gameObject.SetActive(true);

            State = STATE.Loop;
            UpdateLayout();
        }

        /// <summary>
        /// PackCutting is set only for Normal packs. Premium packs leave it unchanged.
        /// </summary>
        public void RefreshPackInfo(int packSpriteIndex, string tocuhText)
        {
            Pack.Refresh(packSpriteIndex);
            if (TYPE.Normal == PackType)
            {
                PackCutting.spriteName = string.Format("cardpack_{0}", packSpriteIndex);
            }
            TouchPackLabel.text = tocuhText;
        }

        public void Close()
        {
            Callback = null;
            Base.gameObject.SetActive(false);
        }

        public void UpdateLayout()
        {
            switch (State)
            {
                case STATE.Loop:
                    {
                        Base.ChangeAnimByClip(AnimLoop);
                        Base.animation.ForcePlay(true);
                        TouchPackCollider.enabled = true;
                    }
                    break;
                case STATE.FireOpen:
                    {
                        Base.ChangeAnimByClip(AnimFireOpen);
                        Base.animation.ForcePlay(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// True once the state is FireOpen and the base animation is not playing.
        /// </summary>
        public bool IsOpenCompleted
        {
            get { return !Base.animation.isPlaying && (STATE.FireOpen == State); }
        }

        /// <summary>
        /// Callback is cleared before it is invoked, so it runs once. A callback that calls Open
        /// again keeps the new callback.
        /// </summary>
        void Update()
        {
            if(IsOpenCompleted)
            {
                Action callback = Callback;
                Callback = null;
                if (null != callback) callback();
            }
        }

        /// <summary>
        /// Message handler that forwards to OnNext.
        /// </summary>
        void OnTouch(GameObject go)
        {
            OnNext();
        }

        public void OnNext()
        {
            TouchPackCollider.enabled = false;

            if (TYPE.Normal == PackType)
            {
                SoundFx.Play(AssetControl.SOUND_OPENNORMAL);
            }
            else if (TYPE.Premium == PackType)
            {
                SoundFx.Play(AssetControl.SOUND_OPENPREMIUM);
            }

            State = STATE.FireOpen;
            // The clip switch in UpdateLayout happens only after both the fade out and the fade in
            // have completed.
            Fade.Out(Color.white, 0.1f, () =>
            {
                Fade.In(Color.white, 0.1f, () =>
                {
                    UpdateLayout();
                });
            });
            
        }
    }
}
