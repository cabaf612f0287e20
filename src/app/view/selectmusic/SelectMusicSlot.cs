/*
 * One list cell that can show a section header, a reward row or a song. Refresh hides all three
 * child views and turns off the button scale effect, then activates and refreshes only the one
 * chosen by Params.type. Params bundles a parameter object for each child, and only the one
 * matching type is read.
 */
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.view.selectmusic
{
    public class SelectMusicSlot : View
    {
        public class Params : IDisposable
        {
            public int type;                            // 0:ヘッダ文言, 1:報酬, 2:楽曲選択用
            public SelectMusicHeader.Params headerParam;
            public SelectMusicReward.Params rewardParam;
            public SelectMusicObject.Params musicParam;

            public Params()
            {
            }

            public void Dispose()
            {
                // 引数の初期化
                this.type = 0;
                this.headerParam = null;
                this.rewardParam = null;
                this.musicParam = null;
            }
        }


        public SelectMusicHeader Header;
        public SelectMusicReward Reward;
        public SelectMusicObject Music;

        public UIButtonScale BtnScaleEffect;

        Params SharedParam_ = null;

        public SelectMusicSlot()
            : base()
        {
        }

        void Awake()
        {
            AddView("music", Header);
            AddView("music", Reward);
            AddView("music", Music);
        }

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

        public void Refresh(Params p)
        {
            // Hiding all three first means a reused cell never shows an earlier child. A type
            // other than 0, 1 or 2 leaves the cell empty. This method never re-enables
            // BtnScaleEffect.
            Header.gameObject.SetActive(false);
            Music.gameObject.SetActive(false);
            Reward.gameObject.SetActive(false);
            BtnScaleEffect.enabled = false;

            switch (p.type)
            {
                case 0:
                    Header.gameObject.SetActive(true);
                    Header.Refresh(p.headerParam);
                    break;

                case 1:
                    Reward.gameObject.SetActive(true);
                    Reward.Refresh(p.rewardParam);
                    break;

                case 2:
                    Music.gameObject.SetActive(true);
                    Music.Refresh(p.musicParam);
                    break;
            }
        }

    }

}
