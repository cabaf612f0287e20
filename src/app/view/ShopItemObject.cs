/*
 * Renders one shop item tile with more states than the purchase entry. Refresh keeps the given
 * Params in param and turns the whole tile on or off from isActive, stopping early for inactive
 * tiles. For active tiles it then sets the texture, the price, the card pack and a disabled
 * overlay. For monthly items it also shows either a buy button or an in-use button with the days
 * remaining. Refresh_Small is a separate compact layout that moves and shrinks the price block and
 * hides the button group. It reads the current price visibility, so it acts on whatever an earlier
 * Refresh left.
 */
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class ShopItemObject : View
    {
        /// <summary>
        /// Filled by the caller. The reference last passed to Refresh is kept in param, so later
        /// changes to that object are visible through the field.
        /// </summary>
        public class Params
        {
            // 楽曲やアイテムのテクスチャパス 
            public TexturePath itemPath;

            // 金額が最高額かどうか
            public bool isPriceMax;
            // 金額
            public string price;

            // カードパックかどうか
            public bool isCardPack;
            // カードパック。true:ノーマルパック, false:プレミアムパック
            public bool isNormal;
            // カードパック：選択中のパック
            public int packIndex;

            // アクティブ状態かどうか
            public bool isActive;
            // ディスエーブル状態かどうか
            public bool isDiabled;
            // 月額制かどうか
            public bool isMonthlyFee;
            // 期間アイテムの残り有効期間
            public TimeSpan remainingTime;

            /// <summary>
            /// Format string for the remaining-days label. Refresh passes the rounded day count as
            /// argument {0}.
            /// </summary>
            public String daysText;

            public Params()
            {
            }
        }


        public UITexture Box;
        public UITexture Effect;

        public UICache PriceBase;
        public UILabel Price;

        public UICache PriceMaxBase;
        public UILabel PriceMax;

        public CardPackObject NormalPack;
        public CardPackObject PremiumPack;

        public UICache Disabled;

        public UICache Btn;
        public UICache BtnBuy;
        public UICache BtnUsed;
        public UILabel RemainingTime;

        /// <summary>
        /// Set by Refresh even for inactive tiles, because the assignment comes before the early
        /// return.
        /// </summary>
        public ShopItemObject.Params param;

        public ShopItemObject()
            : base()
        {

        }

        /// <summary>
        /// Reads false and ignores writes when Box or its GameObject is missing. The price, pack
        /// and IsDisable properties below repeat this pattern for their own parts.
        /// </summary>
        public bool BoxVisible
        {
            get
            {
                if ((null != Box) && (null != Box.gameObject))
                {
                    return Box.gameObject.activeSelf;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if ((null != Box) && (null != Box.gameObject))
                {
                    Box.gameObject.SetActive(value);
                }
            }
        }

        public bool PriceVisible
        {
            get
            {
                if ((null != PriceBase) && (null != PriceBase.gameObject))
                {
                    return PriceBase.gameObject.activeSelf;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if ((null != PriceBase) && (null != PriceBase.gameObject))
                {
                    PriceBase.gameObject.SetActive(value);
                }
            }
        }

        public bool PriceMaxVisible
        {
            get
            {
                if ((null != PriceMaxBase) && (null != PriceMaxBase.gameObject))
                {
                    return PriceMaxBase.gameObject.activeSelf;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if ((null != PriceMaxBase) && (null != PriceMaxBase.gameObject))
                {
                    PriceMaxBase.gameObject.SetActive(value);
                }
            }
        }

        public bool NormalPackVisible
        {
            get
            {
                if ((null != NormalPack) && (null != NormalPack.gameObject))
                {
                    return NormalPack.gameObject.activeSelf;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if ((null != NormalPack) && (null != NormalPack.gameObject))
                {
                    NormalPack.gameObject.SetActive(value);
                }
            }
        }

        public bool PremiumPackVisible
        {
            get
            {
                if ((null != PremiumPack) && (null != PremiumPack.gameObject))
                {
                    return PremiumPack.gameObject.activeSelf;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if ((null != PremiumPack) && (null != PremiumPack.gameObject))
                {
                    PremiumPack.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// True while the Disabled overlay is active. Refresh sets it together with the Box alpha.
        /// </summary>
        public bool IsDisable
        {
            get
            {
                if ((null != Disabled) && (null != Disabled.gameObject))
                {
                    return Disabled.gameObject.activeSelf;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if ((null != Disabled) && (null != Disabled.gameObject))
                {
                    Disabled.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// The tile's own active flag is set before anything else, so an inactive tile is hidden
        /// without touching any child, and p.isActive false returns right after.
        /// </summary>
        public void Refresh(Params p)
        {
            this.param = p;
            // 活性状態を渡して非活性表示する
            this.gameObject.SetActive(p.isActive);

            // 非アクティブであれば何もしない
            if (!p.isActive)
            {
                return;
            }

            // The texture reloads only while Box is active. MakePixelPerfect then resizes the
            // widget to the new texture.
            if (BoxVisible)
            {
                Box.SetTexture(p.itemPath, false, true);
                Box.MakePixelPerfect();
            }

            // 初期化
            PriceVisible = false;
            PriceMaxVisible = false;

            // 金額設定して表示
            if (!p.isPriceMax)
            {
                PriceVisible = true;
                if (PriceVisible)
                {
                    Price.text = p.price;
                }
            }
            else
            {
                PriceMaxVisible = true;
                if (PriceMaxVisible)
                {
                    PriceMax.text = p.price;
                }
            }

            // 初期化
            NormalPackVisible = false;
            // Both packs are hidden first, so a tile reused for a non-pack item, or one switching
            // pack kind, shows at most the one pack picked below.
            PremiumPackVisible = false;

            // カードパック
            if (p.isCardPack)
            {
                if (p.isNormal)
                {
                    NormalPackVisible = true;
                    if (NormalPackVisible)
                    {
                        NormalPack.Refresh(p.packIndex);
                    }
                }
                else
                {
                    PremiumPackVisible = true;
                    if (null != PremiumPack)
                    {
                        PremiumPack.Refresh(p.packIndex);
                    }
                }
            }

            // ディスエーブル状態も渡す
            if (p.isDiabled)
            {
                IsDisable = true;
                Box.alpha = 0.2f;
            }
            else
            {
                IsDisable = false;
                Box.alpha = 1f;
            }

            // Btn is turned on for monthly items and turned off for all other items.
            if (p.isMonthlyFee)
            {
                if ((null != Btn) && (null != Btn.gameObject))
                {
                    Btn.gameObject.SetActive(true);
                }
                // Remaining days are rounded up. For example, 2.3 days gives 3, and any positive
                // fraction such as 0.01 days gives 1, so the in-use state lasts until the time has
                // fully run out. Zero or negative spans give 0 or less and show the buy button.
                float days = Mathf.Ceil((float)p.remainingTime.TotalDays);
                if (days > 0)
                {
                    // BtnBuy, BtnUsed and RemainingTime have no null checks, unlike Btn, so
                    // monthly items need all three assigned.
                    BtnBuy.gameObject.SetActive(false);
                    BtnUsed.gameObject.SetActive(true);
                    // daysText receives the rounded count as {0}. For example, with 3 days and a
                    // format of "{0}d" the label reads "3d".
                    RemainingTime.text = string.Format(p.daysText, (int)days);
                }
                else
                {
                    BtnBuy.gameObject.SetActive(true);
                    BtnUsed.gameObject.SetActive(false);
                }
            }
            else if ((null != Btn) && (null != Btn.gameObject))
            {
                Btn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 初回の簡易メニュー用表示
        /// </summary>
        public void Refresh_Small(TexturePath path)
        {
            if (BoxVisible)
            {
                Box.SetTexture(path, false, true);
                Box.MakePixelPerfect();
            }

            // 初回起動時の簡易メニュー用に表示を変更
            if (PriceVisible)
            {
                Price.transform.parent.localPosition = new Vector3(-50f, -87f, -50f);
                Price.transform.parent.localScale = new Vector3(0.9f, 0.9f, 1f);
            }
            // Hides the button group whatever the monthly state was.
            if ((null != Btn) && (null != Btn.gameObject))
            {
                Btn.gameObject.SetActive(false);
            }
        }
    }
}
