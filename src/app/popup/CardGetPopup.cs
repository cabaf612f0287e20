/*
 * Reveals the cards from an opened pack, one tap at a time. OnBuild shuffles the card list, hides
 * every layout and opens a front layout chosen from the item category and the pack sprite index.
 * Each tap or back press then goes through OnNext, which dispatches on State. After the front,
 * cards appear in pages of 10, 5 or 1 depending on how many remain, and CurrentCardIndex advances
 * through the shuffled list until the last page is acknowledged and Ok closes the popup. Two share
 * buttons send a label derived from the card count.
 */
using UnityEngine;
using System.Collections.Generic;

using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.popup {
	public class CardGetPopup : Popup {

		public enum TYPE {
			One,
			Normal,
			Premium,
		}

		/// <summary>
		/// Back means a front layout (a single card or a pack) is showing. The other values name
		/// which page of new cards is open.
		/// </summary>
		public enum STATE {
			Back,
			Card1X,
			Card5X,
			Card10X,
		}

		public class Params : Popup.Params {
			public CardObject.Params[] cardParams;
			public client.model.type.ItemCategory itemType;
			public int packSpriteIndex;
			public bool isHideAutoEquipButton;
		}

		public class Result : Popup.Result {
			public bool isEquip;
		}

		public CardGetObject CardGet;
		public CardPackOpenObject CardPackOpenNormal;
		public CardPackOpenObject CardPackOpenPremium;
		public CardNewPageObject CardNew1X;
		public CardNewPageObject CardNew5X;
		public CardNewPageObject CardNew10X;

		public UIButtonMessage wechat;
		public UIButtonMessage friends;

		public STATE State { get; protected set; }
		public TYPE Type { get; protected set; }
		/// <summary>
		/// Index of the next card not yet revealed in Params.cardParams. It is reset to 0 in
		/// OnBuild and advances by one for each card shown.
		/// </summary>
		public int CurrentCardIndex { get; protected set; }
		/// <summary>
		/// True while cards remain after the page currently shown. It decides whether the next tap
		/// opens another page or ends the popup.
		/// </summary>
		public bool IsNext { get; private set; }

		protected override void OnBuild() {
			// 活動カード獲得画面の分岐用変数を設定
			Params p = ParamBuffer as Params;
			CurrentCardIndex = 0;
			IsNext = false;

			// 強制的にAwakeを呼ばせる
			this.CardGet.gameObject.ForceAwake();
			this.CardPackOpenNormal.gameObject.ForceAwake();
			this.CardPackOpenPremium.gameObject.ForceAwake();
			this.CardNew1X.gameObject.ForceAwake();
			this.CardNew5X.gameObject.ForceAwake();
			this.CardNew10X.gameObject.ForceAwake();

			// The share buttons are shown only when PluginBridge.isOpe() returns false.
			if (!sdkplugin.PluginBridge.isOpe()) {
				this.friends.gameObject.SetActive(true);
				this.wechat.gameObject.SetActive(true); 
			} else {
				this.friends.gameObject.SetActive(false);
				this.wechat.gameObject.SetActive(false); 
			}

			HideAll();

			// 新カード表示レイアウトをラッピング回数分ランダムソート
			FastArray<CardObject.Params> cardParams = new FastArray<CardObject.Params>(p.cardParams.Length, p.cardParams);
			// Each pass sorts with a comparison that randomly returns -1, 0 or 1, so the reveal
			// order is shuffled. The result replaces p.cardParams, which every later step reads.
			for (int i = 0; i < 3; i++) {
				cardParams.Sort(
					(CardObject.Params l, CardObject.Params r) => Random.Range(-1, 2)
				);
			}
			p.cardParams = cardParams.Trim(0, p.cardParams.Length);

			// 開封前の型別レイアウト開閉
			switch(p.itemType) {
				case client.model.type.ItemCategory.CARD_PACK_NORMAL: {
					// A packSpriteIndex of -1 falls back to the single-card front instead of the
					// pack-opening layout.
					if (p.packSpriteIndex != -1) {
						Type = CardGetPopup.TYPE.Normal;
						OpenNormalLayout();
					} else {
						Type = CardGetPopup.TYPE.One;
						OpenOneLayout();
					}
					break;
				}
				case client.model.type.ItemCategory.CARD_PACK_PREMIUM: {
					if (p.packSpriteIndex != -1) {
						Type = CardGetPopup.TYPE.Premium;
						OpenPremiumLayout();
					} else {
						Type = CardGetPopup.TYPE.One;
						OpenOneLayout();
					}
					break;
				}
				case client.model.type.ItemCategory.CARD_PACK_BEGINNER: {
					Type = CardGetPopup.TYPE.Premium;
					OpenPremiumLayout();
					break;
				}
				case client.model.type.ItemCategory.CARD_PACK_SUPER:
				case client.model.type.ItemCategory.CARD_PACK_SPECIAL: {
					Type = CardGetPopup.TYPE.One;
					OpenOneLayout();
					break;
				}
				default: {
					Type = CardGetPopup.TYPE.One;
					OpenOneLayout();
					break;
				}
			}
		}

		protected void HideAll() {
			// 様々なレイアウトを閉じる
			this.CardGet.Close();
			this.CardPackOpenNormal.Close();
			this.CardPackOpenPremium.Close();
			this.CardNew1X.Close();
			this.CardNew5X.Close();
			this.CardNew10X.Close();
		}

		protected void OpenOneLayout() {
			// カードの１枚開け
			this.State = CardGetPopup.STATE.Back;
			this.CardGet.Open(OnNext);
		}

		protected void OpenNormalLayout() {

			// 通常カードパック開封レイアウトを表示
			this.State = CardGetPopup.STATE.Back;
			Params p = ParamBuffer as Params;
			string str = LocaleControl.GetString(LocaleCodes.OPEN_CARD_POP_TEXT_TOUCHPACK);
			this.CardPackOpenNormal.RefreshPackInfo(p.packSpriteIndex,str);
			this.CardPackOpenNormal.Open(OnNext);
		}

		protected void OpenPremiumLayout() {
			// プレミアムカードパック開封レイアウトを表示
			this.State = CardGetPopup.STATE.Back;
			Params p = ParamBuffer as Params;
			string str = LocaleControl.GetString(LocaleCodes.OPEN_CARD_POP_TEXT_TOUCHPACK);
			this.CardPackOpenPremium.RefreshPackInfo(p.packSpriteIndex,str);
			this.CardPackOpenPremium.Open(OnNext);
		}

		protected void OpenNewCard1XLayout() {
			// 新カード獲得レイアウトを1枚表示
			Params p = ParamBuffer as Params;
			// Reads the card at CurrentCardIndex and then advances the index. cardParams must
			// still hold at least one card that has not been shown.
			CardObject.Params param = p.cardParams[CurrentCardIndex++];
			this.CardNew1X.NewCards[0].Refresh(param);
			this.State = CardGetPopup.STATE.Card1X;
			this.IsNext = CurrentCardIndex < p.cardParams.Length ? true : false;
			this.CardNew1X.Open(OnNext, OnEquip, this.IsNext, p.isHideAutoEquipButton);
		}

		protected void OpenNewCard5XLayout() {
			// 新カード獲得レイアウトを5枚表示
			Params p = ParamBuffer as Params;
			// Consumes five cards in one call. Callers open this layout only when at least five
			// cards remain.
			for (int i = 0; i < 5; i++) {
				CardObject.Params param = p.cardParams[CurrentCardIndex++];
				this.CardNew5X.NewCards[i].Refresh(param);
			}
			this.State = CardGetPopup.STATE.Card5X;
			this.IsNext = CurrentCardIndex < p.cardParams.Length ? true : false;
			this.CardNew5X.Open(OnNext, OnEquip, this.IsNext, p.isHideAutoEquipButton);
		}

		protected void OpenNewCard10XLayout() {
			// 新カード獲得レイアウトを10枚表示
			Params p = ParamBuffer as Params;
			// Consumes ten cards in one call. Callers open this layout only when at least ten
			// cards remain.
			for (int i = 0; i < 10; i++) {
				CardObject.Params param = p.cardParams[CurrentCardIndex++];
				this.CardNew10X.NewCards[i].Refresh(param);
			}
			this.State = CardGetPopup.STATE.Card10X;
			this.IsNext = CurrentCardIndex < p.cardParams.Length ? true : false;
			this.CardNew10X.Open(OnNext, OnEquip, this.IsNext, p.isHideAutoEquipButton);
		}

		/// <summary>
		/// Only records the equip choice. RetBuffer must be the Result type that AllocResultType
		/// returns.
		/// </summary>
		void OnEquip() {
			Result ret = RetBuffer as Result;
			ret.isEquip = true;
		}

		void OnNext() {
			Params p = ParamBuffer as Params;
			switch (this.State) {
				case STATE.Back: {
					this.NextBack(p.cardParams.Length);
					break;
				}
				case STATE.Card1X: {
					this.NextCard1X();
					break;
				}
				case STATE.Card5X: {
					this.NextCard5X(p.cardParams.Length);
					break;
				}
				case STATE.Card10X: {
					this.NextCard10X(p.cardParams.Length);
					break;
				}
			}
		}

		/// <summary>
		/// maxCount is the total card count. The first tap after the front layout leaves its Loop
		/// state closes that layout and opens the first page. For example, 12 cards give remaining
		/// 12, so the 10-card page shows cards 0 to 9. After that, remaining is 2 and two
		/// single-card pages follow.
		/// </summary>
		private void NextBack(int maxCount) {
			switch (this.Type) {
				case TYPE.One: {
					// While the front layout is still in its Loop state, the tap is forwarded to it so it can
					// play its opening step, and no card is revealed yet.
					if (this.CardGet.State == CardGetObject.STATE.Loop) {
						this.CardGet.OnNext();
						return;
					} else {
						this.CardGet.Close();
					}
					break;
				}
				case TYPE.Normal: {
					if (this.CardPackOpenNormal.State == CardPackOpenObject.STATE.Loop) {
						this.CardPackOpenNormal.OnNext();
						return;
					} else {
						this.CardPackOpenNormal.Close();
					}
					break;
				}
				case TYPE.Premium: {
					if (this.CardPackOpenPremium.State == CardPackOpenObject.STATE.Loop) {
						this.CardPackOpenPremium.OnNext();
						return;
					} else {
						this.CardPackOpenPremium.Close();
					}
					break;
				}
			}

			this.HideAll();

			// 残りの新カード枚数から新カードレイアウト表示
			int remaining = maxCount - CurrentCardIndex;
			if (10 <= remaining) {
				this.OpenNewCard10XLayout();
			} else if (5 <= remaining) {
				this.OpenNewCard5XLayout();
			} else {
				this.OpenNewCard1XLayout();
			}
		}

		private void NextCard1X() {
			// Taps are ignored until the page reports IsDone, so a reveal still in progress is not
			// skipped.
			if (this.CardNew1X.IsDone) {
				if (this.IsNext) {
					SoundFx.Play(AssetControl.SOUND_SELECT);
					this.HideAll();
					this.OpenNewCard1XLayout();
				} else {
					this.NextEnd();
				}
			}
		}

		private void NextCard5X(int maxCount) {
			if (this.CardNew5X.IsDone) {
				if (this.IsNext) {
					SoundFx.Play(AssetControl.SOUND_SELECT);
					this.HideAll();

					// 残りの新カード枚数から新カードレイアウト表示
					int remaining = maxCount - CurrentCardIndex;
					if (5 <= remaining) {
						this.OpenNewCard5XLayout();
					} else {
						this.OpenNewCard1XLayout();
					}
				} else {
					this.NextEnd();
				}
			}
		}

		private void NextCard10X(int maxCount) {
			if (this.CardNew10X.IsDone) {
				if (this.IsNext) {
					SoundFx.Play(AssetControl.SOUND_SELECT);
					this.HideAll();

					// 残りの新カード枚数から新カードレイアウト表示
					int remaining = maxCount - CurrentCardIndex;
					// Uses the same thresholds as NextBack. With 23 cards the pages run 10, then
					// 10, then three single cards.
					if (10 <= remaining) {
						this.OpenNewCard10XLayout();
					} else if (5 <= remaining) {
						this.OpenNewCard5XLayout();
					} else {
						this.OpenNewCard1XLayout();
					}
				} else {
					this.NextEnd();
				}
			}
		}

		void NextEnd() {
			Ok();
		}


		/// <summary>
		/// The back key counts as a tap. It advances the reveal, and on the last page it ends the
		/// popup through the same path.
		/// </summary>
		public override void OnBack() {
			OnNext();
		}

		public void OnWeChat() {

			ToShare(sdkplugin.PluginBridge.SHARE_TYPE.我的动态);
		}

		public void OnFriends() {

			ToShare(sdkplugin.PluginBridge.SHARE_TYPE.好友消息);

		}

		/// <summary>
		/// The label depends only on the total card count, using the same 10 and 5 thresholds as
		/// the pages. It does not depend on which page is showing.
		/// </summary>
		private void ToShare(sdkplugin.PluginBridge.SHARE_TYPE type) {

			List<string> strlist = new List<string>();

			Params p = ParamBuffer as Params;
			if(p.cardParams.Length >= (10))
			{
				strlist.Add("1/10");
			}
			else if(p.cardParams.Length >= (5))
			{
				strlist.Add("1/5");
			}
			else
			{
				strlist.Add("1");
			}

			sdkplugin.PluginBridge.ToShare(type,sdkplugin.PluginBridge.SHARE_PAGE.stack_end, strlist);
		}

		/// <summary>
		/// Supplies the Result subclass so that the popup result can carry isEquip.
		/// </summary>
		protected override Popup.Result AllocResultType() {
			return new Result();
		}

	}
}
