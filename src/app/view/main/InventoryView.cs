/*
 * Inventory screen view that turns each button click into a numeric event sent through DoEvent,
 * and exposes layout switches and counter labels for whatever handles those events. The event IDs
 * come from EVENT, except Back, which sends the literal 10001. Counters are kept only as label
 * text, so reading one parses what was last written. The Show…Layout methods only switch elements
 * on, while HideInfo switches the info area off, so showing a layout over another leaves the
 * earlier one's elements visible unless HideInfo runs between them.
 */
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.view.main {
	public class InventoryView : MainView {
		/// <summary>
		/// Values are implicit from 0 in declaration order and are what DoEvent receives, so
		/// inserting a member shifts the ID of every member after it.
		/// </summary>
		public enum EVENT : int {
			Block = 0,
			SortSwitch,
			SortGroup,
			SortNewest,
			SortHighGrade,
			SortLowGrade,
			Shop,
			GroupArrowLeft,		// 이전 페이지 화살표
			GroupArrowRight,	// 다음 페이지 화살표
			GroupCard,			// 그룹카드
			Card,				// 일반카드
			Sell,
			Intensify,
			Equip,
			Unequip,
			ExecuteEquip,
			MaterialCard,		// 육성 
			Recommend,			// 추천 강화
			IntensifyTry,		// 체험 강화
		}

		public UIPanel			FrontPanel;
		public UIPanel			RearPanel;
		public UIDraggableCircularPanel			GroupListPanel;
		public GroupObject[]	GroupObjectList;
		public UIDraggableCircularPanel			CardListPanel;
		public CardObject[]		CardObjectList;
		public UICache			CardListArrow;
		public UICache			CardListBase;
		public UILabel			CardListCount;
		public UILabel			CardListMaxCount;
		public InvenCardNone CardNone;
		public InvenCardInfo SelectedCard;
		public InvenCardMain CardMain;
		public InvenCardInfo CardEquip;
		public InvenCardIntensify CardIntensify;
		public CommonButton BtnShop;
		public UICache			Back;
		public UICache			GroupPageArrow;
		public UICache			GroupPageBase;
		public UILabel			GroupPageCount;
		public UILabel			GroupPageMaxCount;
		public UICache Block;
		public InvenCardSort	Sort;

		/// <summary>
		/// Passes the group and card object arrays to AddViews under the keys "group" and "card".
		/// </summary>
		void Awake() {
			AddViews("group", GroupObjectList);
			AddViews("card", this.CardObjectList);
		}

		private void OnBack(GameObject go) {
			// 10001 is not one of EVENT's values (0 to 18), so a handler must match this literal
			// to react to Back.
			DoEvent(10001, go);
		}
		private void OnBlock(GameObject go) {
			DoEvent((int)EVENT.Block, go);
		} private void OnSortSwitch(GameObject go) {
			DoEvent((int)EVENT.SortSwitch, go);
		} private void OnSortGroup(GameObject go) {
			DoEvent((int)EVENT.SortGroup, go);
		} private void OnSortNewest(GameObject go) {
			DoEvent((int)EVENT.SortNewest, go);
		} private void OnSortHighGrade(GameObject go) {
			DoEvent((int)EVENT.SortHighGrade, go);
		} private void OnSortLowGrade(GameObject go) {
			DoEvent((int)EVENT.SortLowGrade, go);
		} private void OnShop(GameObject go) {
			DoEvent((int)EVENT.Shop, go);
		} private void OnGroupArrowLeft(GameObject go) {
			DoEvent((int)EVENT.GroupArrowLeft, go);
		} private void OnGroupArrowRight(GameObject go) {
			DoEvent((int)EVENT.GroupArrowRight, go);
		} private void OnGroupCard(GameObject go) {
			DoEvent((int)EVENT.GroupCard, go);
		} private void OnCard(GameObject go) {
			DoEvent((int)EVENT.Card, go);
		} private void OnSell(GameObject go) {
			DoEvent((int)EVENT.Sell, go);
		} private void OnIntensify(GameObject go) {
			DoEvent((int)EVENT.Intensify, go);
		} private void OnEquip(GameObject go) {
			DoEvent((int)EVENT.Equip, go);
		} private void OnUnequip(GameObject go) {
			DoEvent((int)EVENT.Unequip, go);
		} private void OnExecuteEquip(GameObject go) {
			DoEvent((int)EVENT.ExecuteEquip, go);
		} private void OnMaterialCard(GameObject go) {
			DoEvent((int)EVENT.MaterialCard, go);
		} private void OnRecommend(GameObject go) {
			DoEvent((int)EVENT.Recommend, go);
		} private void OnIntensifyTry(GameObject go) {
			DoEvent((int)EVENT.IntensifyTry, go);
		}

		/// <summary>
		/// Yields true only while the group list panel is neither moving nor pressed, that is, when
		/// it is at rest; IsCardListMoving does the same for the card list.
		/// </summary>
		public bool IsGroupListMoving {
			get { return (!this.GroupListPanel.IsMoving && !this.GroupListPanel.IsPressed) ? true : false; }
		}

		public bool IsCardListMoving {
			get { return (!this.CardListPanel.IsMoving && !this.CardListPanel.IsPressed) ? true : false; }
		}

		/// <summary>
		/// The label text is the only storage. The getter returns 0 when the label is missing and
		/// otherwise parses its text, which throws FormatException if the text is not an integer.
		/// The setter does nothing when the label is missing. PageMaxCount, CardCount and
		/// CardMaxCount follow the same pattern: setting 3 writes "3", and reading it back gives 3.
		/// </summary>
		public int PageCount {
			get {
				return (GroupPageCount && GroupPageCount.gameObject) ? Int32.Parse(GroupPageCount.text) : 0;
			}
			set {
				if (GroupPageCount && GroupPageCount.gameObject) {
					GroupPageCount.text = value.ToString();
				}
			}
		}

		public int PageMaxCount {
			get {
				return (GroupPageMaxCount && GroupPageMaxCount.gameObject) ? Int32.Parse(GroupPageMaxCount.text) : 0;
			}
			set {
				if (GroupPageMaxCount && GroupPageMaxCount.gameObject) {
					GroupPageMaxCount.text = value.ToString();
				}
			}
		}

		public int CardCount {
			get {
				return (this.CardListCount && this.CardListCount.gameObject) ? Int32.Parse(this.CardListCount.text) : 0;
			}
			set {
				if (this.CardListCount && this.CardListCount.gameObject) {
					this.CardListCount.text = value.ToString();
				}
			}
		}

		public int CardMaxCount {
			get {
				return (this.CardListMaxCount && this.CardListMaxCount.gameObject) ? Int32.Parse(this.CardListMaxCount.text) : 0;
			}
			set {
				if (this.CardListMaxCount && this.CardListMaxCount.gameObject) {
					this.CardListMaxCount.text = value.ToString();
				}
			}
		}

		/// <summary>
		/// Turns on the group list, its page arrow and base, and the bottom card list bar; nothing
		/// is turned off here.
		/// </summary>
		public void ShowDefaultLayout() {
			GroupListPanel.gameObject.SetActive(true);
			this.GroupPageArrow.gameObject.SetActive(true);
			this.GroupPageBase.gameObject.SetActive(true);
			SetActiveBottom(true);
		}
		public void ShowMainInfoLayout() {
			Back.gameObject.SetActive(true);
			SelectedCard.gameObject.SetActive(true);
			SetActiveBottom(true);
		}
		/// <summary>
		/// Unlike the other layouts, this one hides Back and the whole bottom bar, leaving the
		/// selected card and the equip panel.
		/// </summary>
		public void ShowEquipLayout() {
			Back.gameObject.SetActive(false);
			SelectedCard.gameObject.SetActive(true);
			this.CardEquip.gameObject.SetActive(true);
			SetActiveBottom(false);
		}
		public void ShowIntensifyLayout() {
			Back.gameObject.SetActive(true);
			SelectedCard.gameObject.SetActive(true);
			this.CardIntensify.gameObject.SetActive(true);
			SetActiveBottom(true);
		}

		/// <summary>
		/// Toggles the card list, sort control, list arrow and base, and shop button as one unit.
		/// </summary>
		public void SetActiveBottom(bool isActive) {
			this.CardListPanel.gameObject.SetActive(isActive);
			this.Sort.gameObject.SetActive(isActive);
			this.CardListArrow.gameObject.SetActive(isActive);
			this.CardListBase.gameObject.SetActive(isActive);
			this.BtnShop.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// Turns off the group list area and every card info panel but leaves Back and the bottom
		/// bar as they are, so those are set through a Show…Layout or SetActiveBottom.
		/// </summary>
		public void HideInfo() {
			this.GroupListPanel.gameObject.SetActive(false);
			this.GroupPageArrow.gameObject.SetActive(false);
			this.GroupPageBase.gameObject.SetActive(false);
			this.CardNone.gameObject.SetActive(false);
			this.SelectedCard.gameObject.SetActive(false);
			this.CardEquip.gameObject.SetActive(false);
			this.CardMain.gameObject.SetActive(false);
			this.CardIntensify.gameObject.SetActive(false);
		}
	}
}
