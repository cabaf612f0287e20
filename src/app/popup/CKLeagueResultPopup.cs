/*
 * Shows the outcome of a league season: the player's face, mark, nickname and rank, the current,
 * promoted and degraded trophies, and a promote or degrade animation. OnBuild fills all of these
 * from the buffered Params, then disables the OK button and locks the back button. Update polls
 * the league animation each frame and unlocks both once it has stopped playing, so the player
 * cannot leave in the middle of the animation.
 */
using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using Locale = com.quaretra.superstar.app.control.LocaleControl;
using com.quaretra.superstar.app.control.contents;

namespace com.quaretra.superstar.app.popup
{
    public class CKLeagueResultPopup : Popup
    {
        // user profile
        public Profile Profile;
        public UILabel NickName;

        public UILabel Number;

        public UICache League;
        public UICache Arrow;

        public AnimationClip LeaguePromote;
        public AnimationClip LeagueDegrade;

        public UITexture CurrentTrophy;
        public UILabel CurrentText;
        public UITexture PromoteTrophy;
        public UILabel PromoteText;
        public UITexture DegradeTrophy;
        public UILabel DegradeText;

        public UICache Halo;
        public UICache Particle;

        /// <summary>
        /// True from the end of OnBuild until the league animation stops; Update does nothing while
        /// it is false.
        /// </summary>
        private bool IsUpdating = false;

        public new class Params : Popup.Params
        {
            public enum STATE
            {
                PROMOTE,
                DEGRADE
            }

            public TexturePath profilePath;
            public bool isMark;
            public string nickname;
            public long rank;
            public STATE State;


            public short leagureClass;
            public Texture2D currentPath;
            public string currentText;
            public Texture2D promotePath;
            public string promoteText;
            public Texture2D degradePath;
            public string degradeText;

        }

        protected override void OnBuild()
        {
            Params param = (Params)ParamBuffer;

            Profile.UpdateFace(param.profilePath);
            Profile.UpdateMark(param.isMark);
            NickName.text = param.nickname;

            // Only ranks 1, 2 and 3 get st, nd and rd; every other value, such as 4 or 11, gets
            // th.
            switch (param.rank)
            {
                case 1:
                    {
                        Number.text = string.Format("{0}st", param.rank);
                        break;
                    }
                case 2:
                    {
                        Number.text = string.Format("{0}nd", param.rank);
                        break;
                    }
                case 3:
                    {
                        Number.text = string.Format("{0}rd", param.rank);
                        break;
                    }
                default:
                    {
                        Number.text = string.Format("{0}th", param.rank);
                        break;
                    }
            }

            // Both branches swap in their own league clip and force it to play; that animation is
            // what Update later waits on.
            if (param.State == Params.STATE.PROMOTE)
            {
                League.ChangeAnimByClip(LeaguePromote);
                League.animation.ForcePlay(true);

                Number.color = SSColor.RGB_251_199_0;

                Arrow.sprite.color = SSColor.RGB_251_199_0;
            }
            else if (param.State == Params.STATE.DEGRADE)
            {
                League.ChangeAnimByClip(LeagueDegrade);
                League.animation.ForcePlay(true);

                Number.color = SSColor.RGB_0_183_238;

                Arrow.sprite.color = SSColor.RGB_0_183_238;
                // The arrow is turned 180 degrees about z so that it points the other way for a
                // degrade, and the halo and particle effects are hidden.
                Arrow.transform.Rotate(new Vector3(0, 0, 180));

                Halo.gameObject.SetActive(false);
                Particle.gameObject.SetActive(false);
            }

            CurrentTrophy.mainTexture = param.currentPath;
            CurrentText.text = param.currentText;

            PromoteTrophy.mainTexture = param.promotePath;
            PromoteText.text = param.promoteText;

            DegradeTrophy.mainTexture = param.degradePath;
            DegradeText.text = param.degradeText;

            BtnOkAsCommon.IsEnable = false;
            // The chained assignment sets both backBtnLock and IsUpdating to true; Update clears
            // them together.
            ParamBuffer.backBtnLock = IsUpdating = true;
        }

        private void Update()
        {
            if (!IsUpdating)
            {
                return;
            }

            // The OK and back buttons stay locked for as long as the league animation reports that
            // it is playing.
            if (!League.animation.isPlaying)
            {
                ParamBuffer.backBtnLock = IsUpdating = false;
                BtnOkAsCommon.IsEnable = true;
            }
        }
    }
}
