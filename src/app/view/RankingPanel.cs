/*
 * Shows one daily or weekly ranking page: a title, a time label, up to three rewards and the
 * ranking rows in WorldRankingObjects. SetPanelType must run before Refresh, because Refresh lays
 * the page out by RankType, and UpdateItem later refreshes single rows from view data fetched for
 * that type. IsDone reports not done for an active panel until Refresh has finished. OnRankItem
 * passes a game object on to rankCallBack when a callback is set.
 */
using System;

using UnityEngine;

using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view
{
    public class RankingPanel : View, IWaitable
    {
        /// <summary>
        /// Refresh reads titleText, leagueColor, leagueTexture and rewardData. Dispose puts every
        /// field back to its default, with rankingType set to Daily.
        /// </summary>
        public class Params : IDisposable
        {
            public RANKING_TYPE rankingType;
            public string titleText = null;
            public Color leagueColor;
            public Texture2D leagueTexture = null;
            public RewardData[] rewardData = null;

            public void Dispose()
            {
                rankingType = RANKING_TYPE.Daily;
                titleText = null;
                leagueColor = new Color();
                leagueTexture = null;
                rewardData = null;
            }
        }

        /// <summary>
        /// SetPanelType walks exactly this many rows, so WorldRankingObjects needs at least ten
        /// entries, each with a CkSwipeDetect.
        /// </summary>
        public const int TestRankingMax = 10;
        private float BaseY = 345f;
        private Vector3 RankingItemInterval = new Vector3(0f, 94f, 0f);

        /// <summary>
        /// Stays Daily until SetPanelType sets it.
        /// </summary>
        public RANKING_TYPE RankType { get; set; }

        public UICache InfoBase;
        public UICache LeagueBase;
        public UICache LeagueLine;
        public UITexture League;
        public UILabel title;
        public UILabel time;

        public UILabel rewardCount0;
        public UICache rewardType0;

        public UILabel rewardCount1;
        public UICache rewardType1;

        public UILabel rewardCount2;
        public UICache rewardType2;

        public Transform WorldRanking;
        public UICache bgSprite1;

        public UIDraggableCircularPanel Panel;
        public RankingObject[] WorldRankingObjects;

        private GameObject rootView;
        private bool isReady = false;

        public enum RANKING_TYPE
        {
            Daily,
            Weekly
        }

        public enum REWARD_TYPE
        {
            Cash,
            Gold,
            Ticket
        }

        public class RewardData
        {
            public RewardData()
            {
            }

            public int count { get; set; }
            public REWARD_TYPE rewardType { get; set; }
        }

        void Awake()
        {
            // The scene needs an object named LobbyScene when Awake runs.
            rootView = GameObject.Find("LobbyScene").gameObject;
        }

        public void Refresh(Params p)
        {
            UpdateReward(p);

            // Daily pages put InfoBase at x 0 and hide the league block. Weekly pages shift
            // InfoBase to x 33 and show the league line colour and texture from p.
            if (RankType == RANKING_TYPE.Daily)
            {
                var localPos = InfoBase.transform.localPosition;
                localPos.x = 0;
                InfoBase.transform.localPosition = localPos;
                title.text = p.titleText;
                bgSprite1.sprite.color = SSColor.Convert(65, 0, 250, 230);
                LeagueBase.gameObject.SetActive(false);
            }
            else if (RankType == RANKING_TYPE.Weekly)
            {
                var localPos = InfoBase.transform.localPosition;
                localPos.x = 33;
                InfoBase.transform.localPosition = localPos;
                title.text = p.titleText;
                bgSprite1.sprite.color = SSColor.Convert(10, 180, 230, 230);
                LeagueBase.gameObject.SetActive(true);
                LeagueLine.sprite.color = p.leagueColor;
                League.mainTexture = p.leagueTexture;
            }

            // Set last, so IsDone turns true only after the rewards and layout are done.
            isReady = true;
        }

        public void UpdateTime(string time)
        {
            this.time.text = time;
        }
        
        public void UpdateItem(int rankID)
        {
            // rankID indexes WorldRankingObjects directly and must be within its bounds; the null
            // check only skips empty slots.
            RankingObject.Params rankerParams = ViewControl.GetLeagueRankingObjectViewData(RankType, rankID);
            if (WorldRankingObjects[rankID] != null)
                WorldRankingObjects[rankID].Refresh(rankerParams);
        }

        private void UpdateReward(Params p)
        {
            // Only indexes 0 to 2 have slots, so later entries are ignored. A null entry, or a
            // missing one, leaves its slot as it was; a two-entry array, for example, leaves
            // reward slot 2 unchanged.
            if (p.rewardData == null)
                return;

            for (int i = 0; i < p.rewardData.Length; i++)
            {
                if (p.rewardData[i] != null)
                {
                    switch (i)
                    {
                        case 0:
                            {
                                setRewardType(rewardType0, p.rewardData[i].rewardType);
                                setRewardCount(rewardCount0, p.rewardData[i].count);
                            }
                            break;

                        case 1:
                            {
                                setRewardType(rewardType1, p.rewardData[i].rewardType);
                                setRewardCount(rewardCount1, p.rewardData[i].count);
                            }
                            break;

                        case 2:
                            {
                                setRewardType(rewardType2, p.rewardData[i].rewardType);
                                setRewardCount(rewardCount2, p.rewardData[i].count);
                            }
                            break;
                    }
                }
            }
        }

        private void setRewardCount(UILabel rewardCount, int count)
        {
            rewardCount.text = count.ToCommaSeparatedString();
        }

        private void setRewardType(UICache rewardIcon, REWARD_TYPE rewardType)
        {
            // Maps each reward type to its icon sprite name. For any value outside the three, the
            // icon is left as it was.
            switch (rewardType)
            {
                case REWARD_TYPE.Cash:
                    rewardIcon.sprite.spriteName = "icon_reward_cash";
                    break;

                case REWARD_TYPE.Gold:
                    rewardIcon.sprite.spriteName = "icon_reward_gold";
                    break;

                case REWARD_TYPE.Ticket:
                    rewardIcon.sprite.spriteName = "icon_reward_ticket";
                    break;
            }
        }

        #region WaitableMethods
        public bool IsDone
        {
            get
            {
                if (this && this.gameObject && this.gameObject.activeSelf)
                {
                    // isReady stays false until Refresh has run, so an active panel reports not
                    // done before that.
                    if (!isReady)
                        return false;
                }
                return true;
            }
        }
        #endregion

        public delegate void RankEventCallBack(GameObject go);
        public RankEventCallBack rankCallBack;
        /// <summary>
        /// Does nothing when no callback is assigned.
        /// </summary>
        protected void OnRankItem(GameObject go)
        {
            if (rankCallBack != null)
            {
                rankCallBack(go);
            }
        }
        /// <summary>
        /// 랭킹 패널 visual 타입 변경. 현재는 일별 주별 오브젝트가 동일함.
        /// </summary>
        public void SetPanelType(bool IsDaily)
        {
            // The swipe detector on each of the first TestRankingMax rows gets the daily flag,
            // then RankType is set to match.
            for (int i = 0; i < TestRankingMax; i++)
            {
                var rObj = WorldRankingObjects[i].gameObject;
                var CkSwipe = rObj.GetComponent<CkSwipeDetect>();
                CkSwipe.DailyRank = IsDaily;
            }

            RankType = (IsDaily == true) ? RANKING_TYPE.Daily : RANKING_TYPE.Weekly;
        }
    }
}
