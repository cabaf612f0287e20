/*
 * Displays one league ranking row: profile, nickname, emblem, card, score, and a rank shown as a
 * medal for the top three or as a number otherwise. Refresh stores the rank in RankingID, then
 * fills the info fields and then the rank display. GetSharedParam hands out one reusable Params
 * instance that is reset on each call. IsDone reports whether the row's emblem and child views are
 * finished.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class LeagueRankingObject : View, IWaitable
    {
        /// <summary>
        /// Rank is zero-based. A rank or score of -1 means the text in rankString or scoreString is
        /// shown instead.
        /// </summary>
        public class Params : IDisposable
        {
            public bool isMe;
            public int score = 0;
            public long rank = 0;
            public TexturePath emblemPath;
			public TexturePath profilePath;
            public bool isMark;
            public string nickname = null;
            public string scoreString = null;
            public string rangeTopText = null;
            public string rankString = null;
            public CardObject.Params cardParam = null;

            public void Dispose()
            {
                isMe = false;
                score = 0;
                rank = 0;
                emblemPath = new TexturePath();
                profilePath = new TexturePath();
                isMark = false;
                nickname = null;
                scoreString = null;
                rangeTopText = null;
                rankString = null;
                cardParam = null;
            }
        }

        public UILabel Count;
        public UICache Medal;

        public UITexture Emblem;

        public Profile Profile;
        public UILabel NickName;
        public UILabel TotalScore;
        public CardObject Card;
        public UICache SelectedBox;
        
        /// <summary>
        /// Keyed by one-based rank, so UpdateNumber looks up rank + 1.
        /// </summary>
        private Dictionary<long, string> rankIconsMap = new Dictionary<long, string>() { {1,"1st"}, {2,"2nd"}, {3,"3rd"} };

        public long RankingID { get; set; }

        /// <summary>
        /// There is one Params per row, and Dispose resets it on every later call, so a caller must
        /// be finished with the earlier values before asking again.
        /// </summary>
        private Params SharedParam_;
        public Params GetSharedParam()
        {
            if (SharedParam_ == null)
            {
                return (SharedParam_ = new Params());
            }

            SharedParam_.Dispose();
            return SharedParam_;
        }


        public enum MEDAL_TYPE
        {
            Gold,
            Silver,
            Bronze,
            Count,
        }

        public void Refresh(Params p)
        {
            RankingID = p.rank;
            UpdateInfo(p);
            UpdateNumber(p);
        }

        /// <summary>
        /// Both displays are hidden first so that only the chosen one shows. Rank 0 shows the 1st
        /// medal, rank 9 shows the text 10, and rank -1 shows rankString, or nothing when
        /// rankString is empty.
        /// </summary>
        protected void UpdateNumber(Params p)
        {
            Count.gameObject.SetActive(false);
            Medal.gameObject.SetActive(false);
            if (p.rank >= 0 && p.rank < 3)
            {
                Medal.gameObject.SetActive(true);
                Medal.sprite.spriteName = rankIconsMap[p.rank + 1];
            }
            else if (p.rank != -1)
            {
                Count.gameObject.SetActive(true);
                Count.text = (p.rank + 1).ToString();
            }
            else
            {
                var rank = p.rankString;
                if (string.IsNullOrEmpty(rank) == false)
                {
                    Count.gameObject.SetActive(true);
                    Count.text = rank;
                }
            }
            return;
        }

        protected void UpdateInfo(Params p)
        {
            Profile.UpdateFace(p.profilePath);
            Profile.UpdateMark(p.isMark);
            NickName.text = p.nickname;
            SelectedBox.gameObject.SetActive(p.isMe);
            Card.Refresh(p.cardParam);

            Emblem.SetTexture(p.emblemPath, true);

            TotalScore.gameObject.SetActive(false);
            // A score of -1 falls back to scoreString. A freshly reset Params has score 0, so it
            // shows a zero score unless the score is set.
            if (p.score != -1)
            {
                TotalScore.gameObject.SetActive(true);
                TotalScore.text = p.score.ToCommaSeparatedString();
            }
            else
            {
                var score = p.scoreString;
                if (string.IsNullOrEmpty(score) == false)
                {
                    TotalScore.gameObject.SetActive(true);
                    TotalScore.text = score;
                }
            }
        }

        #region WaitableMethods
        /// <summary>
        /// A destroyed or inactive row counts as done. An active row waits until the emblem is
        /// enabled and both the profile and the card report done.
        /// </summary>
        public bool IsDone
        {
            get
            {
                if (this && this.gameObject && this.gameObject.activeSelf)
                {
                    if (!Emblem.enabled)
                        return false;

                    if (!Profile.IsDone)
                        return false;

                    if (!Card.IsDone)
                        return false;
                }
                return true;
            }
        }
        #endregion
    }
}
