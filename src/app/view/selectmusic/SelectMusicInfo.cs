/*
 * Shows the song-select info panel: a grade bonus readout, the active season theme and a row of
 * member cards. Callers get one reused Param from GetSharedParam, which clears it on each call;
 * they fill it and pass it to UpdateInfo. Passing null to UpdateInfo instead hides the card row
 * and disables the button. UpdateInfo refreshes the grade and theme first, then lays out the cards
 * and refreshes the first MemberCount of them.
 */
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.view.selectmusic
{
    public class SelectMusicInfo : View
    {
        /// <summary>
        /// Dispose resets every field to its default so the same instance can be reused.
        /// </summary>
        public class Param : IDisposable
        {
            public int MemberCount;
            public CardObject.Params[] MemberDatas;

            public bool isGrade;
            public string gradeBonusSign;
            public int gradeBonusValue;

            public string themeText;

            public Param()
            {
            }

            public void Dispose()
            {
                // 引数の初期化
                MemberCount = 0;
                MemberDatas = null;

                isGrade = false;
                gradeBonusSign = null;
                gradeBonusValue = 0;

                themeText = null;
            }
        }


        public UIButton Button;

        public UICache CardListBase;
        public CardObject[] CardList;
        /// <summary>
        /// x is the fixed spacing between cards for up to six members. z offsets each card in depth
        /// by its index.
        /// </summary>
        public Vector3 CardInterval = new Vector3(64f, 0f, -50f);
        /// <summary>
        /// Total width the cards are squeezed into when there are more than six members.
        /// </summary>
        public float CardArea = 384.0f;

        public UICache BarBase;

        public UICache GradeBase;
        public UICache GradeIcon;
        public UICache GradeIconLight;
        public UILabel GradeText;

        public UICache ThemeBase;
        public UICache ThemeIcon;
        public UICache ThemeIconLight;
        public UILabel ThemeText;

        Param SharedParam_ = null;

        public SelectMusicInfo()
            : base()
        {
        }

        /// <summary>
        /// After the first call this returns the same instance every time, cleared by Dispose, so
        /// any earlier reference to it sees the reset values too.
        /// </summary>
        public Param GetSharedParam()
        {
            if (SharedParam_ == null)
            {
                return (SharedParam_ = new Param());
            }
            else
            {
                SharedParam_.Dispose();
                return SharedParam_;
            }
        }

        void Awake()
        {
            AddViews("card", CardList);
        }

        /// <summary>
        /// p.MemberCount must not exceed the length of p.MemberDatas or of CardList, because both
        /// are indexed up to it.
        /// </summary>
        public void UpdateInfo(Param p)
        {
            if (p != null)
            {
                // グレードの表示を更新
                UpdateGrade(p);

                // シーズンテーマの表示を更新
                UpdateTheme(p);

                // カードリストの表示を更新
                Button.isEnabled = true;
                CardListBase.gameObject.SetActive(true);
                BarBase.gameObject.SetActive(true);
                // Cards are positioned and activated before they are refreshed. Cards at or beyond
                // MemberCount end up hidden and are not refreshed.
                CardListAllocatePosition(p.MemberCount);
                for (int i = 0; i < p.MemberCount; ++i)
                {
                    CardList[i].Refresh(p.MemberDatas[i]);
                }
            }
            else
            {
                // カード情報がない場合は、カードリストを非表示にする
                HideCardList();
            }
        }

        /// <summary>
        /// Always starts from the plain icon with the light effect off, so an earlier bright state
        /// does not carry over.
        /// </summary>
        void UpdateGrade(Param p)
        {
            // グレードの情報がある場合、グレード名を表示する。
            //　デフォルトのアイコン表示
            GradeIcon.gameObject.SetActive(true);
            GradeIconLight.gameObject.SetActive(false);

            // 各種ボーナスがある場合はアイコンを明るく表示して数値を表示
            if (p.isGrade)
            {
                // グレードの色･･各種ボーナスが付与されている場合
                GradeIcon.sprite.color = Color.white;     // 明るく表示
                GradeIconLight.gameObject.SetActive(true);  // 白色エフェクトを有効にして明るく見せる

                // 文言は、各種ボーナス計を記載する、ボーナスがない場合は「-」を表記する
                GradeText.text = string.Format("{0}{1}", p.gradeBonusSign, p.gradeBonusValue.ToCommaSeparatedString());
            }
            else
            {
                // グレードの色･･各種ボーナスが付与されていない場合
                GradeIcon.sprite.color = SSColor.Convert(100, 100, 100);

                // 文言はマイナスとして表示する
                GradeText.text = "-";
            }
        }

        void UpdateTheme(Param p)
        {
            // シーズンテーマがある場合は、発動中のシーズンテーマを表示をする。
            //　デフォルトのアイコン表示
            ThemeIcon.gameObject.SetActive(true);
            ThemeIconLight.gameObject.SetActive(false);

            // テーマが発生している場合はデータに応じてグレーアウトを解除
            if (!string.IsNullOrEmpty(p.themeText))
            {
                ThemeIcon.sprite.color = Color.white;   // 明るく表示
                ThemeIconLight.gameObject.SetActive(true);
                ThemeText.text = p.themeText;
            }
            else
            {
                // テーマがない場合ダーク表示
                ThemeIcon.sprite.color = SSColor.Convert(100, 100, 100);

                // 発動中のテーマがない場合は、テーマ文言「-」を表記する
                ThemeText.text = "-";
            }

        }

        void CardListAllocatePosition(int memberCount)
        {
            // With CardArea 384 and 7 members the interval is 64, the same as the fixed spacing.
            // With 9 members it is 48, so the last card still ends at x = 384. The value is used
            // only when memberCount exceeds six.
            float interval = CardArea / (memberCount - 1);

            for (int i = 0; i < CardList.Length; ++i)
            {
                float x = 0.0f;
                if (6 < memberCount)
                {
                    x = i * interval;
                }
                else
                {
                    x = i * CardInterval.x;
                }

                CardList[i].transform.localPosition = new Vector3(x, 0f, i * CardInterval.z);
                // Every card in CardList is positioned, but only indices below memberCount stay
                // active.
                CardList[i].gameObject.SetActive(i < memberCount ? true : false);
            }
        }

        /// <summary>
        /// Reverses the card-list part of UpdateInfo: it disables the button and hides both bases
        /// and every card, leaving grade and theme as they are.
        /// </summary>
        void HideCardList()
        {
            Button.isEnabled = false;
            CardListBase.gameObject.SetActive(false);
            BarBase.gameObject.SetActive(false);

            for (int i = 0; i < CardList.Length; ++i)
            {
                CardList[i].gameObject.SetActive(false);
            }
        }

    }
}
