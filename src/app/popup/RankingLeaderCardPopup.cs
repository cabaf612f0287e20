/*
 * Shows a ranking popup with a player's face, mark, nickname and score, and a previous and a new
 * card. OnBuild fills these from its parameters and then queues AnimTask. AnimTask keeps the OK
 * and back buttons locked until the body animation finishes.
 */
namespace com.quaretra.superstar.app.popup
{
    using com.quaretra.superstar.app.view;
    using System.Collections;
    using UnityEngine;

    public class RankingLeaderCardPopup : Popup
    {
        public UICache Body;
        public UILabel NickName;
        public UILabel NoRecordScore;
        public UILabel NumberScore;
        public CardObject NewCard;
        public UICache MyRecord;
        public View Particle;
        public Profile Profile;
        public CardObject PrevCard;

        /// <summary>
        /// The do-while yields at least one end-of-frame before checking Body's animation, so the
        /// buttons stay locked for one frame even if the animation has not started yet. They are
        /// unlocked once isPlaying reads false.
        /// </summary>
        private IEnumerator AnimTask()
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            this.BtnOkAsCommon.IsEnable = false;
            base.ParamBuffer.backBtnLock = true;
            do
            {
                yield return wfef;
            }
            while (this.Body.animation.isPlaying);
            this.BtnOkAsCommon.IsEnable = true;
            base.ParamBuffer.backBtnLock = false;
        }

        protected override void OnBuild()
        {
            Params paramBuffer = (Params) base.ParamBuffer;
            this.Profile.UpdateFace(paramBuffer.profilePath);
            this.Profile.UpdateMark(paramBuffer.isMark);
            this.NickName.text = paramBuffer.nickname;
            // Both score labels are hidden first, and exactly one is then shown with the same
            // score text, chosen by isNumberScore.
            this.NumberScore.gameObject.SetActive(false);
            this.NoRecordScore.gameObject.SetActive(false);
            if (paramBuffer.isNumberScore)
            {
                this.NumberScore.gameObject.SetActive(true);
                this.NumberScore.text = paramBuffer.score;
            }
            else
            {
                this.NoRecordScore.gameObject.SetActive(true);
                this.NoRecordScore.text = paramBuffer.score;
            }
            this.PrevCard.Refresh(paramBuffer.prevCardParams);
            this.NewCard.Refresh(paramBuffer.newCardParams);
            // AnimTask is queued last, so the buttons are locked only after every view has been
            // filled.
            CoroutineTaskManager.AddTask(this.AnimTask());
        }

        public class Params : Popup.Params
        {
            public bool isMark;

            public bool isNumberScore;

            public string nickname;

            public CardObject.Params newCardParams;

            public TexturePath profilePath;

            public CardObject.Params prevCardParams;

            public string score;
        }
    }
}
