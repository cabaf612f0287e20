/*
 * Fills in one purchasable shop entry from a Params bundle. Refresh sets the item texture, writes
 * the price into either the normal label or the top-price label, and for card packs shows the
 * normal or the premium pack and passes it the selected pack index. Each *Visible property wraps
 * one child's active flag: it reads false and ignores writes when that child is not assigned.
 * Refresh uses these properties to toggle parts. After a write it reads the property back to check
 * that the part exists before touching its label.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class ShopBuyItemObject : View
    {
        /// <summary>
        /// Plain data that the caller fills before calling Refresh. isNormal and packIndex are read
        /// only when isCardPack is true.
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

            public Params()
            {
            }
        }


        /// <summary>
        /// Item artwork. It also guards the texture update, because Refresh loads a texture only
        /// while Box is active.
        /// </summary>
        public UITexture Box;

        public UICache PriceBase;
        public UILabel Price;

        public UICache PriceMaxBase;
        public UILabel PriceMax;

        public CardPackObject NormalPack;
        public CardPackObject PremiumPack;

        public ShopBuyItemObject()
            : base()
        {
        }

        /// <summary>
        /// Reads false and ignores writes when Box or its GameObject is missing. activeSelf is the
        /// object's own flag, so it can read true while a parent is inactive. The price and pack
        /// properties below follow the same pattern for their own parts.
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
        /// p must not be null. The Box texture is reloaded only while Box is already active, and
        /// MakePixelPerfect then resizes the widget to match the newly set texture.
        /// </summary>
        public void Refresh(Params p)
        {
            if (BoxVisible)
            {
                Box.SetTexture(p.itemPath, false, true);
                Box.MakePixelPerfect();
            }

            // 初期化
            PriceVisible = false;
            // Hiding both price parts first means an entry that switches between normal and top
            // price, or loses its price, does not keep an old label on screen.
            PriceMaxVisible = false;

            // 金額設定して表示
            if (!string.IsNullOrEmpty(p.price))
            {
                // A null or empty price leaves both parts hidden by the reset above. Otherwise
                // isPriceMax picks PriceMax over Price.
                if (!p.isPriceMax)
                {
                    PriceVisible = true;
                    // Reading PriceVisible back after setting it gives true only when PriceBase
                    // exists, so the label is written only when its part is present.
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
            }

            // カードパックかどうか
            if (p.isCardPack)
            {
                // isNormal chooses which pack object is shown and refreshed with packIndex. The
                // other pack's visibility is not touched here.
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
        }
    }
}
