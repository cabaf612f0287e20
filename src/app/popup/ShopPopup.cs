/*
 * Shows the shop as a popup with one tab per product category, fills each tab's item slots from
 * the matching store list, and runs a confirm-then-buy flow for each kind of product. Opening it
 * sets the tab labels, selects the requested tab through SetState, and cross-fades background
 * music: every other playing track fades to zero while the shop track fades in, and closing
 * reverses this. Selecting a tab runs SetItems, which fills the slots and records the last filled
 * slot's height so SetScaleBg can size the scrolling background. Each buy handler hides the shop,
 * preloads the product image, and opens a confirm popup built by CreateParams. Its result goes
 * through shared handlers that show a notice and then bring the shop back.
 */
namespace com.quaretra.superstar.app.popup
{
    using com.quaretra.superstar.app.control;
    using com.quaretra.superstar.app.control.contents;
    using com.quaretra.superstar.app.control.external;
    using com.quaretra.superstar.app.view;
    using com.quaretra.superstar.client.model.type;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class ShopPopup : Popup
    {
        /// <summary>
        /// One tab of the shop: its header parts and the slots it shows. SelectedMenu looks tabs up
        /// by the numeric value of TYPE, so the serialized order of Menus must match the enum
        /// order.
        /// </summary>
        [Serializable]
        public class Menu
        {
            public UICache Base;
            public UICache Box;
            public UICache Icon;
            public UILabel Text;
            public UICache ItemBase;
            public List<ShopItemObject> Items;
        }

        /// <summary>
        /// Open parameters read in OnBuild; type picks the tab that is selected first.
        /// </summary>
        public class Params : Popup.Params
        {
            public ShopPopup.TYPE type;
            public ShopPopup.POPTYPE place;
        }

        public enum POPTYPE
        {
            Normal,
            PurchaseInduction
        }

        /// <summary>
        /// Values double as indexes into Menus and as the numbers that tab buttons carry in their
        /// GameObject names, which OnMenu reads.
        /// </summary>
        public enum TYPE
        {
            Cash,
            Gold,
            Ticket,
            CardPack,
            InvenExpand,
            MonthlyFree,
            Package
        }

        public UICache BtnSupportBase;
        /// <summary>
        /// Fixed heights added around the last slot's offset in SetScaleBg: 328 at the start and 40
        /// at the end.
        /// </summary>
        private float bgEndHeidht = 40f;
        private float bgStartHeight = 328f;
        public List<ShopPopup.Menu> Menus;
        private ShopPopup.TYPE Type;
        /// <summary>
        /// Tracks that were playing when the shop opened, kept so OnClose can fade them back in;
        /// emptied at close.
        /// </summary>
        private FastArray<MiniAudioCS> PrevBgms = new FastArray<MiniAudioCS>(4);
        /// <summary>
        /// Shared by every ShopPopup and every fade coroutine as the lists handed to FadeOutAudio
        /// and FadeInAudio. They are cleared and refilled on each open and close. Older coroutines
        /// stop at their next Generation check, so they never touch the lists again after a refill.
        /// </summary>
        private static LinkedList<MiniAudioCS> PrevBgmsFO = new LinkedList<MiniAudioCS>();
        private static LinkedList<MiniAudioCS> PrevBgmsFI = new LinkedList<MiniAudioCS>();
        /// <summary>
        /// Incremented by each OnBuild and OnClose. Each fade coroutine keeps the value it was
        /// given and quits once Generation differs, so only the newest cross-fade keeps changing
        /// volumes.
        /// </summary>
        private static int Generation;
        /// <summary>
        /// Local Y of the parent of the last filled slot, written by SetItems and read by
        /// SetScaleBg. It is only written when a slot gets data, so a tab with no products keeps
        /// the value from the tab shown before it.
        /// </summary>
        private float lastItemPosY;

        private static Popup.OnResultCallback adj;

        /// <summary>
        /// The cast of Type to int picks the entry; a value outside the Menus range throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private ShopPopup.Menu SelectedMenu
        {
            get
            {
                return this.Menus[(int) this.Type];
            }
        }

        protected override void OnStart()
        {
            base.transform.HideTransform();
            // Stays locked while the shop is open; OnClose holds the matching Unlock, so the two
            // must stay paired.
            AnySdkControl.FBtn.Lock();
        }

        protected override void OnBuild()
        {
            // ParamBuffer must be a ShopPopup.Params, or the cast throws InvalidCastException.
            ShopPopup.Params @params = (ShopPopup.Params)this.ParamBuffer;
            // Labels go to Menus 0 through 6 in TYPE order, so the list needs at least seven
            // entries.
            this.Menus[0].Text.text = LocaleControl.GetString(62503001);
            this.Menus[1].Text.text = LocaleControl.GetString(62503002);
            this.Menus[2].Text.text = LocaleControl.GetString(62503003);
            this.Menus[3].Text.text = LocaleControl.GetString(62503004);
            this.Menus[4].Text.text = LocaleControl.GetString(62503005);
            this.Menus[5].Text.text = LocaleControl.GetString(62503006);
            this.Menus[6].Text.text = LocaleControl.GetString(62503007);
            // The tab is selected before the music changes, which fills its slots and sizes the
            // background.
            this.SetState(@params.type);

            // Fade BGM
            ++Generation;

            // The shop track is started first, so the loop below can skip it while collecting the
            // tracks that were already playing.
            MiniAudioCS shopBgm = BgmPlayer.Play(AssetControl.BGM_SHOP, true, 0, true, true);

            PrevBgmsFO.Clear();
            PrevBgmsFI.Clear();

            // Every other track goes both into PrevBgms, to be restored at close, and into the
            // fade-out list.
            for (int i = 0, imax = BgmPlayer.Count; i < imax; ++i)
            {
                MiniAudioCS audio = BgmPlayer.GetAt(i);
                if (audio == shopBgm)
                {
                    continue;
                }
                this.PrevBgms.Add(audio);
                PrevBgmsFO.AddLast(audio);
            }

            if (0 < PrevBgmsFO.Count)
            {
				// With isAutoClose false the tracks are lowered to zero but left open, so OnClose
				// can raise them again. At 0.0334 per frame a track at full volume reaches zero
				// after 30 frames (1 - 30 × 0.0334 = -0.002, clamped to 0).
				CoroutineTaskManager.AddTask(FadeOutAudio(PrevBgmsFO, 0.033400f, false, Generation));
			}

			// The shop track rises at the same rate, about 30 frames from 0 to full volume.
			PrevBgmsFI.AddLast(shopBgm);
			CoroutineTaskManager.AddTask(FadeInAudio(PrevBgmsFI, 0.033400f, Generation));
        }

        private void SetPurchasePopup()
        {
            //	추가구매유도 팝업 열기
            LoadingIndicator.Active();
            // When no data exists for the shop scene, the method completes the loading indicator
            // it just started and opens nothing.
            PurchasePopupControl.Data popupData = PurchasePopupControl.FindBySceneType(PurchasePopupControl.UseSceneType.SHOP);
            if (popupData == null)
            {
                LoadingIndicator.Complete();
                return;
            }

            PurchaseInductionPopup.Params @param = new PurchaseInductionPopup.Params();
            @param.data = popupData;
            // The callback records the confirm time whichever button closed the popup.
            Popup.Open(
                "Popup_PurchaseInduction", 
                @param, 
                delegate(Popup pop, Popup.Result btn)
                {
                    LoadingIndicator.Complete();
                    PurchasePopupControl.SetPurchasePopupConfirmTimeMs(
                        PurchasePopupControl.UseSceneType.SHOP, TimeControl.CurrentTimeMs);
                }
            );
        }

        /// <summary>
        /// Reverses the cross-fade from OnBuild: the shop track fades out and is closed at zero
        /// volume, and the tracks saved in PrevBgms fade back in. Generation is incremented first,
        /// which stops any fade still running from OnBuild before its lists are reused here.
        /// </summary>
        protected override void OnClose()
        {
            // Fade BGM
            ++Generation;

            PrevBgmsFO.Clear();

            int audioIndex;
            // FindIndex returns -1 when the shop track is not playing, and then nothing fades out.
            if (-1 != (audioIndex = BgmPlayer.FindIndex(AssetControl.BGM_SHOP)))
            {
                PrevBgmsFO.AddLast(BgmPlayer.GetAt(audioIndex));
                CoroutineTaskManager.AddTask(FadeOutAudio(PrevBgmsFO, 0.033400f, true, Generation));
            }

            PrevBgmsFI.Clear();

            for (int i = 0, imax = this.PrevBgms.Count; i < imax; ++i)
            {
                PrevBgmsFI.AddLast(this.PrevBgms[i]);
            }

            if (0 < PrevBgmsFI.Count)
            {
                CoroutineTaskManager.AddTask(FadeInAudio(PrevBgmsFI, 0.033400f, Generation));
            }

            // Cleared after copying, so the next open starts with an empty record.
            this.PrevBgms.Clear();
            
            AnySdkControl.FBtn.Unlock();
        }

        /// <summary>
        /// Each frame lowers every listed track by speed and removes a track once it reaches zero,
        /// closing it when isAutoClose is set. The loop ends when the list is empty or when
        /// Generation no longer equals gen. The first check covers a newer open or close that
        /// happened before this task first ran.
        /// </summary>
        static IEnumerator FadeOutAudio(LinkedList<MiniAudioCS> audioList, float speed, bool isAutoClose, int gen)
        {
            if (gen != Generation)
            {
                yield break;
            }
            
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();

            while (0 < audioList.Count)
            {
                LinkedListNode<MiniAudioCS> node = audioList.First;

                while (null != node)
                {
                    MiniAudioCS audio = node.Value;

                    // Only entries that are non-null and for which mina_is_valid returns 0 are
                    // faded; any other entry falls through and is removed unchanged.
                    if (null != audio && 0 == MiniAudioCS.mina_is_valid(audio.Handle, audio.UniqueKey))
                    {
                        float vol = MiniAudioCS.GetVolume(audio.Handle);
                        vol = Mathf.Clamp01(vol - speed);
                        MiniAudioCS.SetVolume(audio.Handle, vol);

                        // Tracks still above zero stay in the list for the next frame.
                        if (0 < vol)
                        {
                            node = node.Next;
                            continue;
                        }

                        if (isAutoClose)
                        {
                            audio.Close();
                        }
                    }

                    // The next node is read before Remove, because a removed LinkedListNode's Next
                    // is null.
                    LinkedListNode<MiniAudioCS> nodeTemp = node;
                    node = node.Next;
                    audioList.Remove(nodeTemp);
                }

                // Yields once per frame. The check after it ends this fade as soon as a newer open
                // or close has started one.
                yield return wfef;

                if (gen != Generation)
                {
                    yield break;
                }
            }
        }

        /// <summary>
        /// Mirror of FadeOutAudio: raises volume by speed each frame and removes a track once it
        /// reaches 1. Tracks are never closed here.
        /// </summary>
        static IEnumerator FadeInAudio(LinkedList<MiniAudioCS> audioList, float speed, int gen)
        {
            if (gen != Generation)
            {
                yield break;
            }

            WaitForEndOfFrame wfef = new WaitForEndOfFrame();

            while (0 < audioList.Count)
            {
                LinkedListNode<MiniAudioCS> node = audioList.First;
                
                while (null != node)
                {
                    MiniAudioCS audio = node.Value;

                    if (null != audio && 0 == MiniAudioCS.mina_is_valid(audio.Handle, audio.UniqueKey))
                    {
                        float vol = MiniAudioCS.GetVolume(audio.Handle);
                        vol = Mathf.Clamp01(vol + speed);
                        MiniAudioCS.SetVolume(audio.Handle, vol);
                        
                        // Example: a track at 0.98 becomes 1 after clamping and leaves the list; a
                        // track at 0.95 becomes 0.9834 and stays.
                        if (1 > vol)
                        {
                            node = node.Next;
                            continue;
                        }
                    }

                    LinkedListNode<MiniAudioCS> nodeTemp = node;
                    node = node.Next;
                    audioList.Remove(nodeTemp);
                }

                yield return wfef;
                
                if (gen != Generation)
                {
                    yield break;
                }
            }
        }

        /// <summary>
        /// Stores type, then walks every tab. The selected tab gets its box and slots shown, black
        /// icon and text, and its slots refilled through SetItems; the others are hidden and drawn
        /// white. The selected tab is found by reference comparison with SelectedMenu.
        /// </summary>
        private void SetState(ShopPopup.TYPE type)
        {
            this.Type = type;

            foreach (ShopPopup.Menu menu in this.Menus)
            {
                if (this.SelectedMenu == menu)
                {
                    menu.Box.gameObject.SetActive(true);
                    menu.ItemBase.gameObject.SetActive(true);
                    menu.Icon.sprite.color = Color.black;
                    menu.Text.color = Color.black;
                    this.SetItems(type, menu.Items);
                }
                else
                {
                    menu.Box.gameObject.SetActive(false);
                    menu.ItemBase.gameObject.SetActive(false);
                    menu.Icon.sprite.color = Color.white;
                    menu.Text.color = Color.white;
                }
            }
        }

        /// <summary>
        /// Runs SetState again for the current tab, reading the store lists into its slots once
        /// more.
        /// </summary>
        public void SetCurrentState()
        {
            this.SetState(this.Type);
        }

        /// <summary>
        /// Walks the tab's slots rather than the store list, so every slot is refreshed. A slot
        /// whose index is below the store list count gets that product's data and isActive true;
        /// the others are refreshed with isActive false. Each filled slot also writes lastItemPosY,
        /// so the last filled slot's value is what SetScaleBg sees.
        /// </summary>
        private void SetItems(ShopPopup.TYPE type, List<ShopItemObject> shopItems)
        {
            int activeItemCnt = 0;
            for (int i = 0; i < shopItems.Count; i++)
            {
                ShopItemObject obj = shopItems[i];
                ShopItemObject.Params param = new ShopItemObject.Params();
                // Each slot starts inactive. Only a matching case below turns it on, and this also
                // covers TYPE values that have no case.
                param.isActive = false;
                switch (type)
                {
                    case ShopPopup.TYPE.Cash:
                        if (i < DiamondStoreControl.DisplayList.Count)
                        {
                            if (0 == i)
                            {
                                activeItemCnt = DiamondStoreControl.DisplayList.Count;
                            }
                            
                            DiamondStoreControl.Data data = DiamondStoreControl.DisplayList[i];
                            param.itemPath = data.ProductImageDownloadPath;
                            param.isActive = true;

                            lastItemPosY = obj.transform.parent.localPosition.y;
                        }
                        break;
                    case ShopPopup.TYPE.Gold:
                        if (i < RhythmPointStoreControl.DisplayList.Count)
                        {
                            if (0 == i)
                            {
                                activeItemCnt = DiamondStoreControl.DisplayList.Count;
                            }
                            RhythmPointStoreControl.Data data2 = RhythmPointStoreControl.DisplayList[i];
                            param.itemPath = data2.ProductImageDownloadPath;
                            param.isActive = true;

                            lastItemPosY = obj.transform.parent.localPosition.y;
                        }
                        break;
                    case ShopPopup.TYPE.Ticket:
                        if (i < HeadphoneStoreControl.DisplayList.Count)
                        {
                            if (0 == i)
                            {
                                activeItemCnt = DiamondStoreControl.DisplayList.Count;
                            }
                            HeadphoneStoreControl.Data data3 = HeadphoneStoreControl.DisplayList[i];
                            param.itemPath = data3.ProductImageDownloadPath;
                            param.isActive = true;
                            lastItemPosY = obj.transform.parent.localPosition.y;
                        }
                        break;
                    case ShopPopup.TYPE.CardPack:
                        if (i < CardStoreControl.DisplayList.Count)
                        {
                            if (0 == i)
                            {
                                activeItemCnt = DiamondStoreControl.DisplayList.Count;
                            }
                            CardStoreControl.Data data4 = CardStoreControl.DisplayList[i];
                            param.itemPath = data4.ProductImageDownloadPath;
                            param.isActive = true;
                            param.isCardPack = true;
                            // PaymentType picks normal or premium drawing. For normal packs Index
                            // maps 0→0 and 1→1, for premium packs 2→3 and 3→4. Any other Index
                            // leaves packIndex as the new Params set it.
                            switch (data4.PaymentType)
                            {
                                case ItemCategory.CARD_PACK_NORMAL:
                                    param.isNormal = true;
                                    switch (data4.Index)
                                    {
                                        case 0:
                                            param.packIndex = 0;
                                            break;
                                        case 1:
                                            param.packIndex = 1;
                                            break;
                                    }
                                    break;
                                case ItemCategory.CARD_PACK_PREMIUM:
                                    param.isNormal = false;
                                    switch (data4.Index)
                                    {
                                        case 2:
                                            param.packIndex = 3;
                                            break;
                                        case 3:
                                            param.packIndex = 4;
                                            break;
                                    }
                                    break;
                            }
                            lastItemPosY = obj.transform.parent.localPosition.y;
                        }
                        break;
                    case ShopPopup.TYPE.InvenExpand:
                        // Every slot below DisplayCount shows the same next expansion tier, looked
                        // up by the user's current expansion count.
                        if (i < CardInvenExpandStoreControl.DisplayCount)
                        {
                            CardInvenExpandStoreControl.Data nextData = CardInvenExpandStoreControl.Find(UserControl.CardInvenExpandCount);
                            if (nextData != null)
                            {
                                param.itemPath = nextData.ProductImageDownloadPath;
                                int price = nextData.Price;
                                param.isPriceMax = false;
                                param.price = price.ToCommaSeparatedString();
                            }
                            else
                            {
                                param.itemPath = CardInvenExpandStoreControl.First.ProductImageDownloadPath;
                                param.isPriceMax = true;
                                param.price = LocaleControl.GetString(60103001);
                            }
                            param.isActive = true;
                            lastItemPosY = obj.transform.parent.localPosition.y;
                        }
                        break;
                    case ShopPopup.TYPE.MonthlyFree:
                        if (i < MonthlyFeeStoreControl.DisplayList.Count)
                        {
                            MonthlyFeeStoreControl.Data data5 = MonthlyFeeStoreControl.DisplayList[i];
                            // remainingTime is computed against the current time each time the tab
                            // is filled; RefreshItem repeats this after a purchase.
                            param.itemPath = new TexturePath(data5.ProductImageDownloadPath);
                            param.isActive = true;
                            param.isMonthlyFee = true;
                            SubscribeType type2 = data5.Type;
                            DateTime currentTime = TimeControl.CurrentTime;
                            param.remainingTime = UserControl.SubscribeRemainingTime(type2, currentTime);
                            param.daysText = LocaleControl.GetString(62503008);
                            lastItemPosY = obj.transform.parent.localPosition.y;
                        }
                        break;
                    case ShopPopup.TYPE.Package:
                        if (i < PackageStoreControl.DisplayList.Count)
                        {
                            PackageStoreControl.Data data6 = PackageStoreControl.DisplayList[i];
                            param.itemPath = new TexturePath(data6.ProductImageDownloadPath);
                            param.isActive = true;
                            lastItemPosY = obj.transform.parent.localPosition.y;
                            // Products whose code is missing from AvaliableBeginnerProducts are
                            // shown disabled.
                            if (!UserControl.AvaliableBeginnerProducts.Contains(data6.Code))
                            {
                                param.isDiabled = true;
                            }
                        }
                        break;
                }
                obj.Refresh(param);
            }
            // Runs after the loop, once lastItemPosY holds the last filled slot's offset.
            SetScaleBg(activeItemCnt);
        }

        /// <summary>
        /// Stretches the background sprite to fit the filled slots, keeps the drag collider 50
        /// units taller, then resets the scroll panel. The height is bgStartHeight + |lastItemPosY|
        /// + a per-tab amount + bgEndHeidht, with a floor of 590. Example: a Cash tab whose last
        /// slot sits at -300 gives 328 + 300 + 89 + 40 = 757 and a collider of 807; with the slot
        /// at 0 the sum of 457 is raised to 590.
        /// </summary>
        private void SetScaleBg(int itemNum)
        {
            Vector3 scaleSprite = this.Bg.transform.localScale;
            Vector3 scaleCollider = this.DraggableArea.transform.localScale;

            // Per-tab extra height: 121 for MonthlyFree, 168 for InvenExpand and Package, and 89
            // for every other tab.
            float monthlyFlag = 0;
            if (ShopPopup.TYPE.MonthlyFree == Type)
            {
                monthlyFlag = 121;
            }
            else if (ShopPopup.TYPE.InvenExpand == Type || ShopPopup.TYPE.Package == Type)
            {
                monthlyFlag = 168;
            }
            else
            {
                monthlyFlag = 89;
            }

            // A negative offset is made positive so that it adds to the height.
            if (lastItemPosY < 0) lastItemPosY = lastItemPosY * -1;
            float changedY = bgStartHeight + lastItemPosY + monthlyFlag + bgEndHeidht;
            changedY = (changedY < 590) ? 590 : changedY;

            scaleSprite.y = changedY;
            this.Bg.transform.localScale = scaleSprite;

            scaleCollider.y = scaleSprite.y + 50f;
            this.DraggableArea.transform.localScale = scaleCollider;

            // Runs after both scales are set, so the panel is reset against the new size.
            this.DraggablePanel.ResetPosition();
        }

        /// <summary>
        /// Tab button handler. The button's GameObject name must be the numeric TYPE value, e.g.
        /// "3" selects CardPack. int.Parse throws FormatException on a non-numeric name, and a
        /// number outside the Menus range makes SelectedMenu throw.
        /// </summary>
        private void OnMenu(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            int typeNum = int.Parse(go.name);
            this.SetState((ShopPopup.TYPE)typeNum);
        }

        /// <summary>
        /// Diamond purchase flow; the other buy handlers share its shape. The button name is the
        /// slot index, checked against the store list. The shop then hides, the product image is
        /// preloaded behind the loading indicator, and a confirm popup opens. OK starts the store
        /// purchase, whose result goes to OnBuyIAPResult; cancel shows the shop again.
        /// </summary>
        private void OnBuyCash(GameObject go)
        {
            int index = int.Parse(go.name);

            // An index past the end of the store list, such as the button of an empty slot, does
            // nothing.
            if (DiamondStoreControl.DisplayList.Count <= index)
                return;

            SoundFx.Play(AssetControl.SOUND_SELECT);

            DiamondStoreControl.Data data = DiamondStoreControl.DisplayList[index];

            Hide();

            List<WWWFile.DownloadPath> list = new List<WWWFile.DownloadPath>();
            list.AddPathSafe(data.ProductImageDownloadPath);

            LoadingIndicator.Active();
            AssetControl.PreloadTexture(list, delegate
            {
                LoadingIndicator.Complete();

                // CreateParams copies price and pack fields from this slot, so it relies on
                // SetItems having filled the slot for the current tab.
                ShopBuyPopup.Params @params = this.CreateParams(index, data.ProductImageDownloadPath);
                Popup.Open("Popup_Shop_Buy", @params, delegate(Popup pop, Popup.Result btn)
                {
                    if (btn.isOk)
                    {
                        LoadingIndicator.Active();
                        StoreControl.BuyDiamond(data, new Action<StoreControl.IAP_RESULT, List<ProvideControl.Provide>>(this.OnBuyIAPResult));
                    }
                    else
                    {
                        this.Show();
                    }
                });
            });
        }

        /// <summary>
        /// Same flow as OnBuyCash, reading RhythmPointStoreControl and buying through
        /// StoreControl.BuyGold.
        /// </summary>
        private void OnBuyGold(GameObject go)
        {
            int index = int.Parse(go.name);

            if (RhythmPointStoreControl.DisplayList.Count <= index)
                return;

            SoundFx.Play(AssetControl.SOUND_SELECT);

            RhythmPointStoreControl.Data data = RhythmPointStoreControl.DisplayList[index];

            Hide();

            List<WWWFile.DownloadPath> list = new List<WWWFile.DownloadPath>();
            list.AddPathSafe(data.ProductImageDownloadPath);

            LoadingIndicator.Active();
            AssetControl.PreloadTexture(list, delegate
            {
                LoadingIndicator.Complete();

                ShopBuyPopup.Params @params = this.CreateParams(index, data.ProductImageDownloadPath);
                Popup.Open("Popup_Shop_Buy", @params, delegate(Popup pop, Popup.Result btn)
                {
                    if (btn.isOk)
                    {
                        LoadingIndicator.Active();
                        StoreControl.BuyGold(data, new Action<StoreControl.IAP_RESULT, List<ProvideControl.Provide>>(this.OnBuyIAPResult));
                    }
                    else
                    {
                        this.Show();
                    }
                });
            });
        }

        /// <summary>
        /// Same flow as OnBuyCash, reading HeadphoneStoreControl and buying through
        /// StoreControl.BuyHeadphone.
        /// </summary>
        private void OnBuyTicket(GameObject go)
        {
            int index = int.Parse(go.name);

            if (HeadphoneStoreControl.DisplayList.Count <= index)
                return;

            SoundFx.Play(AssetControl.SOUND_SELECT);

            HeadphoneStoreControl.Data data = HeadphoneStoreControl.DisplayList[index];

            Hide();

            List<WWWFile.DownloadPath> list = new List<WWWFile.DownloadPath>();
            list.AddPathSafe(data.ProductImageDownloadPath);

            LoadingIndicator.Active();
            AssetControl.PreloadTexture(list, delegate
            {
                LoadingIndicator.Complete();

                ShopBuyPopup.Params @params = this.CreateParams(index, data.ProductImageDownloadPath);
                Popup.Open("Popup_Shop_Buy", @params, delegate(Popup pop, Popup.Result btn)
                {
                    if (btn.isOk)
                    {
                        LoadingIndicator.Active();
                        StoreControl.BuyHeadphone(data, new Action<StoreControl.IAP_RESULT, List<ProvideControl.Provide>>(this.OnBuyIAPResult));
                    }
                    else
                    {
                        this.Show();
                    }
                });
            });
        }

        /// <summary>
        /// Card pack flow. After OK, the client checks the pack before any store call, in this
        /// order: inventory space, then Diamond for premium packs, then RhythmPoint for normal
        /// packs. The first failing check shows its notice and stops the purchase. The result of
        /// BuyCardPack is handled inline rather than by OnBuyIAPResult.
        /// </summary>
        private void OnBuyCardPack(GameObject go)
        {
            int index = int.Parse(go.name);

            if (CardStoreControl.DisplayList.Count <= index)
                return;

            SoundFx.Play(AssetControl.SOUND_SELECT);

            CardStoreControl.Data data = CardStoreControl.DisplayList[index];

            Hide();

            List<WWWFile.DownloadPath> list = new List<WWWFile.DownloadPath>();
            list.AddPathSafe(data.ProductImageDownloadPath);

            LoadingIndicator.Active();
            AssetControl.PreloadTexture(list, delegate
            {
                LoadingIndicator.Complete();

                ShopBuyPopup.Params @params = this.CreateParams(index, data.ProductImageDownloadPath);
                Popup.Open("Popup_Shop_Buy", @params, delegate(Popup pop, Popup.Result btn)
                {
                    if (btn.isOk)
                    {
                        // 구매 가능 여부 확인
                        int nTotalCount = data.Quantity + data.BonusQuantity;
                        // Example: a limit of 200 with 195 cards held and a pack of 5 plus 1 bonus
                        // gives 201, so the inventory-full notice opens and the shop then switches
                        // to the InvenExpand tab.
                        if (UserControl.CardInvenMaxCount < (InventoryControl.CardMap.Count + nTotalCount))
                        {
                            BuyFailedByInvenFull();
                            return;
                        }

                        if (ItemCategory.CARD_PACK_PREMIUM == data.PaymentType && UserControl.Diamond < data.Price)
                        {
                            BuyFailedByCash();
                            return;
                        }

                        if (ItemCategory.CARD_PACK_NORMAL == data.PaymentType && UserControl.RhythmPoint < data.Price)
                        {
                            BuyFailedByGold();
                            return;
                        }

                        // 구매(카드 팩)
                        LoadingIndicator.Active();
                        StoreControl.BuyCardPack(data, delegate(StoreControl.CARDPACK_RESULT result, List<ProvideControl.Provide> list2)
                        {
                            LoadingIndicator.Complete();
                            switch (result)
                            {
                                // On success the rewards are shown through ProvideControl, and
                                // BuySucceed runs only after that display closes.
                                case StoreControl.CARDPACK_RESULT.Ok:
                                    ProvideControl.Clear();
                                    ProvideControl.AddRewards(list2);
                                    string title = LocaleControl.GetString(120101001);
                                    string desc = LocaleControl.GetString(120102001);
                                    string invenTitle = LocaleControl.GetString(120104001);
                                    ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.Card, title, desc, invenTitle, null));
                                    ProvideControl.Open(delegate
                                    {
                                        this.BuySucceed();
                                    });
                                    break;
                                case StoreControl.CARDPACK_RESULT.CashShortage:
                                    BuyFailedByCash();
                                    break;
                                case StoreControl.CARDPACK_RESULT.GoldShortage:
                                    BuyFailedByGold();
                                    break;
                                default:
                                    BuyFailedByExcept();
                                    break;
                            }
                        });
                    }
                    else
                    {
                        this.Show();
                    }
                });
            });
        }

        /// <summary>
        /// Inventory expansion flow. The product is the next tier for the user's expansion count,
        /// not a store list entry at the button's index; when that count equals 100, the first tier
        /// is used instead. A null tier returns before any sound or hiding. Unlike the other flows,
        /// the image preload runs without the loading indicator.
        /// </summary>
        private void OnBuyInvenExpand(GameObject go)
        {
            int index = int.Parse(go.name);

            CardInvenExpandStoreControl.Data data;
            if (UserControl.CardInvenExpandCount == 100)
            {
                data = CardInvenExpandStoreControl.First;
            }
            else
            {
                data = CardInvenExpandStoreControl.Find(UserControl.CardInvenExpandCount);
            }

            if (data == null)
            {
                return;
            }

            SoundFx.Play(AssetControl.SOUND_SELECT);

            Hide();

            List<WWWFile.DownloadPath> list = new List<WWWFile.DownloadPath>();
            list.AddPathSafe(data.ProductSmallImageDownloadPath);

            AssetControl.PreloadTexture(list, delegate
            {
                ShopBuyPopup.Params @params = this.CreateParams(index, data.ProductSmallImageDownloadPath);
                Popup.Open("Popup_Shop_Buy", @params, delegate(Popup pop, Popup.Result btn)
                {
                    if (btn.isOk)
                    {
                        int nTotalExpandCount = data.Quantity + data.BonusQuantity;
                        // Example: a MaxCardInvenExpandCount of 500, a current limit of 480 and a
                        // tier of 20 plus 5 bonus give 505, so the max-expansion notice opens and
                        // the purchase stops.
                        if (UserControl.MaxCardInvenExpandCount < (UserControl.CardInvenMaxCount + nTotalExpandCount))
                        {
                            BuyFailedByMaxCardInvenExpand();
                			return;
                        }
                        
                        // The Diamond balance is checked only when the tier's PaymentType is
                        // CARD_INVENTORY_EXPAND.
                        if (data.PaymentType == ItemCategory.CARD_INVENTORY_EXPAND && UserControl.Diamond < data.Price)
                        {
                            BuyFailedByCash();
                            return;
                        }
                        
                        LoadingIndicator.Active();
                        StoreControl.BuyCardInvenExpand(data, delegate(StoreControl.CARDINVEN_RESULT result)
                        {
                            LoadingIndicator.Complete();
                            switch (result)
                            {
                                case StoreControl.CARDINVEN_RESULT.Ok:
                                    // After a successful expansion, the clicked slot is updated in
                                    // place to the following tier's price. When no tier remains,
                                    // it gets the locale text with isPriceMax, which matches what
                                    // SetItems would show.
                                    ShopItemObject.Params _params = this.SelectedMenu.Items[index].param;
                                    CardInvenExpandStoreControl.Data nextData = CardInvenExpandStoreControl.Find(UserControl.CardInvenExpandCount);
                                    if (nextData != null)
                                    {
                                        _params.isPriceMax = false;
                                        _params.price = nextData.Price.ToCommaSeparatedString();
                                    }
                                    else
                                    {
                                        _params.isPriceMax = true;
                                        _params.price = LocaleControl.GetString(60103001);
                                    }
                                    this.SelectedMenu.Items[index].Refresh(_params);
                                    BuySucceed();
                                    break;
                                default:
                                    BuyFailedByExcept();
                                    break;
                            }
                        });
                    }
                    else
                    {
                        this.Show();
                    }
                });
            });
        }

        /// <summary>
        /// Subscription flow with the same shape as OnBuyCash, but it uses the small product image
        /// and sends the result to OnBuySubscribe.
        /// </summary>
        private void OnBuyMonthly(GameObject go)
        {
            int index = int.Parse(go.name);
            if (MonthlyFeeStoreControl.DisplayList.Count <= index)
            {
                return;
            }
            SoundFx.Play(AssetControl.SOUND_SELECT);
            MonthlyFeeStoreControl.Data data = MonthlyFeeStoreControl.DisplayList[index];
            this.Hide();
            List<WWWFile.DownloadPath> downloadPath = new List<WWWFile.DownloadPath>();
            downloadPath.AddPathSafe(data.ProductSmallImageDownloadPath);
            LoadingIndicator.Active();
            AssetControl.PreloadTexture(downloadPath, delegate
            {
                LoadingIndicator.Complete();
                ShopBuyPopup.Params param = this.CreateParams(index, data.ProductSmallImageDownloadPath);
                Popup.Open("Popup_Shop_Buy", param, delegate(Popup pop, Popup.Result btn)
                {
                    if (btn.isOk)
                    {
                        LoadingIndicator.Active();
                        StoreControl.BuySubscribe(data, new Action<StoreControl.IAP_RESULT, List<ProvideControl.Provide>>(this.OnBuySubscribe));
                    }
                    else
                    {
                        this.Show();
                    }
                });
            });
        }

        /// <summary>
        /// Beginner package flow using the small product image; it buys through
        /// StoreControl.BuyBeginnerPackage and sends the result to OnBuyIAPResult.
        /// </summary>
        private void OnBuyPackage(GameObject go)
        {
            int num = int.Parse(go.name);
            if (PackageStoreControl.DisplayList.Count <= num)
            {
                return;
            }
            SoundFx.Play(AssetControl.SOUND_SELECT);
            PackageStoreControl.Data data = PackageStoreControl.DisplayList[num];
            this.Hide();
            List<WWWFile.DownloadPath> list = new List<WWWFile.DownloadPath>();
            list.AddPathSafe(data.ProductSmallImageDownloadPath);
            LoadingIndicator.Active();
            AssetControl.PreloadTexture(list, delegate
            {
                LoadingIndicator.Complete();
                ShopBuyPopup.Params param = this.CreateParams(num, data.ProductSmallImageDownloadPath);
                Popup.Open("Popup_Shop_Buy", param, delegate(Popup pop, Popup.Result btn)
                {
                    if (btn.isOk)
                    {
                        LoadingIndicator.Active();
                        StoreControl.BuyBeginnerPackage(data, new Action<StoreControl.IAP_RESULT, List<ProvideControl.Provide>>(this.OnBuyIAPResult));
                    }
                    else
                    {
                        this.Show();
                    }
                });
            });
        }

        /// <summary>
        /// Shared result handler for store purchases. Ok shows the granted rewards when a list
        /// comes back and then calls BuySucceed; with a null list it calls BuySucceed at once.
        /// Cancel, Fail and FailFromChannel open a notice that shows the shop again when it closes,
        /// and Skip shows the shop at once. Already opens the restart flow and any other result
        /// opens the generic failure notice; neither of those calls Show here.
        /// </summary>
        private void OnBuyIAPResult(StoreControl.IAP_RESULT result, List<ProvideControl.Provide> list)
        {
            LoadingIndicator.Complete();
            switch (result)
            {
                case StoreControl.IAP_RESULT.Ok:
                    {
                        if (null != list)
                        {
                            ProvideControl.Clear();
                            ProvideControl.AddRewards(list);
                            string title = LocaleControl.GetString(60201001);
                            string desc = LocaleControl.GetString(60202001);
                            string invenTitle = LocaleControl.GetString(60204001);

                            ProvideControl.AddParams(new ProvideControl.Params(
                                ProvideControl.TYPE.All, title, desc, invenTitle, null));
                            
                            ProvideControl.Open(delegate
                            {
                                this.BuySucceed();
                            });
                        }
                        else
                        {
                            this.BuySucceed();
                        }
                        break;
                    }
                case StoreControl.IAP_RESULT.Cancel:
                    ViewControl.OpenBuyFailedByCanceledPopup(delegate
				    {
					    Show();
				    });
                    break;
                case StoreControl.IAP_RESULT.Fail:
                    ViewControl.OpenBuyFailedByIAPMarketPopup(delegate
                    {
						this.Show();
					});
					break;
                case StoreControl.IAP_RESULT.FailFromChannel:
                    ViewControl.OpenBuyFailedByIAPMarketPopup(delegate
                    {
						this.Show();
					});
					break;
                case StoreControl.IAP_RESULT.Skip:
                    Show();
                    break;
				case StoreControl.IAP_RESULT.Already:
            		ViewControl.OpenRestartWithAlreadyPurchase();
					break;
                default:
                    BuyFailedByExcept();
                    break;
            }
        }

        /// <summary>
        /// Passes every result except Ok straight to OnBuyIAPResult.
        /// </summary>
        private void OnBuySubscribe(StoreControl.IAP_RESULT result, List<ProvideControl.Provide> list)
        {
            LoadingIndicator.Complete();
            switch (result)
            {
                case StoreControl.IAP_RESULT.Ok:
                    LoadingIndicator.Active();
                    // The subscription status is fetched again before the result is handled.
                    // RefreshItem then shows the new remaining time. Results other than Ok are
                    // treated like Except and show the failure notice.
                    UserControl.GetSubscribeStatus(true, delegate(UserControl.GET_SUBSCRIBE_STATUS_RESULT r2)
                    {
                        switch (r2)
                        {
                            case UserControl.GET_SUBSCRIBE_STATUS_RESULT.Ok:
                                // The purchase result and reward list captured above are passed
                                // on, so once the status is fresh the success path matches other
                                // purchases.
                                OnBuyIAPResult(result, list);
                                break;
                            case UserControl.GET_SUBSCRIBE_STATUS_RESULT.Except:
                            default:
                                LoadingIndicator.Complete();
                                BuyFailedByExcept();
                                break;
                        }
                    });
                    break;
                default:
                    OnBuyIAPResult(result, list);
                    break;
            }
        }

        /// <summary>
        /// Updates slots in place from their current params after a purchase, without refilling
        /// through SetItems. MonthlyFree slots get a new remaining time, and Package slots are
        /// disabled once their code is missing from AvaliableBeginnerProducts; other tabs are left
        /// alone. Slots are indexed by store list position, so the tab needs at least as many slots
        /// as products.
        /// </summary>
        private void RefreshItem()
        {
            switch (Type)
            {
                case ShopPopup.TYPE.MonthlyFree:
                    for (int i = 0; i < MonthlyFeeStoreControl.DisplayList.Count; i++)
                    {
                        ShopItemObject.Params _params = this.SelectedMenu.Items[i].param;
                        MonthlyFeeStoreControl.Data data = MonthlyFeeStoreControl.DisplayList[i];
                        SubscribeType type = data.Type;
                        DateTime currentTime = TimeControl.CurrentTime;
                        _params.remainingTime = UserControl.SubscribeRemainingTime(type, currentTime);
                        _params.daysText = LocaleControl.GetString(62503008);
                        this.SelectedMenu.Items[i].Refresh(_params);
                    }
                    break;
                case ShopPopup.TYPE.Package:
                    for (int i = 0; i < PackageStoreControl.DisplayList.Count; i++)
                    {
                        ShopItemObject.Params _params = this.SelectedMenu.Items[i].param;
                        PackageStoreControl.Data data = PackageStoreControl.DisplayList[i];
                        if (!UserControl.AvaliableBeginnerProducts.Contains(data.Code))
                        {
                            _params.isDiabled = true;
                        }
                        this.SelectedMenu.Items[i].Refresh(_params);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the confirm popup from locale strings, the given image, and a taller message area
        /// (169 instead of 139) for InvenExpand and Package. The pack, price and max-price fields
        /// are copied from the slot at index in the current tab.
        /// </summary>
        private ShopBuyPopup.Params CreateParams(int index, WWWFile.DownloadPath downloadPath)
        {
            ShopBuyPopup.Params @params = new ShopBuyPopup.Params();
            @params.icon = LocaleControl.GetString(62701001);
            @params.title = LocaleControl.GetString(62702001);
            @params.message = LocaleControl.GetString(62703001);
            @params.btnOkText = LocaleControl.GetString(62704001);
            @params.btnCancelText = LocaleControl.GetString(62704002);
            @params.messageHeight = ((this.Type == ShopPopup.TYPE.InvenExpand || this.Type == ShopPopup.TYPE.Package) ? 169 : 139);
            @params.itemPath = new TexturePath(downloadPath);
            ShopItemObject.Params _params = this.SelectedMenu.Items[index].param;
            @params.isCardPack = _params.isCardPack;
            @params.isNormal = _params.isNormal;
            @params.packIndex = _params.packIndex;
            @params.price = _params.price;
            @params.isPriceMax = _params.isPriceMax;
            return @params;
        }

        /// <summary>
        /// Refreshes the tabs whose display depends on purchase state before the success notice
        /// opens; the shop is shown again when the notice closes.
        /// </summary>
        private void BuySucceed()
        {
            if (ShopPopup.TYPE.MonthlyFree == Type || ShopPopup.TYPE.Package == Type)
            {
                RefreshItem();
            }
            ViewControl.OpenBuySucceedPopup(delegate
            {
                Show();
            });
        }

        /// <summary>
        /// After the shortage notice closes, the shop is shown again and switched to the Cash tab.
        /// </summary>
        private void BuyFailedByCash()
        {
            ViewControl.OpenCashShortagePopup(delegate
            {
                Show();
                SetState(ShopPopup.TYPE.Cash);
            });
        }

        /// <summary>
        /// Same as BuyFailedByCash for a RhythmPoint shortage, switching to the Gold tab.
        /// </summary>
        private void BuyFailedByGold()
        {
            ViewControl.OpenGoldShortagePopup(delegate
            {
                Show();
                SetState(ShopPopup.TYPE.Gold);
            });
        }

        /// <summary>
        /// After the inventory-full notice closes, the shop is shown again on the InvenExpand tab.
        /// </summary>
        private void BuyFailedByInvenFull()
        {
            ViewControl.OpenBuyFailedByInvenFullPopup(delegate
            {
                Show();
                SetState(ShopPopup.TYPE.InvenExpand);
            });
        }

        private void BuyFailedByMaxCardInvenExpand()
        {
            ViewControl.OpenBuyFailedByMaxCardInvenExpandPopup(delegate
            {
                Show();
            });
        }

        private void BuyFailedByIAPMarketWithMessage(string message)
        {
            ViewControl.OpenBuyFailedByIAPMarketWithMessagePopup(message, delegate
            {
                Show();
            });
        }

        /// <summary>
        /// Passes no callback, so this handler does not show the shop again.
        /// </summary>
        private void BuyFailedByExcept()
        {
            ViewControl.OpenBuyFailedByExceptPopup(null);
        }

        /// <summary>
        /// Hides the shop and asks through a two-button notice. OK passes a locale string to the
        /// platform's phone call, and the shop is shown again whichever button is pressed.
        /// </summary>
        private void OnSupport(GameObject go)
        {
			SoundFx.Play(AssetControl.SOUND_SELECT);
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(40701001);
			param.title = LocaleControl.GetString(40702001);
			param.message = LocaleControl.GetString(40703001);
			param.btnOkText = LocaleControl.GetString(40704001);
			param.btnCancelText = LocaleControl.GetString(40704002);
			Hide();
			Popup.Open("Popup_Notice_2Btn", param, delegate(Popup pop, Popup.Result btn)
			{
				if(btn.isOk) 
				{
					sdkplugin.PluginBridge.callPhone(LocaleControl.GetString(40705001));
				}
				this.Show();
			});
        }
    }
}
