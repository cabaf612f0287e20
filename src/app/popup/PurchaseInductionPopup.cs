/*
 * Shows a full-screen image popup that leads the player either straight into a purchase or into
 * the shop, depending on the button type in its parameters. OnBuild clears the shared static
 * buyingItem, then Refresh sets the image and, for a direct buy, fills buyingItem from the
 * matching store's display list and from it the price label and icon. A buy touch preloads the
 * item image and opens a confirmation popup. On OK, local pre-checks run, then the purchase is
 * dispatched to StoreControl by shop type. Each result callback completes the loading indicator
 * and opens an outcome popup that closes this one when dismissed.
 */
namespace com.quaretra.superstar.app.popup
{
    using com.quaretra.superstar.app;
    using com.quaretra.superstar.app.control;
    using com.quaretra.superstar.app.control.contents;
    using com.quaretra.superstar.app.view;
    using com.quaretra.superstar.client.model.type;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class PurchaseInductionPopup : Popup
    {
        public UITexture BaseTexture;
        public UIButtonMessage BlankBtn;
        public UIButtonMessage BuyDirectBtn;
        public UILabel BuyDirectPrice;
        public UILabel BuyDirectTitle;
        public UISprite BuyDirectIcon;
        public UIButtonMessage OpenShopBtn;
        public UILabel OpenShopTitle;
        /// <summary>
        /// BaseTexture is scaled to 1136 by 640 with z 0 on every Initialize.
        /// </summary>
        private readonly Vector3 textureScale = new Vector3(1136f, 640f, 0f);
        /// <summary>
        /// 0xa9 is 169 and 0x8b is 139. GetShopBuyPopupParams passes the high value for InvenExpand
        /// and Package and the low value for every other shop type.
        /// </summary>
        private readonly int messageHeightHigh = 0xa9;
        private readonly int messageHeightLow = 0x8b;
        private int testIndex = 1;
        /// <summary>
        /// This is static, so one BuyingObject is shared by every instance of this popup. Each
        /// OnBuild clears and refills it, and the confirmation flow later reads whatever it holds
        /// at that moment.
        /// </summary>
        private static BuyingObject buyingItem = new BuyingObject();

        /// <summary>
        /// Hides both action buttons and the base popup's title, icon, message and OK parts;
        /// Refresh then turns on only the button that applies. Dispose resets buyingItem so fields
        /// left by an earlier popup do not carry over when ResetBuyingObject finds no matching
        /// entry.
        /// </summary>
        private void Initialize()
        {
            this.BaseTexture.transform.localScale = this.textureScale;
            this.BuyDirectBtn.gameObject.SetActive(false);
            this.OpenShopBtn.gameObject.SetActive(false);
            base.TitleBase.gameObject.SetActive(false);
            base.IconBase.gameObject.SetActive(false);
            base.MessageBase.gameObject.SetActive(false);
            base.BtnOkBase.gameObject.SetActive(false);
            buyingItem.Dispose();
        }

        /// <summary>
        /// Only Ok leads to the success popup. Any other result shows the generic failure popup,
        /// and both popups close this one when dismissed.
        /// </summary>
        private void OnBuyCardInvenExpandResult(StoreControl.CARDINVEN_RESULT result)
        {
            LoadingIndicator.Complete();
            switch (result)
            {
                case StoreControl.CARDINVEN_RESULT.Ok:
                    ViewControl.OpenBuySucceedPopup(() => base.Close());
                    return;
            }
            ViewControl.OpenBuyFailedByExceptPopup(() => base.Close());
        }

        /// <summary>
        /// On Ok with a reward list, the rewards are shown first as a Card-type provide screen, and
        /// the success popup opens only after that screen closes. On Ok with a null list, the
        /// method returns without opening a popup or closing this one. Cash and gold shortages get
        /// their own popups; any other result gets the generic failure popup.
        /// </summary>
        private void OnBuyCardPackResult(StoreControl.CARDPACK_RESULT result, List<ProvideControl.Provide> list)
        {
            LoadingIndicator.Complete();
            switch (result)
            {
                case StoreControl.CARDPACK_RESULT.Ok:
                    if (list != null)
                    {
                        ProvideControl.Clear();
                        ProvideControl.AddRewards(list);
                        string title = LocaleControl.GetString(120101001);
                        string message = LocaleControl.GetString(120102001);
                        string buttonText = LocaleControl.GetString(120104001);
                        ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.Card, title, message, buttonText, null, -1, null));
                        ProvideControl.Open(delegate {
                            ViewControl.OpenBuySucceedPopup(() => base.Close());
                        });
                    }
                    return;

                case StoreControl.CARDPACK_RESULT.CashShortage:
                    ViewControl.OpenCashShortagePopup(() => base.Close());
                    return;

                case StoreControl.CARDPACK_RESULT.GoldShortage:
                    ViewControl.OpenGoldShortagePopup(() => base.Close());
                    return;
            }
            ViewControl.OpenBuyFailedByExceptPopup(() => base.Close());
        }

        /// <summary>
        /// Skip closes this popup at once. Ok shows the provide screen before success when a list
        /// is given, or success directly when not. Cancel and the two Fail values each map to their
        /// own failure popup. Already opens a restart popup with no callback, so this popup is not
        /// closed from here. Any other value falls through to the generic failure.
        /// </summary>
        private void OnBuyInAppResult(StoreControl.IAP_RESULT result, List<ProvideControl.Provide> list)
        {
            LoadingIndicator.Complete();
            switch (result)
            {
                case StoreControl.IAP_RESULT.Skip:
                    base.Close();
                    return;

                case StoreControl.IAP_RESULT.Ok:
                    if (list != null)
                    {
                        ProvideControl.Clear();
                        ProvideControl.AddRewards(list);
                        string title = LocaleControl.GetString(60201001);
                        string message = LocaleControl.GetString(60202001);
                        string buttonText = LocaleControl.GetString(60204001);
                        ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, message, buttonText, null, -1, null));
                        ProvideControl.Open(delegate {
                            ViewControl.OpenBuySucceedPopup(() => base.Close());
                        });
                        return;
                    }
                    ViewControl.OpenBuySucceedPopup(() => base.Close());
                    return;

                case StoreControl.IAP_RESULT.Cancel:
                    ViewControl.OpenBuyFailedByCanceledPopup(() => base.Close());
                    return;

                case StoreControl.IAP_RESULT.Fail:
                case StoreControl.IAP_RESULT.FailFromChannel:
                    ViewControl.OpenBuyFailedByIAPMarketPopup(() => base.Close());
                    return;

                case StoreControl.IAP_RESULT.Already:
                    ViewControl.OpenRestartWithAlreadyPurchase();
                    return;
            }
            ViewControl.OpenBuyFailedByExceptPopup(() => base.Close());
        }

        /// <summary>
        /// Returns true when the purchase may go ahead. When it returns false, it has already
        /// completed the loading indicator and opened a failure popup with a null callback, and the
        /// caller then closes this popup itself. Cash, Gold, Ticket, MonthlyFree and Package have
        /// no local checks.
        /// </summary>
        private bool ExceptionBeforeBuy()
        {
            Params paramBuffer = (Params) base.ParamBuffer;
            switch (paramBuffer.data.ShopType)
            {
                case ShopPopup.TYPE.Cash:
                case ShopPopup.TYPE.Gold:
                case ShopPopup.TYPE.Ticket:
                case ShopPopup.TYPE.MonthlyFree:
                case ShopPopup.TYPE.Package:
                    break;

                case ShopPopup.TYPE.CardPack:
                {
                    CardStoreControl.Data data = CardStoreControl.DisplayList[paramBuffer.data.OrderIndex];
                    // The inventory check counts bonus cards too. For example, Quantity 10 plus
                    // BonusQuantity 1, with 95 cards held and a maximum of 100, gives 100 < 106,
                    // so the inventory-full popup opens.
                    int num2 = data.Quantity + data.BonusQuantity;
                    if (UserControl.CardInvenMaxCount < (InventoryControl.CardMap.Count + num2))
                    {
                        LoadingIndicator.Complete();
                        ViewControl.OpenBuyFailedByInvenFullPopup(null);
                        return false;
                    }
                    // The checks run in order: inventory space first, then Diamond for premium
                    // packs, then RhythmPoint for normal packs. A pack of any other PaymentType
                    // passes with only the space check.
                    if ((data.PaymentType == ItemCategory.CARD_PACK_PREMIUM) && (UserControl.Diamond < data.Price))
                    {
                        LoadingIndicator.Complete();
                        ViewControl.OpenCashShortagePopup(null);
                        return false;
                    }
                    if ((data.PaymentType == ItemCategory.CARD_PACK_NORMAL) && (UserControl.RhythmPoint < data.Price))
                    {
                        LoadingIndicator.Complete();
                        ViewControl.OpenGoldShortagePopup(null);
                        return false;
                    }
                    break;
                }
                case ShopPopup.TYPE.InvenExpand:
                {
                    // The expansion entry is looked up by the current expansion count, not by
                    // OrderIndex. For example, with a cap of 200, a current maximum of 190 and a
                    // 10 plus 5 expansion, 200 < 205 fails with the max-expand popup.
                    CardInvenExpandStoreControl.Data data3 = CardInvenExpandStoreControl.Find(UserControl.CardInvenExpandCount);
                    int num3 = data3.Quantity + data3.BonusQuantity;
                    if (UserControl.MaxCardInvenExpandCount < (UserControl.CardInvenMaxCount + num3))
                    {
                        LoadingIndicator.Complete();
                        ViewControl.OpenBuyFailedByMaxCardInvenExpandPopup(null);
                        return false;
                    }
                    if ((data3.PaymentType == ItemCategory.CARD_INVENTORY_EXPAND) && (UserControl.Diamond < data3.Price))
                    {
                        LoadingIndicator.Complete();
                        ViewControl.OpenCashShortagePopup(null);
                        return false;
                    }
                    break;
                }
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Non-Ok results get exactly the same handling as other in-app purchases. On Ok, the
        /// indicator is shown again while the subscription status is fetched. Only when that fetch
        /// succeeds does OnBuyInAppResult run, with the original result and list, which also
        /// completes the indicator.
        /// </summary>
        private void OnBuySubscriptionResult(StoreControl.IAP_RESULT result, List<ProvideControl.Provide> list)
        {
            LoadingIndicator.Complete();
            if (result != StoreControl.IAP_RESULT.Ok)
            {
                this.OnBuyInAppResult(result, list);
            }
            else
            {
                LoadingIndicator.Active();
                UserControl.GetSubscribeStatus(true, r => {
                    // Results other than Ok are treated like Except and show the failure popup.
                    switch (r)
                    {
                        case UserControl.GET_SUBSCRIBE_STATUS_RESULT.Ok:
                            this.OnBuyInAppResult(result, list);
                            break;

                        case UserControl.GET_SUBSCRIBE_STATUS_RESULT.Except:
                        default:
                            LoadingIndicator.Complete();
                            ViewControl.OpenBuyFailedByExceptPopup(() => base.Close());
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Initialize must run before Refresh, because Refresh turns on a button that Initialize
        /// turned off and fills the buyingItem that Initialize cleared.
        /// </summary>
        protected override void OnBuild()
        {
            this.Initialize();
            this.Refresh();
        }

        /// <summary>
        /// A touch on the blank area forwards to the same handler as the visible button for the
        /// current ButtonType. Any other ButtonType makes the touch do nothing.
        /// </summary>
        private void OnTouchBlank(GameObject go)
        {
            if (((Params) base.ParamBuffer).data.ButtonType == PurchasePopupControl.ButtonType.BUY)
            {
                this.OnTouchPurchase(go);
            }
            else if (((Params) base.ParamBuffer).data.ButtonType == PurchasePopupControl.ButtonType.SHOP)
            {
                this.OnTouchShop(go);
            }
        }

        /// <summary>
        /// This popup is hidden, not closed, while the item image preloads and the confirmation is
        /// shown. Cancel shows it again. On OK, the loading indicator is activated before the
        /// checks: ExceptionBeforeBuy completes it on failure, and the purchase callbacks complete
        /// it on success.
        /// </summary>
        private void OnTouchPurchase(GameObject go)
        {
            Params paramBuffer = (Params) base.ParamBuffer;
            List<WWWFile.DownloadPath> cacheableList = new List<WWWFile.DownloadPath>();
            AssetControl.AddPathSafe(cacheableList, (WWWFile.DownloadPath) buyingItem.itemPath);
            base.Hide();
            LoadingIndicator.Active();
            AssetControl.PreloadTexture(cacheableList, delegate {
                LoadingIndicator.Complete();
                Popup.Params @params = this.GetShopBuyPopupParams();
                Popup.Open("Popup_Shop_Buy", @params, delegate (Popup pop, Popup.Result btn) {
                    if (btn.isOk)
                    {
                        LoadingIndicator.Active();
                        if (this.ExceptionBeforeBuy())
                        {
                            this.ProcessBuyWithType();
                        }
                        else
                        {
                            base.Close();
                        }
                    }
                    else
                    {
                        base.Show();
                    }
                });
            });
        }

        /// <summary>
        /// This popup closes before the shop popup is opened for the same shop type, with the place
        /// marked as PurchaseInduction. The shop's result callback is empty.
        /// </summary>
        private void OnTouchShop(GameObject go)
        {
            base.Close();
            ShopPopup.Params @params = new ShopPopup.Params {
                icon = LocaleControl.GetString(60101001),
                title = LocaleControl.GetString(60102001),
                type = ((Params) base.ParamBuffer).data.ShopType,
                place = ShopPopup.POPTYPE.PurchaseInduction
            };
            Popup.OpenByScene("Popup_Shop", @params, delegate (Popup pop, Popup.Result btn) {
            });
        }

        /// <summary>
        /// Every type except InvenExpand reads its store's DisplayList at OrderIndex. InvenExpand
        /// uses Find with the current expansion count, matching ExceptionBeforeBuy. MonthlyFree
        /// routes its result through OnBuySubscriptionResult, and Package buys through
        /// BuyBeginnerPackage.
        /// </summary>
        private void ProcessBuyWithType()
        {
            Params paramBuffer = (Params) base.ParamBuffer;
            switch (paramBuffer.data.ShopType)
            {
                case ShopPopup.TYPE.Cash:
                {
                    DiamondStoreControl.Data data = DiamondStoreControl.DisplayList[paramBuffer.data.OrderIndex];
                    StoreControl.BuyDiamond(data, new Action<StoreControl.IAP_RESULT, List<ProvideControl.Provide>>(this.OnBuyInAppResult));
                    break;
                }
                case ShopPopup.TYPE.Gold:
                {
                    RhythmPointStoreControl.Data data2 = RhythmPointStoreControl.DisplayList[paramBuffer.data.OrderIndex];
                    StoreControl.BuyGold(data2, new Action<StoreControl.IAP_RESULT, List<ProvideControl.Provide>>(this.OnBuyInAppResult));
                    break;
                }
                case ShopPopup.TYPE.Ticket:
                {
                    HeadphoneStoreControl.Data data3 = HeadphoneStoreControl.DisplayList[paramBuffer.data.OrderIndex];
                    StoreControl.BuyHeadphone(data3, new Action<StoreControl.IAP_RESULT, List<ProvideControl.Provide>>(this.OnBuyInAppResult));
                    break;
                }
                case ShopPopup.TYPE.CardPack:
                {
                    CardStoreControl.Data data4 = CardStoreControl.DisplayList[paramBuffer.data.OrderIndex];
                    StoreControl.BuyCardPack(data4, new Action<StoreControl.CARDPACK_RESULT, List<ProvideControl.Provide>>(this.OnBuyCardPackResult));
                    break;
                }
                case ShopPopup.TYPE.InvenExpand:
                    StoreControl.BuyCardInvenExpand(CardInvenExpandStoreControl.Find(UserControl.CardInvenExpandCount), new Action<StoreControl.CARDINVEN_RESULT>(this.OnBuyCardInvenExpandResult));
                    break;

                case ShopPopup.TYPE.MonthlyFree:
                {
                    MonthlyFeeStoreControl.Data data5 = MonthlyFeeStoreControl.DisplayList[paramBuffer.data.OrderIndex];
                    StoreControl.BuySubscribe(data5, new Action<StoreControl.IAP_RESULT, List<ProvideControl.Provide>>(this.OnBuySubscriptionResult));
                    break;
                }
                case ShopPopup.TYPE.Package:
                {
                    PackageStoreControl.Data data6 = PackageStoreControl.DisplayList[paramBuffer.data.OrderIndex];
                    StoreControl.BuyBeginnerPackage(data6, new Action<StoreControl.IAP_RESULT, List<ProvideControl.Provide>>(this.OnBuyInAppResult));
                    break;
                }
            }
        }

        /// <summary>
        /// For BUY, ResetBuyingObject must come before ResetPurchaseButton, because the button
        /// reads buyingItem.price. The SHOP branch never touches buyingItem, so it stays as
        /// Initialize cleared it.
        /// </summary>
        private void Refresh()
        {
            Params paramBuffer = (Params) base.ParamBuffer;
            UIWidgetExtension.SetTexture(this.BaseTexture, (TexturePath) paramBuffer.data.PopupImageDownloadPath, false, true, null);
            switch (paramBuffer.data.ButtonType)
            {
                case PurchasePopupControl.ButtonType.BUY:
                    this.BuyDirectBtn.gameObject.SetActive(true);
                    this.BuyDirectTitle.text = LocaleControl.GetString(63104002);
                    this.ResetBuyingObject();
                    this.ResetPurchaseButton();
                    break;

                case PurchasePopupControl.ButtonType.SHOP:
                    this.OpenShopBtn.gameObject.SetActive(true);
                    this.OpenShopTitle.text = LocaleControl.GetString(63004001);
                    break;
            }
        }

        /// <summary>
        /// Each case copies the image path and comma-formatted price only when OrderIndex is below
        /// that store's count. Otherwise buyingItem keeps the cleared values from Initialize, and
        /// price stays null.
        /// </summary>
        private void ResetBuyingObject()
        {
            Params paramBuffer = (Params) base.ParamBuffer;
            switch (paramBuffer.data.ShopType)
            {
                case ShopPopup.TYPE.Cash:
                    if (paramBuffer.data.OrderIndex < DiamondStoreControl.DisplayList.Count)
                    {
                        DiamondStoreControl.Data data = DiamondStoreControl.DisplayList[paramBuffer.data.OrderIndex];
                        buyingItem.itemPath = data.ProductImageDownloadPath;
                        buyingItem.price = data.Price.ToCommaSeparatedString();
                    }
                    break;

                case ShopPopup.TYPE.Gold:
                    if (paramBuffer.data.OrderIndex < RhythmPointStoreControl.DisplayList.Count)
                    {
                        RhythmPointStoreControl.Data data2 = RhythmPointStoreControl.DisplayList[paramBuffer.data.OrderIndex];
                        buyingItem.itemPath = data2.ProductImageDownloadPath;
                        buyingItem.price = data2.Price.ToCommaSeparatedString();
                    }
                    break;

                case ShopPopup.TYPE.Ticket:
                    if (paramBuffer.data.OrderIndex < HeadphoneStoreControl.DisplayList.Count)
                    {
                        HeadphoneStoreControl.Data data3 = HeadphoneStoreControl.DisplayList[paramBuffer.data.OrderIndex];
                        buyingItem.itemPath = data3.ProductImageDownloadPath;
                        buyingItem.price = data3.Price.ToCommaSeparatedString();
                    }
                    break;

                case ShopPopup.TYPE.CardPack:
                    if (paramBuffer.data.OrderIndex < CardStoreControl.DisplayList.Count)
                    {
                        CardStoreControl.Data data4 = CardStoreControl.DisplayList[paramBuffer.data.OrderIndex];
                        buyingItem.itemPath = data4.ProductImageDownloadPath;
                        buyingItem.isCardPack = true;
                        buyingItem.isNormal = data4.PaymentType == ItemCategory.CARD_PACK_NORMAL;
                        // Normal packs keep OrderIndex as packIndex, while other packs add one.
                        // For example, OrderIndex 0 normal gives 0, and OrderIndex 2 premium gives
                        // 3.
                        buyingItem.packIndex = (data4.PaymentType == ItemCategory.CARD_PACK_NORMAL) ? paramBuffer.data.OrderIndex : (paramBuffer.data.OrderIndex + 1);
                        buyingItem.price = data4.Price.ToCommaSeparatedString();
                    }
                    break;

                case ShopPopup.TYPE.InvenExpand:
                    // Here OrderIndex only gates the branch against DisplayCount. The data itself
                    // comes from the current expansion count.
                    if (paramBuffer.data.OrderIndex < CardInvenExpandStoreControl.DisplayCount)
                    {
                        CardInvenExpandStoreControl.Data data5 = CardInvenExpandStoreControl.Find(UserControl.CardInvenExpandCount);
                        buyingItem.itemPath = data5.ProductImageDownloadPath;
                        buyingItem.price = data5.Price.ToCommaSeparatedString();
                    }
                    break;

                case ShopPopup.TYPE.MonthlyFree:
                    if (paramBuffer.data.OrderIndex < MonthlyFeeStoreControl.DisplayList.Count)
                    {
                        // MonthlyFree and Package are bounds-checked against DisplayList.Count but
                        // fetched with Find(OrderIndex) rather than by list index.
                        MonthlyFeeStoreControl.Data data6 = MonthlyFeeStoreControl.Find(paramBuffer.data.OrderIndex);
                        buyingItem.itemPath = data6.ProductImageDownloadPath;
                        buyingItem.price = data6.Price.ToCommaSeparatedString();
                    }
                    break;

                case ShopPopup.TYPE.Package:
                    if (paramBuffer.data.OrderIndex < PackageStoreControl.DisplayList.Count)
                    {
                        PackageStoreControl.Data data7 = PackageStoreControl.Find(paramBuffer.data.OrderIndex);
                        buyingItem.itemPath = data7.ProductImageDownloadPath;
                        buyingItem.price = data7.Price.ToCommaSeparatedString();
                    }
                    break;
            }
        }

        private void ResetPurchaseButton()
        {
            Params paramBuffer = (Params) base.ParamBuffer;
            // The price label is copied from buyingItem, so it reflects whatever ResetBuyingObject
            // stored, including null when no entry matched.
            this.BuyDirectPrice.text = buyingItem.price;
            switch (paramBuffer.data.ShopType)
            {
                case ShopPopup.TYPE.Cash:
                case ShopPopup.TYPE.Gold:
                case ShopPopup.TYPE.Ticket:
                case ShopPopup.TYPE.MonthlyFree:
                case ShopPopup.TYPE.Package:
                    this.BuyDirectIcon.spriteName = "icon_won";
                    break;

                case ShopPopup.TYPE.CardPack:
                    // The card pack icon depends on OrderIndex alone, not on PaymentType. Indexes
                    // 0 and 1 show price_gold, and 2 and above show price_cash.
                    if (paramBuffer.data.OrderIndex >= 2)
                    {
                        this.BuyDirectIcon.spriteName = "price_cash";
                    }
                    else
                    {
                        this.BuyDirectIcon.spriteName = "price_gold";
                    }
                    break;

                case ShopPopup.TYPE.InvenExpand:
                    this.BuyDirectIcon.spriteName = "price_cash";
                    break;
            }
        }

        /// <summary>
        /// Builds the confirmation popup's content from fixed locale keys and the current
        /// buyingItem. Within this class, isPriceMax is only ever reset to false by Dispose.
        /// </summary>
        private ShopBuyPopup.Params GetShopBuyPopupParams()
        {
            Params paramBuffer = (Params) base.ParamBuffer;
            return new ShopBuyPopup.Params { 
                icon = LocaleControl.GetString(62701001), 
                title = LocaleControl.GetString(62702001), 
                message = LocaleControl.GetString(62703001), 
                btnOkText = LocaleControl.GetString(62704001), 
                btnCancelText = LocaleControl.GetString(62704002), 
                messageHeight = (((paramBuffer.data.ShopType == ShopPopup.TYPE.InvenExpand) || (paramBuffer.data.ShopType == ShopPopup.TYPE.Package)) ? this.messageHeightHigh : this.messageHeightLow), 
                itemPath = buyingItem.itemPath, 
                isCardPack = buyingItem.isCardPack, 
                isNormal = buyingItem.isNormal, 
                packIndex = buyingItem.packIndex, 
                isPriceMax = buyingItem.isPriceMax
            };
        }

        public class Params : Popup.Params
        {
            public PurchasePopupControl.Data data;
        }

        /// <summary>
        /// Dispose here resets every field to its default value rather than releasing resources.
        /// This lets the one static instance be reused for each popup build.
        /// </summary>
        public class BuyingObject : IDisposable
        {
            public bool isCardPack;
            public bool isNormal;
            public bool isPriceMax;
            public TexturePath itemPath;
            public int packIndex;
            public string price;

            public void Dispose()
            {
                this.itemPath = default(TexturePath);
                this.isPriceMax = false;
                this.price = null;
                this.isCardPack = false;
                this.isNormal = false;
                this.packIndex = 0;
            }
        }
    }
}
