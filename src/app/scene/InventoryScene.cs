/*
 * Drives the card inventory screen. It first waits until the view hierarchy is ready, then fills
 * localized labels and binds the list callbacks. After that it runs a small state machine over
 * Default, MainInfo, Equip and Intensify, with Tutorial and PurchaseInduction as entry paths that
 * end in Default. View button events and card-data observers both lead into the SetState methods,
 * which rebuild CardList through OpenCardList and refresh the panels. CardList, the selection
 * fields and the material list are shared by all handlers, so each state entry resets or reuses
 * them in a fixed order. Sell, equip, unequip and intensify go through InventoryControl or popups,
 * with textures preloaded first; the observers registered in OnOpen are removed in OnClose.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.scene
{
	public class InventoryScene : Scene
	{
		/// <summary>
		/// Cards currently shown in the card list panel, filtered and sorted by OpenCardList.
		/// CardUpdateData and OnCard index straight into it, so it must match the count last passed
		/// to CardListPanel.SetItemCount.
		/// </summary>
		private FastArray<InventoryControl.CardItem> CardList;
		/// <summary>
		/// Artist whose cards are listed in MainInfo, set from a group slot or a tapped card and
		/// cleared on entering Default. ExtractWithArtist and UpdateCardEquip read its Code, so it
		/// must be set before MainInfo is entered.
		/// </summary>
		private ArtistControl.Data SelectedArtistData;
		/// <summary>
		/// Card the info panels are built around. In MainInfo and Intensify it is the chosen card;
		/// in Equip it holds the currently equipped card (or null) that the candidate is compared
		/// with.
		/// </summary>
		private InventoryControl.CardItem SelectedCardItem;
		/// <summary>
		/// Used only in Equip: the candidate card that OnExecuteEquip will equip. It is cleared
		/// whenever the screen leaves Equip.
		/// </summary>
		private InventoryControl.CardItem EquippedCardItem;
		/// <summary>
		/// Cards picked as intensify materials, at most InventoryControl.MaxMaterial. Each entry
		/// also has its IsMaterial flag set, and list and flag are kept in step through
		/// RegistMaterialCardItem and UnregistMaterialCardItem.
		/// </summary>
		private FastArray<InventoryControl.CardItem> MaterialCardItem;
		/// <summary>
		/// Filter used by the last OpenCardList call, so UpdateCardGet can rebuild the list with
		/// the same filter.
		/// </summary>
		private EXTRACT_TYPE ExtractType;
		
		public InventoryView MainView { get; private set; }
		/// <summary>
		/// Sum of the table prices for the current materials, recomputed on every
		/// GetCardIntensifyViewData call. OnIntensifyTry compares it with the user's RhythmPoint.
		/// </summary>
		public int IntensifyPrice { get; private set; }
		
		/// <summary>
		/// Chosen sort order, persisted in user prefs as its integer value; with nothing saved it
		/// reads as 0, which is Newest.
		/// </summary>
		public CARD_SORT Sort
		{
            get { return (CARD_SORT)(UserControl.Prefs.GetInt("inven_sort_state", 0)); }
			set { UserControl.Prefs.SetInt("inven_sort_state", (int)value, false); }
		}
		
		/// <summary>
		/// Whether the regular card list is limited to the selected group; persisted in prefs as 1
		/// or 0.
		/// </summary>
		public bool IsSortGroup
		{
			get { return UserControl.Prefs.GetInt("inven_sort_group", 0) == 1; }
			set { UserControl.Prefs.SetInt("inven_sort_group", value ? 1 : 0, false); }
		}

        /// <summary>
        /// Group filter used only in Intensify. It is held in memory and reset to false by
        /// OnIntensify, so toggling it never changes the persisted IsSortGroup.
        /// </summary>
        public bool IsIntensifySortGroup { get; private set; }

		/// <summary>
		/// When true, the next group page-change notice is skipped by GroupUpdatePage.
		/// </summary>
		private bool IsFirst;

		/////////////////////////////////////////////////// override

		protected override void OnOpen()
		{
			BgmPlayer.PlaySingle(AssetControl.BGM_INVENTORY, true);

            Capabilities.Add("user-info", string.Empty);
            Capabilities.Add("floating-btn", string.Empty);

            // The scene's view component is expected to be an InventoryView; every later handler
            // dereferences MainView.
            MainView = MainViewComponent as InventoryView;

			// View event ids 0 to 18 map to handlers. Ids 9, 10 and 16 read the tapped object's
			// name as a number, so those objects must be named with integers or int.Parse throws.
			MainView.AddEvent(0, delegate(int _evt, GameObject _go) { OnBlock(); });
			MainView.AddEvent(1, delegate(int _evt, GameObject _go) { OnSortSwitch(); });
			MainView.AddEvent(2, delegate(int _evt, GameObject _go) { OnSortGroup(); });
			MainView.AddEvent(3, delegate(int _evt, GameObject _go) { OnSortSelect(CARD_SORT.Newest); });
			MainView.AddEvent(4, delegate(int _evt, GameObject _go) { OnSortSelect(CARD_SORT.HighGrade); });
			MainView.AddEvent(5, delegate(int _evt, GameObject _go) { OnSortSelect(CARD_SORT.LowGrade); });
			MainView.AddEvent(6, delegate(int _evt, GameObject _go) { OnShop(ShopPopup.TYPE.CardPack, null); });
			MainView.AddEvent(7, delegate(int _evt, GameObject _go) { OnGroupArrow(true); });
			MainView.AddEvent(8, delegate(int _evt, GameObject _go) { OnGroupArrow(false); });
			MainView.AddEvent(9, delegate(int _evt, GameObject _go) { OnGroupCard(int.Parse(_go.name)); });
			// For card list taps, the panel's ItemOffsetCount is subtracted from the numeric name,
			// and the result is used directly as a CardList index in OnCard.
			MainView.AddEvent(10, delegate(int _evt, GameObject _go) { OnCard(int.Parse(_go.name) - MainView.CardListPanel.ItemOffsetCount); });
			MainView.AddEvent(11, delegate(int _evt, GameObject _go) { OnSell(); });
			MainView.AddEvent(12, delegate(int _evt, GameObject _go) { OnIntensify(); });
			MainView.AddEvent(13, delegate(int _evt, GameObject _go) { OnEquip(); });
			MainView.AddEvent(14, delegate(int _evt, GameObject _go) { OnUnequip(); });
			MainView.AddEvent(15, delegate(int _evt, GameObject _go) { OnExecuteEquip(); });
			MainView.AddEvent(16, delegate(int _evt, GameObject _go) { OnMaterialCard(int.Parse(_go.name)); });
			MainView.AddEvent(17, delegate(int _evt, GameObject _go) { OnRecommand(); });
			MainView.AddEvent(18, delegate(int _evt, GameObject _go) { OnIntensifyTry(); });
			
			// Equip and unequip events share one handler. Every pair registered here has a
			// matching Unregist in OnClose, and the two sets must stay in step.
			ObserverMap.Regist((int)Define.VIEW_EVENT.CardEquip, UpdateCardEquip);
			ObserverMap.Regist((int)Define.VIEW_EVENT.CardUnequip, UpdateCardEquip);
			ObserverMap.Regist((int)Define.VIEW_EVENT.CardGet, UpdateCardGet);
			ObserverMap.Regist((int)Define.VIEW_EVENT.CardSell, UpdateCardSell);
			ObserverMap.Regist((int)Define.VIEW_EVENT.CardCount, UpdateCardCount);
			ObserverMap.Regist((int)Define.VIEW_EVENT.CardMaxCount, UpdateCardMaxCount);

			//////////

			SetStateWait();
		}

        /// <summary>
        /// Refreshes the screen after an equip or unequip event. Default just reloads. MainInfo and
        /// Intensify reselect the artist's equipped card, so Intensify falls back to MainInfo.
        /// Equip promotes the candidate to the selection. The Unity object test on MainView skips
        /// all of this when the view is null or destroyed.
        /// </summary>
        private void UpdateCardEquip(int evt, object action)
		{
            if (MainView)
            {
                switch (State)
                {
                    case (int)STATE.Default:
                        SetStateDefault(true);
                        break;
                    case (int)STATE.MainInfo:
                    case (int)STATE.Intensify:
                        // GetEquippedCard is looked up by SelectedArtistData.Code, which must
                        // still be set here.
                        SelectedCardItem = InventoryControl.GetEquippedCard(SelectedArtistData.Code);
                        EquippedCardItem = null;
                        SetStateMainInfo(true);
                        break;
                    case (int)STATE.Equip:
                        // The candidate held in EquippedCardItem becomes the selected card shown
                        // in MainInfo.
                        SelectedCardItem = EquippedCardItem;
                        EquippedCardItem = null;
                        SetStateMainInfo(true);
                        break;
                }
            }
		}

		private void UpdateCardUnequip(int evt, object action)
		{
            if (MainView)
            {
                SelectedCardItem = null;
                SetStateMainInfo(false);
            }
		}
		
		/// <summary>
		/// Rebuilds the list with the last filter. In Intensify the intensify group flag is used
		/// instead of the persisted one, matching SetStateIntensify.
		/// </summary>
		private void UpdateCardGet(int evt, object action)
		{
            if (MainView)
			{
				if (State != (int)STATE.Intensify)
				{
					OpenCardList(IsSortGroup, ExtractType);
				}
				else
				{
					OpenCardList(IsIntensifySortGroup, ExtractType);
				}
				MainView.CardCount = InventoryControl.CardMap.Count;
			}
		}
		
		/// <summary>
		/// After a sale the selection is dropped and the screen returns to Default with the full
		/// card list.
		/// </summary>
		private void UpdateCardSell(int evt, object action)
		{
            if (MainView)
			{
				SelectedCardItem = null;
				SetStateDefault(true);
				OpenCardList(IsSortGroup, EXTRACT_TYPE.All);
				MainView.CardCount = InventoryControl.CardMap.Count;
			}
		}

		/// <summary>
		/// Only the header counter changes; the list itself is not rebuilt.
		/// </summary>
		private void UpdateCardCount(int evt, object action)
		{
			if (MainView)
			{
				MainView.CardCount = InventoryControl.CardMap.Count;
			}
		}

		private void UpdateCardMaxCount(int evt, object action)
		{
			if (MainView)
			{
                MainView.CardMaxCount = UserControl.CardInvenMaxCount;
			}
		}

		////////////////////////////////

		private void InitGroupObject()
		{
			// The same four localized strings are passed to every group object in the view.
			string textRecords = LocaleControl.GetString(LocaleCodes.INVENTORY_TEXT_GRADE_EMPTY);
			string textPower = LocaleControl.GetString(LocaleCodes.INVENTORY_TEXT_GRADE_HEADER);
			string textUpgrade = LocaleControl.GetString(LocaleCodes.INVENTORY_TEXT_THEME_EMPTY);
			string textRating = LocaleControl.GetString(LocaleCodes.INVENTORY_TEXT_THEME_HEADER);
			for (int i = 0; i < MainView.GroupObjectList.Length; i++)
			{
				MainView.GroupObjectList[i].Init(textRecords, textPower, textUpgrade, textRating);
			}
		}
		
		/// <summary>
		/// Sets up the sort dropdown. textFirst is the label of the stored sort, and it stays null
		/// if the stored prefs value matches none of the three sorts.
		/// </summary>
		private void InitCardSort()
		{
			string textHead = LocaleControl.GetString(LocaleCodes.INVENTORY_SORT_TEXT_GROUP);
			string textNewest = LocaleControl.GetString(LocaleCodes.INVENTORY_SORT_TEXT_NEWSET);
			string textHigh = LocaleControl.GetString(LocaleCodes.INVENTORY_SORT_TEXT_HIGH_GRADE);
			string textLow = LocaleControl.GetString(LocaleCodes.INVENTORY_SORT_TEXT_LOW_GRADE);
			string textFirst = null;
			switch (Sort)
			{
				case CARD_SORT.Newest:
					textFirst = textNewest;
					break;
				case CARD_SORT.HighGrade:
					textFirst = textHigh;
					break;
				case CARD_SORT.LowGrade:
					textFirst = textLow;
					break;
			}
			
			MainView.Sort.Init(textFirst, textHead, textNewest, textHigh, textLow);
		}
		
		private void InitCardNone()
		{
			string textMessage = LocaleControl.GetString(LocaleCodes.INVENTORY_INFO_TEXT_SELECTED_CARD_NONE);
			
			MainView.CardNone.Init(textMessage);
		}
		
		/// <summary>
		/// The selected-card panel and the equip comparison panel get the same labels.
		/// </summary>
		private void InitCardInfo()
		{
			string textHead = LocaleControl.GetString(LocaleCodes.INVENTORY_INFO_TEXT_THEME_HEADER);
			string textPoint = LocaleControl.GetString(LocaleCodes.INVENTORY_INFO_BTN_EQUIP);
			string textEnergy = LocaleControl.GetString(LocaleCodes.INVENTORY_INFO_BTN_CANCEL);
			string textSell = LocaleControl.GetString(LocaleCodes.INVENTORY_INFO_TEXT_THEME_EMPTY);
			
			MainView.SelectedCard.Init(textHead, textPoint, textEnergy, textSell);
			MainView.CardEquip.Init(textHead, textPoint, textEnergy, textSell);
		}
		
		private void InitCardMain()
		{
			string textBirthday = LocaleControl.GetString(LocaleCodes.INVENTORY_MAIN_TEXT_BIRTHDAY);
			string textDebut = LocaleControl.GetString(LocaleCodes.INVENTORY_MAIN_TEXT_DEBUT);
			string textDebutAlbum = LocaleControl.GetString(LocaleCodes.INVENTORY_MAIN_TEXT_DEBUT_ALBUM);
			string textPowerup = LocaleControl.GetString(LocaleCodes.INVENTORY_MAIN_BTN_EQUIP);
			string textUpgrade = LocaleControl.GetString(LocaleCodes.INVENTORY_MAIN_BTN_UNEQUIP);
			
			MainView.CardMain.Init(textBirthday, textDebut, textDebutAlbum, textPowerup, textUpgrade);
		}
		
		private void InitCardIntensify()
		{
			string textUpgrade = LocaleControl.GetString(LocaleCodes.INVENTORY_MATERIAL_TEXT_HEADER);
			string textUpgraderes = LocaleControl.GetString(LocaleCodes.INVENTORY_MATERIAL_BTN_RECOMMEND);
			string textMessage = LocaleControl.GetString(LocaleCodes.INVENTORY_MATERIAL_BTN_TRY);
			
			MainView.CardIntensify.Init(textUpgrade, textUpgraderes, textMessage);
		}
		
		/////////////////////////////////////////////////// state machine
		
        void SetStateWait()
		{
			// The check handed to StateTask moves on to WaitDone only once MainView reports
			// IsDoneHierarchy; until then the scene stays in Wait.
			SetState((int)STATE.Wait);
			StateTask(delegate()
			{
				if (MainView.IsDoneHierarchy)
				{
					SetStateWaitDone();
				}
			});
		}
		
		/// <summary>
		/// Runs once the view exists. It hides loading and fade, sets labels, allocates CardList
		/// and MaterialCardItem, binds panel callbacks and then enters Tutorial or Default. Both
		/// arrays must exist before either state is entered, because SetStateDefault clears
		/// materials by walking CardList and OpenCardList fills it.
		/// </summary>
		void SetStateWaitDone()
		{
			SetState((int)STATE.WaitDone);
			LoadingIndicator.Complete();
			
			Fade.Close();
			
			int groupCount = InventoryControl.DisplayGroupList.Count;
			int cardMaxCount = UserControl.CardInvenMaxCount;
			int cardCount = InventoryControl.CardMap.Count;
			int materialMaxCount = InventoryControl.MaxMaterial;
			
			InitGroupObject();
			InitCardSort();
			InitCardNone();
			InitCardInfo();
			InitCardMain();
			InitCardIntensify();

			InventoryControl.UpdateDisplayGroupList();

            // Capacities come from the inventory limit and the material limit read above.
            CardList = new FastArray<InventoryControl.CardItem>(cardMaxCount);
			MaterialCardItem = new FastArray<InventoryControl.CardItem>(materialMaxCount);
			
			// Callbacks are bound before SetItemCount so they are in place when the panel is given
			// its group count. The card panel receives its count later from OpenCardList.
			MainView.GroupListPanel.OnEventUpdateData = GroupUpdateData;
			MainView.GroupListPanel.OnEventUpdatePage = GroupUpdatePage;
			MainView.GroupListPanel.SetItemCount(groupCount, 0f, false);
            MainView.CardListPanel.OnEventUpdateData = CardUpdateData;

			MainView.PageMaxCount = groupCount;
			MainView.CardMaxCount = cardMaxCount;
			MainView.CardCount = cardCount;
			MainView.BtnShop.Text = LocaleControl.GetString(LocaleCodes.INVENTORY_BTN_SHOP);
			MainView.Block.gameObject.SetActive(false);

			// 튜토리얼 체크.
			if (TutorialControl.IsCompleted == false)
			{
				setStateTutorial();
			}
			else
			{
				SetStateDefault(true);
			}
		}

		/// <summary>
		/// Tutorial turns group filtering on, which is also saved to prefs, then shows the default
		/// layout and moves the group panel to a fixed index. State ends as Default, because
		/// SetStateDefault overwrites the Tutorial state set just before.
		/// </summary>
		void setStateTutorial()
		{
			SetState((int)STATE.Tutorial);
			IsSortGroup = true;
			MainView.Sort.Refresh(IsSortGroup, (int)Sort);
			SetStateDefault(true);

			// index 17로 이동한다.
			int specialGroupIndex = 17;
			MainView.GroupListPanel.SetFirstIndex(specialGroupIndex, false);
		}
		
		/// <summary>
		/// Shows the inventory purchase popup when PurchasePopupControl has data for this scene and
		/// stamps the confirm time when it closes. It returns to Default either way, completing the
		/// loading indicator on both paths.
		/// </summary>
		void SetStatePurchaseInduction()
		{
			SetState((int)STATE.PurchaseInduction);
			LoadingIndicator.Active();

			PurchasePopupControl.Data data = PurchasePopupControl.FindBySceneType(PurchasePopupControl.UseSceneType.INVENTORY);
			if (data != null)
			{
				PurchaseInductionPopup.Params popParams = new PurchaseInductionPopup.Params();
				popParams.data = data;
				Popup.Open("Popup_PurchaseInduction", popParams, delegate(Popup pop, Popup.Result btn)
				{
					LoadingIndicator.Complete();
					PurchasePopupControl.SetPurchasePopupConfirmTimeMs(PurchasePopupControl.UseSceneType.INVENTORY, TimeControl.CurrentTimeMs);
					SetStateDefault(true);
				});
			}
			else
			{
				LoadingIndicator.Complete();
				SetStateDefault(true);
			}
		}
		
		/// <summary>
		/// Entering Default drops the selection and all material picks and scrolls the group panel
		/// to InventoryControl.SelectedGroupIndex. With isRefresh true it rebuilds the full card
		/// list; with false it only redraws the existing one.
		/// </summary>
		void SetStateDefault(bool isRefresh)
		{
			SetState((int)STATE.Default);
			MainView.HideInfo();
			MainView.ShowDefaultLayout();
			
            SelectedArtistData = null;
            SelectedCardItem = null;
            EquippedCardItem = null;
            ClearMaterialCardItem();
			
			MainView.GroupListPanel.SetFirstIndex(InventoryControl.SelectedGroupIndex, false);
			MainView.GroupListPanel.Refresh();

			if (isRefresh)
			{
				OpenCardList(IsSortGroup, EXTRACT_TYPE.All);
			}
			else
			{
				MainView.CardListPanel.Refresh();
			}
		}
		
		/// <summary>
		/// Shows the selected-card panel with selling enabled, plus the card main panel or the
		/// empty-card note depending on whether a card is selected. With isRefresh the list is
		/// rebuilt to the other cards of SelectedArtistData, which must not be null.
		/// </summary>
		void SetStateMainInfo(bool isRefresh)
		{
			SetState((int)STATE.MainInfo);
			MainView.HideInfo();
			MainView.ShowMainInfoLayout();
			MainView.SelectedCard.Refresh(GetCardInfoViewData(SelectedCardItem, SelectedArtistData, null, true));
			
			if (SelectedCardItem != null)
			{
				MainView.CardMain.gameObject.SetActive(true);
				MainView.CardMain.Refresh(GetCardMainViewData(SelectedCardItem));
			}
			else
			{
				MainView.CardNone.gameObject.SetActive(true);
			}

			if (isRefresh)
			{
				OpenCardList(IsSortGroup, EXTRACT_TYPE.Artist);
			}
			else
			{
				MainView.CardListPanel.Refresh();
			}
		}
		
		/// <summary>
		/// Each panel is compared with the other. If the equipped card scores 1200 and the
		/// candidate 1000, SelectedCard shows a delta of 200 and CardEquip shows -200. With no
		/// equipped card both deltas are zero, and the card list is left as it is.
		/// </summary>
		void SetStateEquip()
		{
			SetState((int)STATE.Equip);
			MainView.HideInfo();
			MainView.ShowEquipLayout();
			MainView.SelectedCard.Refresh(GetCardInfoViewData(SelectedCardItem, SelectedArtistData, EquippedCardItem));
			MainView.CardEquip.Refresh(GetCardInfoViewData(EquippedCardItem, SelectedArtistData, SelectedCardItem));
		}
		
		/// <summary>
		/// Shows the target card and the material slots; GetCardIntensifyViewData also updates
		/// IntensifyPrice. With isRefresh the list is rebuilt to eligible materials using the
		/// intensify group flag. Material taps pass false, so only marks and slots redraw.
		/// </summary>
		void SetStateIntensify(bool isRefresh)
		{
			SetState((int)STATE.Intensify);
			MainView.HideInfo();
			MainView.ShowIntensifyLayout();
			MainView.SelectedCard.Refresh(GetCardInfoViewData(SelectedCardItem, SelectedArtistData));
			MainView.CardIntensify.Refresh(GetCardIntensifyViewData(SelectedCardItem, MaterialCardItem));

			if (isRefresh)
			{
				OpenCardList(IsIntensifySortGroup, EXTRACT_TYPE.Material);
			}
			else
			{
				MainView.CardListPanel.Refresh();
			}
		}
		
		/// <summary>
		/// Removes exactly the observer pairs added in OnOpen.
		/// </summary>
		protected override void OnClose()
		{
			SceneControl.IsUpdateGC = true;
			ObserverMap.Unregist((int)Define.VIEW_EVENT.CardEquip, UpdateCardEquip);
			ObserverMap.Unregist((int)Define.VIEW_EVENT.CardUnequip, UpdateCardEquip);
			ObserverMap.Unregist((int)Define.VIEW_EVENT.CardGet, UpdateCardGet);
			ObserverMap.Unregist((int)Define.VIEW_EVENT.CardSell, UpdateCardSell);
			ObserverMap.Unregist((int)Define.VIEW_EVENT.CardCount, UpdateCardCount);
			ObserverMap.Unregist((int)Define.VIEW_EVENT.CardMaxCount, UpdateCardMaxCount);
		}
		
		/// <summary>
		/// In Default, while the group list reports movement, a change of the first visible group
		/// becomes the new selected group and Default is re-entered. The card list is rebuilt only
		/// in group mode, where AddCardItem filters by InventoryControl.SelectedGroupCode.
		/// </summary>
		protected override void OnUpdate()
		{
			SleepTimeoutWrapper.UpdateSystemSetting();
			if (State == (int)STATE.Default)
			{
				if (MainView.IsGroupListMoving)
				{
					int currentIndex = MainView.GroupListPanel.CurrentFirstIndex;
					if (InventoryControl.SelectedGroupIndex != currentIndex)
					{
						InventoryControl.SelectedGroupIndex = currentIndex;
                        SetStateDefault(IsSortGroup);
					}
				}
			}
		}

		/// <summary>
		/// Back steps down one level. Default leaves the scene after hiding new-card marks,
		/// MainInfo returns to Default, and Equip and Intensify return to MainInfo.
		/// </summary>
		protected override void OnBack()
		{
			SoundFx.Play(AssetControl.SOUND_CLOSE);
			switch (State)
			{
                case (int)STATE.Default:
					InventoryControl.HideNewMark();
					LoadingIndicator.Active();
					SceneControl.OpenScene(SceneControl.PrevSceneId);
					break;
                case (int)STATE.MainInfo:
					SetStateDefault(true);
					break;
				case (int)STATE.Equip:
					// The candidate is restored as the selection only when the current selection
					// is a non-equipped card; an equipped selection or null is kept.
					if (SelectedCardItem != null && !SelectedCardItem.IsEquip)
					{
						SelectedCardItem = EquippedCardItem;
					}
					EquippedCardItem = null;
					SetStateMainInfo(true);
					break;
                case (int)STATE.Intensify:
					// Intensify uses its own group flag, so the sort widget is switched back to
					// the persisted flag before leaving.
					MainView.Sort.Refresh(IsSortGroup, (int)Sort);
					ClearMaterialCardItem();
					SetStateMainInfo(true);
					break;
			}
		}
		
		/////////////////////////////////////////////// event
		    
		private void OnBlock()
		{
			// The block overlay is active only while the sort dropdown is open; tapping it closes
			// the dropdown.
			SoundFx.Play(AssetControl.SOUND_SELECT);
			MainView.Block.gameObject.SetActive(false);
			MainView.Sort.Close();
		}
		
		/// <summary>
		/// Toggles the sort dropdown, opening or closing the entry for the stored sort. The group
		/// flag shown is the one that belongs to the current state.
		/// </summary>
		private void OnSortSwitch()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			if (!MainView.Sort.IsOpened)
			{
				MainView.Block.gameObject.SetActive(true);
				bool isSort = State == (int)STATE.Intensify ? IsIntensifySortGroup : IsSortGroup;
				switch (Sort)
				{
					case CARD_SORT.Newest:
						MainView.Sort.OpenNewest(isSort);
						break;
					case CARD_SORT.HighGrade:
						MainView.Sort.OpenHighGrade(isSort);
						break;
					case CARD_SORT.LowGrade:
						MainView.Sort.OpenLowGrade(isSort);
						break;
				}
			}
			else
			{
				MainView.Block.gameObject.SetActive(false);
				switch (Sort)
				{
					case CARD_SORT.Newest:
						MainView.Sort.CloseNewest();
						break;
					case CARD_SORT.HighGrade:
						MainView.Sort.CloseHighGrade();
						break;
					case CARD_SORT.LowGrade:
						MainView.Sort.CloseLowGrade();
						break;
				}
			}
		}
		
		/// <summary>
		/// Flips the group flag that applies to the current state, then re-enters that state.
		/// Default, MainInfo and Intensify rebuild their list; Equip is only redrawn.
		/// </summary>
		private void OnSortGroup()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			if (State != (int)STATE.Intensify)
			{
				IsSortGroup = !IsSortGroup;
				MainView.Sort.Refresh(IsSortGroup, (int)Sort);
			}
			else
			{
				IsIntensifySortGroup = !IsIntensifySortGroup;
				MainView.Sort.Refresh(IsIntensifySortGroup, (int)Sort);
			}

			switch (State)
			{
				case (int)STATE.Default:
					SetStateDefault(true);
					break;
				case (int)STATE.MainInfo:
					SetStateMainInfo(true);
					break;
				case (int)STATE.Equip:
					SetStateEquip();
					break;
				case (int)STATE.Intensify:
					SetStateIntensify(true);
					break;
			}
		}
		
		/// <summary>
		/// Stores the new sort in prefs and closes the dropdown at the chosen entry. It then
		/// re-enters the current state, which re-sorts the list through OpenCardList except in
		/// Equip.
		/// </summary>
		private void OnSortSelect(CARD_SORT sort)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			Sort = sort;
			MainView.Block.gameObject.SetActive(false);
			switch (Sort)
			{
				case CARD_SORT.Newest:
					MainView.Sort.CloseNewest();
					break;
				case CARD_SORT.HighGrade:
					MainView.Sort.CloseHighGrade();
					break;
				case CARD_SORT.LowGrade:
					MainView.Sort.CloseLowGrade();
					break;
			}
			switch (State)
			{
				case (int)STATE.Default:
					SetStateDefault(true);
					break;
				case (int)STATE.MainInfo:
					SetStateMainInfo(true);
					break;
				case (int)STATE.Equip:
					SetStateEquip();
					break;
				case (int)STATE.Intensify:
					SetStateIntensify(true);
					break;
			}
		}

		/// <summary>
		/// Opens the shop popup of the given type; the optional callback runs whatever result the
		/// popup reports.
		/// </summary>
		private void OnShop(ShopPopup.TYPE type, Action callback)
		{
			ShopPopup.Params param = new ShopPopup.Params();
			param.icon = LocaleControl.GetString(LocaleCodes.SHOP_POP_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.SHOP_POP_TITLE);
			param.type = type;

			Popup.OpenByScene("Popup_Shop", param, delegate(Popup pop, Popup.Result btn) {

				if (callback != null)
				{
					callback();
				}
			});
		}
		
		/// <summary>
		/// Steps one group left or right from the panel's NextFirstIndex.
		/// </summary>
		private void OnGroupArrow(bool isLeft)
		{
			SoundFx.Play(AssetControl.SOUND_SLIDEGROUPLIST);
			int nextFirstIndex = MainView.GroupListPanel.NextFirstIndex;
			int value = isLeft ? -1 : 1;
			MainView.GroupListPanel.SetFirstIndex(nextFirstIndex + value, true);
		}
		
		/// <summary>
		/// index is the slot within the group card; it picks the artist and card at the same
		/// position in the group's ArtistList and CardItemList. The tap is handled only while
		/// MainView.IsGroupListMoving is true, and the current first index becomes the selected
		/// group.
		/// </summary>
		private void OnGroupCard(int index)
		{
			SoundFx.Play(AssetControl.SOUND_CARDSELECT);
			if (MainView.IsGroupListMoving)
			{
				InventoryControl.SelectedGroupIndex = MainView.GroupListPanel.CurrentFirstIndex;
				InventoryControl.GroupItem groupItem = InventoryControl.DisplayGroupList[InventoryControl.SelectedGroupIndex];
				SelectedArtistData = groupItem.Group.ArtistList[index];
				SelectedCardItem = groupItem.CardItemList[index];
				
				SetStateMainInfo(true);
			}
		}
		
		/// <summary>
		/// Handles taps in the card list according to state, and only while
		/// MainView.IsCardListMoving is true.
		/// </summary>
		private void OnCard(int index)
		{
			if (MainView.IsCardListMoving)
			{
				InventoryControl.CardItem cardItem = CardList[index];
				switch (State)
				{
					// Picking a card in Default also selects its group and artist, then opens
					// MainInfo for it.
					case (int)STATE.Default:
						SoundFx.Play(AssetControl.SOUND_CARDSELECT);
						InventoryControl.GroupItem groupItem = InventoryControl.FindToGroupItem(cardItem.Card.GroupCode);
						InventoryControl.SelectedGroupIndex = groupItem.DisplayIndex;
						SelectedArtistData = cardItem.Card.Artist;
						SelectedCardItem = cardItem;
						SetStateMainInfo(true);
						break;
					case (int)STATE.MainInfo:
						SoundFx.Play(AssetControl.SOUND_CARDSELECT);
						// With no selection or an equipped one, the tapped card becomes the equip
						// candidate. Otherwise it replaces the unequipped selection, and the
						// artist list is rebuilt without it.
						if (SelectedCardItem == null || (SelectedCardItem != null && SelectedCardItem.IsEquip))
						{
                            EquippedCardItem = cardItem;
                            SetStateEquip();
                        }
						else
						{
							SelectedCardItem = cardItem;
                            SetStateMainInfo(true);
						}
						break;
					case (int)STATE.Intensify:
						// A tapped material is dropped. Otherwise the card is added only while
						// fewer than MaxMaterial are picked, so taps on a full set are ignored.
						// Neither path rebuilds the list, so marks change in place.
						if (cardItem.IsMaterial)
						{
							SoundFx.Play(AssetControl.SOUND_UNEQUIP);
							UnregistMaterialCardItem(cardItem);
							SetStateIntensify(false);
						}
						else
						{
							if (MaterialCardItem.Count < InventoryControl.MaxMaterial) 
							{
								SoundFx.Play(AssetControl.SOUND_EQUIP);
								RegistMaterialCardItem(cardItem);
								SetStateIntensify(false);
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// The material mark in the list is drawn from IsMaterial and the slots from
		/// MaterialCardItem, so both are changed together.
		/// </summary>
		private void RegistMaterialCardItem(InventoryControl.CardItem cardItem)
		{
			cardItem.IsMaterial = true;
			MaterialCardItem.Add(cardItem);
		}
		
		private void UnregistMaterialCardItem(InventoryControl.CardItem cardItem)
		{
			cardItem.IsMaterial = false;
			MaterialCardItem.Remove(cardItem);
		}
		
		private void OnSell() // 카드 판매
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			// The card's textures are preloaded before the confirmation popup opens, and the sell
			// request runs only when OK is pressed. Its callback ignores the result and only hides
			// the loading indicator.
			if (SelectedCardItem != null)
			{
				List<WWWFile.DownloadPath> pathList = new List<WWWFile.DownloadPath>();
				SelectedCardItem.ExtractPath(pathList);

				LoadingIndicator.Active();
				AssetControl.PreloadTexture(pathList, delegate()
				{
					LoadingIndicator.Complete();
					CardSellPopup.Params param = new CardSellPopup.Params();
					param.icon = LocaleControl.GetString(LocaleCodes.CARD_SELL_POP_ICON);
					param.title = LocaleControl.GetString(LocaleCodes.CARD_SELL_POP_TITLE);
					param.message = LocaleControl.GetString(LocaleCodes.CARD_SELL_POP_MSG);
					param.btnOkText = LocaleControl.GetString(LocaleCodes.CARD_SELL_POP_BTN1);
					param.btnCancelText = LocaleControl.GetString(LocaleCodes.CARD_SELL_POP_BTN2);
					param.cardParam = ViewControl.GetCardViewData(CardControl.SIZE.Large, SelectedCardItem);
					param.price = SelectedCardItem.SellPrice;
					
					Popup.Open("Popup_Card_Sell", param, delegate(Popup pop, Popup.Result btn)
					{
						if (btn.isOk)
						{
							LoadingIndicator.Active();
							InventoryControl.Sell(SelectedCardItem, delegate(InventoryControl.SELL_RESULT result)
							{
								LoadingIndicator.Complete();
							});
						}
					});
				});
			}
		}
		
		/// <summary>
		/// Intensify always starts with group filtering off and no materials picked.
		/// </summary>
		private void OnIntensify()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			IsIntensifySortGroup = false;
			MainView.Sort.Refresh(IsIntensifySortGroup, (int)Sort);
			ClearMaterialCardItem();
			SetStateIntensify(true);
		}
		
		/// <summary>
		/// Needs CardList and MaterialCardItem, which exist only after SetStateWaitDone.
		/// </summary>
		private void ClearMaterialCardItem()
		{
			// Flags are reset on cards in the current CardList and on every registered material;
			// the material list is then emptied.
			for (int i = 0; i < CardList.Count; i++)
			{
				CardList[i].IsMaterial = false;
			}
			for (int i = 0; i < MaterialCardItem.Count; i++)
			{
				MaterialCardItem[i].IsMaterial = false;
			}
			MaterialCardItem.Clear();
		}

		/// <summary>
		/// Moves an unequipped selection into EquippedCardItem as the equip candidate. It then
		/// searches the current CardList for an equipped card to compare with; if none is in the
		/// list, SelectedCardItem stays null.
		/// </summary>
		private void OnEquip()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			if (SelectedCardItem != null)
			{
				if (!SelectedCardItem.IsEquip)
				{
					EquippedCardItem = SelectedCardItem;
					SelectedCardItem = null;
					for (int i = 0; i < CardList.Count; i++)
					{
						InventoryControl.CardItem cardItem = CardList[i];
						if (cardItem.IsEquip)
						{
							SelectedCardItem = cardItem;
							break;
						}
					}
					SetStateEquip();
				}
			}
		}
		
		/// <summary>
		/// Sends the unequip only for an equipped selection; the callback ignores the result and
		/// only hides the loading indicator.
		/// </summary>
		private void OnUnequip()
		{
			SoundFx.Play(AssetControl.SOUND_UNEQUIP);
			if (SelectedCardItem != null)
			{
				if (SelectedCardItem.IsEquip)
				{
					LoadingIndicator.Active();
					InventoryControl.Unequip
						(SelectedCardItem, delegate(InventoryControl.UNEQUIP_RESULT result)
					{
						LoadingIndicator.Complete();
					});
				}
			}
		}
		
		/// <summary>
		/// Equips the candidate picked in Equip; the result is ignored apart from hiding the
		/// loading indicator.
		/// </summary>
		private void OnExecuteEquip()
		{
			SoundFx.Play(AssetControl.SOUND_EQUIP);
			if (EquippedCardItem != null)
			{
				LoadingIndicator.Active();
				InventoryControl.Equip(EquippedCardItem, delegate(InventoryControl.EQUIP_RESULT result)
				{
					LoadingIndicator.Complete();
				});
			}
		}
		
		/// <summary>
		/// index comes from the material slot's name; slots beyond the picked count are empty and
		/// ignored.
		/// </summary>
		private void OnMaterialCard(int index)
		{
			if ((MaterialCardItem != null) && (index < MaterialCardItem.Count))
			{
				SoundFx.Play(AssetControl.SOUND_UNEQUIP);
				InventoryControl.CardItem cardItem = MaterialCardItem[index];
				if (cardItem != null)
				{
					UnregistMaterialCardItem(cardItem);
					SetStateIntensify(false);
				}
			}
		}
		
		/// <summary>
		/// Auto-picks materials: a copy of CardList is sorted with
		/// InventoryControl.CompareWithLowGrade and its first entries are registered. A max-level
		/// target gets exactly one. Otherwise the count is the smaller of list size and
		/// MaxMaterial, so five candidates with a limit of three pick three, and two candidates
		/// pick both. SelectedCardItem must be set, and earlier picks are cleared first.
		/// </summary>
		private void OnRecommand()
		{
			SoundFx.Play(AssetControl.SOUND_EQUIP);
			if (0 < CardList.Count)
			{
				FastArray<InventoryControl.CardItem> sortedList = new FastArray<InventoryControl.CardItem>(8);
				for (int i = 0; i < CardList.Count; i++)
				{
					sortedList.Add(CardList[i]);
				}
				sortedList.Sort(InventoryControl.CompareWithLowGrade);
				int needMaterialCount = InventoryControl.MaxMaterial;
				int targetCount = SelectedCardItem.IsMaxLevel ? 1 : sortedList.Count < needMaterialCount ? sortedList.Count : needMaterialCount;
				
				ClearMaterialCardItem();
				for (int i = 0; i < targetCount; i++)
				{
					RegistMaterialCardItem(sortedList[i]);
				}
				SetStateIntensify(false);
			}
		}
		
		
		/// <summary>
		/// Checks IntensifyPrice, the total from the last Intensify refresh, against RhythmPoint; a
		/// shortfall opens the not-enough notice. Otherwise, with a target and at least one
		/// material, it preloads both result images and all card textures, then opens the normal or
		/// R-card intensify popup.
		/// </summary>
		private void OnIntensifyTry()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			if (IntensifyPrice <= UserControl.RhythmPoint)
			{
				if ((SelectedCardItem != null) && (MaterialCardItem != null) && (0 < MaterialCardItem.Count))
				{
					LoadingIndicator.Active();
					
					List<WWWFile.DownloadPath> pathList = new List<WWWFile.DownloadPath>();
                    pathList.Add(SelectedCardItem.IsRCard ? InventoryControl.IntensifySucceedRImageDownloadPath : InventoryControl.IntensifySucceedImageDownloadPath);
					pathList.Add(InventoryControl.IntensifyFailedImageDownloadPath);
					SelectedCardItem.ExtractPath(pathList);
					for (int i = 0; i < MaterialCardItem.Count; i++)
					{
						MaterialCardItem[i].ExtractPath(pathList);
					}
					AssetControl.PreloadTexture(pathList, delegate() {
					
						LoadingIndicator.Complete();
						CardIntensifyPopup.Params param = new CardIntensifyPopup.Params();
						param.icon = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_ICON);
						param.btnOkText = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_BTN1);
						param.btnCancelText = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_BTN2);
                        param.succeedPath = (TexturePath)(SelectedCardItem.IsRCard ? InventoryControl.IntensifySucceedRImageDownloadPath : InventoryControl.IntensifySucceedImageDownloadPath);
						param.failedPath = (TexturePath)InventoryControl.IntensifyFailedImageDownloadPath;
						param.selectCardItem = SelectedCardItem;
						param.materialCardItem = MaterialCardItem;
                        // A non-R card below max level gets the power-up title, a max-level one
                        // the upgrade title, and an R card the rating-up title.
                        if (!SelectedCardItem.IsRCard)
                        {
                            if (!SelectedCardItem.IsMaxLevel)
                            {
                                param.title = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_TITLE_POWERUP);
                            }
                            else
                            {
                                param.title = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_TITLE_UPGRADE);
                            }
                        }
                        else 
                        {
                            param.title = LocaleControl.GetString(LocaleCodes.CARD_INTENSIFY_POP_TITLE_RATINGUP);
                        }
						
						// One price per material that has a table entry for this target, in
						// material order; materials without an entry add nothing.
						param.price = new List<int>();
						for (int i = 0; i < MaterialCardItem.Count; i++)
						{
							InventoryControl.CardItem materialCardItem = MaterialCardItem[i];
							if (materialCardItem != null)
							{
								CardIntensifyControl.Item item = CardIntensifyControl.Find(SelectedCardItem.IntensifyCode, materialCardItem.IntensifyCode);
								if (item != null)
								{
									param.price.Add(item.Price);
								}
							}
						}
						
                        Popup.OpenByScene(SelectedCardItem.IsRCard ? "Popup_Card_Intensify_R" : "Popup_Card_Intensify", param, delegate(Popup pop, Popup.Result btn)
						{
							// After OK the materials are cleared. The screen returns to MainInfo
							// when the result reports max level, otherwise Intensify is rebuilt. A
							// not-enough result opens the gold shop.
							CardIntensifyPopup.Result res = (CardIntensifyPopup.Result)btn;
							if (res.isOk)
							{
								ClearMaterialCardItem();
								if (res.isMaxLevel)
								{
									SetStateMainInfo(true);
								}
								else
								{
									SetStateIntensify(true);
								}
							}
							else if (res.isNotEnough)
							{
								OnShop(ShopPopup.TYPE.Gold, null);
							}
						});
					});
				}
			}
			else
			{
				NeedGoldPopup();
			}
		}
		
		/// <summary>
		/// Any close of this notice opens the gold shop.
		/// </summary>
		void NeedGoldPopup()
		{
			Popup.Params param = new Popup.Params();
			param.icon = LocaleControl.GetString(LocaleCodes.FAILED_BUY_POP_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.FAILED_BUY_POP_TITLE);
			param.message = LocaleControl.GetString(LocaleCodes.FAILED_BUY_POP_MSG_GOLDS);
			param.btnOkText = LocaleControl.GetString(LocaleCodes.FAILED_BUY_POP_BTN1);

			Popup.Open("Popup_Notice_1Btn", param, delegate(Popup pop, Popup.Result btn)
			{
				OnShop(ShopPopup.TYPE.Gold, null);
			});
		}


		/////////////////////////////////////////////// widget event
		
		private void GroupUpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e)
		{
			// offsetIndex selects the group data entry and controlOriginalArrayIndex the view
			// object. The object's own shared params are filled in place instead of new instances.
			int offsetIndex = e.offsetIndex;
			InventoryControl.GroupItem groupItem = InventoryControl.DisplayGroupList[offsetIndex];
			GroupObject groupObject = MainView.GroupObjectList[e.controlOriginalArrayIndex];
			GroupObject.Params groupShared = groupObject.GetSharedParam();
			CardObject.Params[] cardShared = new CardObject.Params[groupObject.CardObjectList.Length];
			for (int i = 0; i < groupObject.CardObjectList.Length; i++)
			{
				CardObject cardObject = groupObject.CardObjectList[i];
				cardShared[i] = cardObject.GetSharedParam();
			}
			
			groupObject.Refresh(GetGroupViewData(groupItem, groupShared, cardShared));
		}
		
		/// <summary>
		/// The zero-based pageIndex is shown one-based, so index 0 appears as page 1. While IsFirst
		/// is set, one notice is skipped with no sound and no counter update.
		/// </summary>
		private void GroupUpdatePage(UIDraggableCircularPanel.OnEventUpdatePageParam e)
		{
			if (IsFirst)
			{
				IsFirst = false;
				return;
			}
			
			SoundFx.Play(AssetControl.SOUND_SLIDEGROUPLIST);
			
			MainView.PageCount = e.pageIndex + 1;
		}
		
		/// <summary>
		/// Draws one card slot: offsetIndex addresses CardList and controlOriginalArrayIndex the
		/// CardObject, whose shared card and mark params are refilled.
		/// </summary>
		private void CardUpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e)
		{
			int offsetIndex = e.offsetIndex;
			InventoryControl.CardItem cardItem = CardList[offsetIndex];
			CardObject cardObject = MainView.CardObjectList[e.controlOriginalArrayIndex];
			CardObject.Params cardModeParam = cardObject.GetSharedParam();
			CardObject.ParamsMark cardMarkParam = cardObject.GetSharedParamMark();
			
			cardObject.Refresh(ViewControl.GetCardViewData(CardControl.SIZE.Small, cardItem, null, cardModeParam));
			cardObject.RefreshMark(GetCardMarkViewData(cardItem, cardMarkParam));
		}
		
		/// <summary>
		/// Rebuilds CardList from every card in InventoryControl.CardMap through the chosen filter,
		/// sorts it by the stored order and hands the new count to the card panel. isSort is the
		/// group flag, passed on to AddCardItem. The Artist and Material filters read
		/// SelectedArtistData and SelectedCardItem, so those must be set for them.
		/// </summary>
		private void OpenCardList(bool isSort, EXTRACT_TYPE type)
		{
			ExtractType = type;
			CardList.Clear();
			
			foreach (InventoryControl.CardItem cardItem in InventoryControl.CardMap.Values)
			{
				switch (type)
				{
					case EXTRACT_TYPE.All:
						AddCardItem (isSort, cardItem);
						break;
					case EXTRACT_TYPE.Artist:
						ExtractWithArtist(isSort, cardItem, SelectedCardItem, SelectedArtistData);
						break;
					case EXTRACT_TYPE.Material:
						ExtractWithMaterialCard(isSort, cardItem, SelectedCardItem);
						break;
				}
			}
			
			switch (Sort)
			{
				case CARD_SORT.Newest:
					CardList.Sort(InventoryControl.CompareWithNewest);
					break;
				case CARD_SORT.HighGrade:
					CardList.Sort(InventoryControl.CompareWithHighGrade);
					break;
				case CARD_SORT.LowGrade:
					CardList.Sort(InventoryControl.CompareWithLowGrade);
					break;
			}
			
			MainView.CardListPanel.SetItemCount(CardList.Count, 0f, true);
		}

        /// <summary>
        /// With the group flag off every card passed in is kept; with it on, only cards whose
        /// GroupCode equals InventoryControl.SelectedGroupCode.
        /// </summary>
        private void AddCardItem(bool isSort, InventoryControl.CardItem cardItem)
        {
            if (!isSort)
            {
                CardList.Add(cardItem);
            }
            else
            {
                if (cardItem.Card.GroupCode == InventoryControl.SelectedGroupCode)
                {
                    CardList.Add(cardItem);
                }
            }
        }
		
		/// <summary>
		/// Keeps cards of the selected artist except the selected card itself, compared by
		/// ObjectID. With no selected card, all of that artist's cards pass.
		/// </summary>
		private void ExtractWithArtist(bool isSort, InventoryControl.CardItem cardItem, InventoryControl.CardItem selectedCardItem, ArtistControl.Data selectedArtistData)
		{
			if (cardItem.Card.ArtistCode == selectedArtistData.Code)
			{
				if (selectedCardItem == null || (cardItem.ObjectID != selectedCardItem.ObjectID))
				{
                    AddCardItem(isSort, cardItem);
				}
			}
		}
		
		/// <summary>
		/// Material candidates exclude equipped cards and the target. An R-card target accepts any
		/// card until it reaches MaxRCardLevel, and none after. A normal target accepts any card
		/// below MaxCardLevel; at that level only cards of the same artist with equal
		/// CardGradeBonusValue and Level qualify.
		/// </summary>
		private void ExtractWithMaterialCard(bool isSort, InventoryControl.CardItem cardItem, InventoryControl.CardItem selectedCardItem)
		{
			if (!cardItem.IsEquip && (cardItem.ObjectID != selectedCardItem.ObjectID))
			{
				if (selectedCardItem.IsRCard)
				{
                    if (selectedCardItem.Level < InventoryControl.MaxRCardLevel) AddCardItem(isSort, cardItem);
				}
                else
                {
                    if (selectedCardItem.Level < InventoryControl.MaxCardLevel)
                    {
                        AddCardItem(isSort, cardItem);
                    }
                    else
                    {
                        if (cardItem.Card.ArtistCode == selectedCardItem.Card.ArtistCode &&
                            cardItem.CardGradeBonusValue == selectedCardItem.CardGradeBonusValue &&
                            cardItem.Level == selectedCardItem.Level)
                        {
                            AddCardItem(isSort, cardItem);
                        }
                    }
                }
			}
		}
		
		////////////////////////////////
		private CardObject.ParamsMark GetCardMarkViewData(InventoryControl.CardItem cardItem, CardObject.ParamsMark shared = null)
		{
			// Returns null for no card. Otherwise it fills the shared mark params if given and
			// sets each mark texture or null, so a shared instance holding marks from another card
			// is fully overwritten.
			if (cardItem != null)
			{
				CardObject.ParamsMark data = shared != null ? shared : new CardObject.ParamsMark();
				data.equipMarkTexture = cardItem.IsEquip ? InventoryControl.EquipMarkTexture : null;
				data.materialMarkTexture = cardItem.IsMaterial ? InventoryControl.MaterialMarkTexture : null;
				data.newMarkTexture = cardItem.IsNew ? InventoryControl.NewMarkTexture : null;
				return data;
			}
			return null;
		}
		
		/// <summary>
		/// Fills group view data, reusing groupShared when given. cardShared must hold at least
		/// MemberCount entries, because member i is built into cardShared[i] from CardItemList and
		/// ArtistList at the same index.
		/// </summary>
		private GroupObject.Params GetGroupViewData(InventoryControl.GroupItem groupItem, GroupObject.Params groupShared = null, CardObject.Params[] cardShared = null)
		{
			if (groupItem != null)
			{
				GroupObject.Params data = groupShared != null ? groupShared : new GroupObject.Params();
				int memberCount = groupItem.Group.MemberCount;
				int summaryCount = groupItem.Group.SummaryCount;
				
				data.name = groupItem.Group.Name;
				data.memberCount = memberCount;
				data.summaryCount = summaryCount;
				data.cardParams = new FastArray<CardObject.Params>(memberCount);
				for (int i = 0; i < memberCount; i++)
				{
					CardObject.Params cardParam = ViewControl.GetCardViewData(CardControl.SIZE.Small, groupItem.CardItemList[i], groupItem.Group.ArtistList[i], cardShared[i]);
					data.cardParams.Add(cardParam);
				}

				data.gradeValue = groupItem.GradeCode;
				// A positive grade bonus is shown with a leading plus; zero or negative shows
				// empty text.
				if (0 < groupItem.GradeBonusValue)
				{
					data.gradeText = string.Format("+{0}", groupItem.GradeBonusValue.ToCommaSeparatedString());
				}
				else
				{
					data.gradeText = string.Empty;
				}
				
				// Without a theme entry the level is 0. Theme levels other than 1 to 3 set no
				// theme text.
				ThemeControl.Data theme = ThemeControl.Find(groupItem.ThemeCode);
				if (theme != null)
				{
					data.themeLevel = groupItem.ThemeLevel;
					data.themePath = (TexturePath)theme.LargeNameImageDownloadPath;
					
					switch (groupItem.ThemeLevel)
					{
						case 1:
							data.themeText = LocaleControl.GetString(LocaleCodes.THEME_RAVE_1);
							break;
						case 2:
							data.themeText = LocaleControl.GetString(LocaleCodes.THEME_RAVE_2);
							break;
						case 3:
							data.themeText = LocaleControl.GetString(LocaleCodes.THEME_RAVE_3);
							break;
					}
				}
				else
				{
					data.themeLevel = 0;
				}
				
				// Summary positions other than vocal, dance and rhythm add no text, so the list
				// can be shorter than SummaryCount.
				data.summary = new FastArray<string>(summaryCount);
				for (int i = 0; i < summaryCount; i++)
				{
					PositionType sum = groupItem.Group.Summary[i];
					switch (sum)
					{
						case PositionType.VOCAL:
							data.summary.Add(LocaleControl.GetString(LocaleCodes.INVENTORY_SUMMARY_VOCAL));
							break;
						case PositionType.DANCE:
							data.summary.Add(LocaleControl.GetString(LocaleCodes.INVENTORY_SUMMARY_DANCE));
							break;
						case PositionType.RHYTHM:
							data.summary.Add(LocaleControl.GetString(LocaleCodes.INVENTORY_SUMMARY_RHYTHM));
							break;
					}
				}
				return data;
			}
			return null;
		}
		
		/// <summary>
		/// Always returns data: the card fields are filled only for a card, while the four button
		/// labels are always set.
		/// </summary>
		private InvenCardMain.Params GetCardMainViewData(InventoryControl.CardItem cardItem)
		{
			InvenCardMain.Params data = new InvenCardMain.Params();
			if (cardItem != null)
			{
				data.birthdayText = cardItem.Card.Artist.Birthday;
				data.debutText = cardItem.Card.Artist.Debut;
				data.debutAlbumText = cardItem.Card.Artist.DebutAlbum;
                data.isRCard = cardItem.IsRCard;
				data.isMaxLevel = cardItem.IsMaxLevel;
				data.isEquip = cardItem.IsEquip;
			}
			data.maxLevelText = LocaleControl.GetString(LocaleCodes.INVENTORY_MAIN_BTN_MAXLEVEL);
			data.ratingupText = LocaleControl.GetString(LocaleCodes.INVENTORY_MAIN_BTN_RATINGUP);
			data.upgradeText = LocaleControl.GetString(LocaleCodes.INVENTORY_MAIN_BTN_UPGRADE);
			data.powerupText = LocaleControl.GetString(LocaleCodes.INVENTORY_MAIN_BTN_POWERUP);
			
			return data;
		}
		
		/// <summary>
		/// With otherCardItem, the deltas are this card's score and energy minus the other's;
		/// otherwise they are zero. With no card the texts and flags are cleared, and isSell
		/// applies only to a real card. Names are filled only when artistData is given, and the
		/// group name only if GroupControl finds it.
		/// </summary>
		private InvenCardInfo.Params GetCardInfoViewData(InventoryControl.CardItem cardItem, ArtistControl.Data artistData, InventoryControl.CardItem otherCardItem = null, bool isSell = false)
		{
			InvenCardInfo.Params data = new InvenCardInfo.Params();
			data.cardParam = ViewControl.GetCardViewData(CardControl.SIZE.Large, cardItem, artistData);
			data.abilityParam = ViewControl.GetAbilityInfoViewData(cardItem);
			data.themeParam = ViewControl.GetThemeInfoViewData(cardItem);
			if (cardItem != null)
			{
				if (otherCardItem != null)
				{
					data.deltaScore = cardItem.Score - otherCardItem.Score;
                    data.deltaEnergy = cardItem.Energy - otherCardItem.Energy;
				}
				else
				{
					data.deltaScore = 0;
					data.deltaEnergy = 0;
				}
				data.themeNameText = cardItem.Card.Theme.Name;
				data.isEquip = cardItem.IsEquip;
				data.isSell = isSell;
			}
			else
			{
				data.deltaScore = 0;
				data.deltaEnergy = 0;
				data.themeNameText = null;
				data.isEquip = false;
				data.isSell = false;
			}
			if (artistData != null)
			{
				GroupControl.Data group = GroupControl.Find(artistData.GroupCode);
				if (group != null)
				{
					data.groupNameText = group.Name;
				}
				data.artistNameText = artistData.Name;
			}
			return data;
		}
		
		/// <summary>
		/// Builds the intensify panel and sets IntensifyPrice as a side effect. It always yields
		/// MaxMaterial slot entries, with empty slots built from null. Rate and price are summed
		/// only over materials that have a table entry for the target; prices 100 and 150 give a
		/// total of 250.
		/// </summary>
		private InvenCardIntensify.Params GetCardIntensifyViewData(InventoryControl.CardItem cardItem, FastArray<InventoryControl.CardItem> materialCardItems)
		{
			InvenCardIntensify.Params data = new InvenCardIntensify.Params();
			
			FastArray<CardIntensifyControl.Item> items = new FastArray<CardIntensifyControl.Item>(materialCardItems.Count);
			FastArray<MaterialObject.Params> materialCardParam = new FastArray<MaterialObject.Params>(materialCardItems.Count);
			
			for (int i = 0; i < InventoryControl.MaxMaterial; i++)
			{
				if (i < materialCardItems.Count)
				{
					InventoryControl.CardItem materialCardItem = materialCardItems[i];
					// Any picked material dereferences cardItem here, so the target must be set
					// whenever materials exist.
					CardIntensifyControl.Item item = CardIntensifyControl.Find(cardItem.IntensifyCode, materialCardItem.IntensifyCode);
					if (item != null)
					{
						items.Add(item);
					}

					materialCardParam.Add(GetMaterialCardObject(cardItem, materialCardItem));
				}
				else
				{
					materialCardParam.Add(GetMaterialCardObject(cardItem, null));
				}
			}
			
			double rateSum = 0;
			int priceSum = 0;
			for (int i = 0; i < items.Count; i++)
			{
				rateSum += items[i].Rate;
				priceSum += items[i].Price;
			}

			IntensifyPrice = priceSum;
			
			
			if (cardItem != null)
			{
                data.isRCard = cardItem.IsRCard;

				data.isMaxLevel = cardItem.IsMaxLevel;
                if (!cardItem.IsRCard)
                {
                    if (!cardItem.IsMaxLevel)
                    {
                        data.probabilityHeaderText = LocaleControl.GetString(LocaleCodes.INVENTORY_MATERIAL_TEXT_PROBABILITY_POWERUP);
                        // The average is taken over all picked materials, including those without
                        // a table entry: a rate of 60 plus one material without an entry gives 60
                        // / 2 = 30.
                        ProbabilityPercent(rateSum, materialCardItems.Count, out data.probabilityText, out data.isLow);
                    }
                    else
                    {
                        // A max-level normal card shows a fixed text, and isLow keeps its default.
                        data.probabilityHeaderText = LocaleControl.GetString(LocaleCodes.INVENTORY_MATERIAL_TEXT_PROBABILITY_UPGRADE);
                        data.probabilityText = LocaleControl.GetString(LocaleCodes.INVENTORY_MATERIAL_TEXT_PROBABILITY_UPGRADE_PERFECT);
                    }
                }
                else
                {
                    data.probabilityHeaderText = LocaleControl.GetString(LocaleCodes.INVENTORY_MATERIAL_TEXT_PROBABILITY_RATINGUP);
                    ProbabilityPercent(rateSum, materialCardItems.Count, out data.probabilityText, out data.isLow);
                }
			}
			
			data.materialCardParam = materialCardParam;
			data.totalPrice = priceSum;
			
			return data;
		}
		
		/// <summary>
		/// Divides the summed rate by the material count, using 0 when the sum is not positive, so
		/// no division by zero occurs with no materials. The result is mapped to four text bands by
		/// the InventoryControl thresholds, and the two lowest bands set isLow. Above
		/// Intensify_Percent_4 the text stays empty and isLow stays false.
		/// </summary>
		private void ProbabilityPercent(double rate, int materialCount, out string probabilityText, out bool isLow)
		{
			double percent = 0 < rate ? rate / materialCount : 0;
			
			probabilityText = string.Empty;
			isLow = false;
			
			if (percent <= InventoryControl.Intensify_Percent_1)
			{
				probabilityText = LocaleControl.GetString(LocaleCodes.GOTCHA_PERCENT_TEXT_1);
				isLow = true;
			}
			else if (InventoryControl.Intensify_Percent_1 < percent && percent <= InventoryControl.Intensify_Percent_2)
			{
				probabilityText = LocaleControl.GetString(LocaleCodes.GOTCHA_PERCENT_TEXT_2);
				isLow = true;
			}
			else if (InventoryControl.Intensify_Percent_2 < percent && percent <= InventoryControl.Intensify_Percent_3)
			{
				probabilityText = LocaleControl.GetString(LocaleCodes.GOTCHA_PERCENT_TEXT_3);
				isLow = false;
			}
			else if (InventoryControl.Intensify_Percent_3 < percent && percent <= InventoryControl.Intensify_Percent_4)
			{
				probabilityText = LocaleControl.GetString(LocaleCodes.GOTCHA_PERCENT_TEXT_4);
				isLow = false;
			}
		}
		
		/// <summary>
		/// Slot data takes the R-card and max-level flags from the target. A null material leaves
		/// card, score and energy at their defaults for an empty slot.
		/// </summary>
		private MaterialObject.Params GetMaterialCardObject(InventoryControl.CardItem cardItem, InventoryControl.CardItem materialCardItem)
		{
			MaterialObject.Params data = new MaterialObject.Params();
			
			if (cardItem != null)
			{
                data.isRCard = cardItem.IsRCard;
				data.isMaxLevel = cardItem.IsMaxLevel;
			}
			
			if (materialCardItem != null)
			{
				data.cardParam = ViewControl.GetCardViewData(CardControl.SIZE.Small, materialCardItem);
				data.score = materialCardItem.Score;
				data.energy = materialCardItem.Energy;
			}
			
			return data;
		}

		/// <summary>
		/// Values are saved in prefs as integers, so existing numbers must not change or saved
		/// choices are read as a different sort.
		/// </summary>
		public enum CARD_SORT
		{
			Newest = 0,
			HighGrade = 1,
			LowGrade = 2,
		}

		public enum EXTRACT_TYPE
		{
			All = 0,
			Artist = 1,
			Material = 2,
		}

		/// <summary>
		/// Stored through SetState as integers and compared against State; Tutorial and
		/// PurchaseInduction both end in Default.
		/// </summary>
		public enum STATE
		{
			Wait = 0,
			WaitDone = 1,
			Tutorial = 2,
			Default = 3,
			PurchaseInduction = 4,
			MainInfo = 5,
			Intensify = 6,
			Equip = 7,
		}
	}
}
