/*
 * Shows one reward row in the song list. Refresh maps the reward TYPE to a fixed sprite name and
 * copies the header, band and reward texts. A received reward is shown at full opacity with its
 * band; one not yet received is shown at half opacity without the band. Params is reused through
 * GetSharedParam.
 */
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.view.selectmusic
{
    public class SelectMusicReward : View
    {
        /// <summary>
        /// Refresh maps each value to its own sprite name. A value added without a matching case
        /// leaves the sprite with its previous name.
        /// </summary>
        public enum TYPE
        {
            Cash,               // キャッシュ
            Gold,               // ゴールド
            Ticket,             // チケット
            Normal_Cardpack_5,  // ノーマルカード5枚
            Normal_Cardpack_10, // ノーマルカード10枚
            Normal_Cardpack_30, // ノーマルカード30枚
            Premium_Cardpack_5, // プレミアムカード5枚
            Premium_Cardpack_10,// プレミアムカード10枚
            Premium_Cardpack_30,// プレミアムカード30枚
        }


        public class Params : IDisposable
        {
            // 報酬種類
            public TYPE type;
            // ヘッダ文言
            public string[] headersText;
            // 帯文言
            public string barText;
            // 報酬文言
            public string text;
            // 選択しているかどうか
            public bool isSelected;
            // 受別判定 false:未受別
            public bool isReceipt;

            public Params()
            {
            }

            /// <summary>
            /// Resets the fields for reuse; type falls back to Cash.
            /// </summary>
            public void Dispose()
            {
                // 引数の初期化
                type = TYPE.Cash;
                headersText = null;
                barText = null;
                text = null;
                isReceipt = false;
            }
        }


        public UILabel[] Headers;

        public UICache Reward;
        public UILabel Text;

        public UICache BarBase;
        public UILabel BarText;

        Params SharedParam_ = null;

        public SelectMusicReward()
            : base()
        {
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

        // initialize用のデータ処理
        public void Refresh(Params p)
        {
            switch (p.type)
            {
                case TYPE.Cash:
                    Reward.sprite.spriteName = "reward_cash"; break;
                case TYPE.Gold:
                    Reward.sprite.spriteName = "reward_gold"; break;
                case TYPE.Ticket:
                    Reward.sprite.spriteName = "reward_ticket"; break;

                case TYPE.Normal_Cardpack_5:
                    Reward.sprite.spriteName = "reward_normal_cardpack_5"; break;
                case TYPE.Normal_Cardpack_10:
                    Reward.sprite.spriteName = "reward_normal_cardpack_10"; break;
                case TYPE.Normal_Cardpack_30:
                    Reward.sprite.spriteName = "reward_normal_cardpack_30"; break;

                case TYPE.Premium_Cardpack_5:
                    Reward.sprite.spriteName = "reward_premium_cardpack_5"; break;
                case TYPE.Premium_Cardpack_10:
                    Reward.sprite.spriteName = "reward_premium_cardpack_10"; break;
                case TYPE.Premium_Cardpack_30:
                    Reward.sprite.spriteName = "reward_premium_cardpack_30"; break;
            }

            // p.headersText needs at least as many entries as Headers. Each label takes the string
            // at the same index.
            for (int i = 0; i < Headers.Length; ++i)
            {
                Headers[i].text = p.headersText[i];
            }

            // The band text is set even when the band ends up hidden.
            BarText.text = p.barText;

            Text.text = p.text;

            // 受別済判定
            if (p.isReceipt)
            {
                // Received rewards show headers, icon and text at alpha 1 with the band visible.
                // Otherwise all three are at 0.5 and the band is hidden.
                for (int i = 0; i < Headers.Length; ++i)
                {
                    Headers[i].alpha = 1.0f;
                }
                Reward.sprite.alpha = 1.0f;
                Text.alpha = 1.0f;
                BarBase.gameObject.SetActive(true);
            }
            else
            {
                for (int i = 0; i < Headers.Length; ++i)
                {
                    Headers[i].alpha = 0.5f;
                }
                Reward.sprite.alpha = 0.5f;
                Text.alpha = 0.5f;
                BarBase.gameObject.SetActive(false);
            }
        }
    }

}
