/*
 * Music selection view that forwards clicks as select events and drives a circular draggable music
 * list. It scrolls the list to a slot index and maps a slot index back to the SelectMusicSlot
 * control that currently draws it. ShowOpen and HideAll switch the panels on and off, and ShowOpen
 * also replays the intro clip on Base. IsTouchBlocking reads and sets the Block overlay's active
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using com.quaretra.superstar.app.view.selectmusic;
using UnityEngine;

namespace com.quaretra.superstar.app.view.main {
	public class SelectMusicView : MainView {
		public enum EVENT : int {
			Difficult = 0,
			Select,
			MusicRecord,
			Info,
			Next,
			Shop,
			Unlock,
			Reward,
		}

		public UICache Base;
		public UIPanel RearPanel;
		public UIPanel FrontPanel;
		public UIDraggableCircularPanel MusicListPanel;
		public SelectMusicSlot[] Slots;
		public SelectMusicRecord MusicRecord;
		public SelectMusicInfo MusicInfo;
		public PriceButton BtnUnlock;
		public CommonButton BtnShop;
		public CommonButton BtnNext;
		public SelectMusicStarTotal StarTotal;
		public SelectMusicDifficult[] Difficult;
		public UICache Block;
		public UnityEngine.AnimationClip IntroAnimClip;

		private SelectMusicSlot AnimSelectMusicObject;
		/// <summary>
		/// Offset used by ScrollTo: the full value is subtracted before the bounds calculation, and
		/// half of it (31, by integer division) is added back.
		/// </summary>
		private int MusicListCenterScrollMagicValue = 63;

		void Awake() {
		}

		void OnBack(UnityEngine.GameObject go) {
			DoEvent((int)Define.EVENT.Back, go);
		}
		void OnRefreshGem(UnityEngine.GameObject go) {
		}

		private void OnDifficult(UnityEngine.GameObject go) {
			DoEvent((int)EVENT.Difficult, go);
		} private void OnSelect(UnityEngine.GameObject go) {
			DoEvent((int)EVENT.Select, go);
		} private void OnMusicRecord(UnityEngine.GameObject go) {
			DoEvent((int)EVENT.MusicRecord, go);
		} private void OnInfo(UnityEngine.GameObject go) {
			DoEvent((int)EVENT.Info, go);
		} private void OnNext(UnityEngine.GameObject go) {
			DoEvent((int)EVENT.Next, go);
		} private void OnShop(UnityEngine.GameObject go) {
			DoEvent((int)EVENT.Shop, go);
		} private void OnUnlock(UnityEngine.GameObject go) {
			DoEvent((int)EVENT.Unlock, go);
		}

		/// <summary>
		/// Enables the panels, swaps in IntroAnimClip and plays it, then Sample applies the
		/// animation state at once so the first frame shows before the next update.
		/// </summary>
		public void ShowOpen() {
			this.FrontPanel.enabled = true;
			this.RearPanel.enabled = true;
			this.MusicListPanel.Panel.enabled = true;
			this.Base.ChangeAnimByClip(this.IntroAnimClip);
			 this.Base.animation.ForcePlay(true);
			this.Base.animation.Sample();
		}

		/// <summary>
		/// Disables the panels and hides the three buttons but does not stop the Base animation.
		/// </summary>
		public void HideAll() {
			this.FrontPanel.enabled = false;
			this.RearPanel.enabled = false;
			MusicListPanel.Panel.enabled = false;
			BtnUnlock.gameObject.SetActive(false);
			BtnShop.gameObject.SetActive(false);
			BtnNext.gameObject.SetActive(false);
		}
		public void SetGemBtnText(string use, string cancel) {
		}

		public void Refresh() {
			MusicListPanel.Refresh();
		}

		/// <summary>
		/// texts needs at least Difficult.Length entries, or the loop throws
		/// IndexOutOfRangeException; extra entries are ignored.
		/// </summary>
		public void SetDifficultTexts(string[] texts) {
			for (int i = 0; i < Difficult.Length; i++) {
				Difficult[i].SetText(texts[i]);
			}
		}

		public void EnableStartButton(bool enabled) {
			BtnNext.IsEnable = enabled;
		}

		/// <summary>
		/// Negative indices are ignored and leave the scroll position unchanged.
		/// </summary>
		public void ScrollTo(int slotIndex, bool isAnimate) {
			if (0 > slotIndex) {
				return;
			}
			// finalPos 는 슬롯의 왼쪽 끝 포지션이다.
			float finalPos = this.MusicListPanel.CalcScrollBoundsDefault(this.MusicListPanel.CalcCenterScrollPos(slotIndex) - MusicListCenterScrollMagicValue) + (MusicListCenterScrollMagicValue / 2);
			float maximumScrollBounds = this.MusicListPanel.MaximumScrollBounds;
			// The result is clamped to 0..MaximumScrollBounds; the upper clamp runs first, so a
			// negative maximum still ends at 0.
			if (finalPos > maximumScrollBounds) {
				finalPos = maximumScrollBounds;
			}
			if (0f > finalPos) {
				finalPos = 0f;
			}
			if (isAnimate) {
				MusicListPanel.SetAnimateScroll(finalPos);
			} else {
				MusicListPanel.SetScroll(finalPos, true);
			}
		}

		/// <summary>
		/// Returns null for a negative index, an index outside the list's current window, or an
		/// item whose control index falls outside Slots.
		/// </summary>
		public SelectMusicSlot GetSlot(int slotIndex) {
			if (0 > slotIndex) {
				return null;
			}

			int currentFirstIndexValue = this.MusicListPanel.CurrentFirstIndex;
			int value2Offset_o = this.MusicListPanel.Value2Offset(currentFirstIndexValue);
			// The window end is the first offset plus Items.Count and is inclusive, so with offset
			// 10 and 8 items, indices 10 through 18 pass this check and the item search below
			// decides.
			int value2Offset_l = value2Offset_o + this.MusicListPanel.Items.Count;

			if (value2Offset_o > slotIndex || value2Offset_l < slotIndex) {
				return null;
			}
			
			FastArray<UIDraggableCircularPanel.Item> items = this.MusicListPanel.Items;
			for (int i = 0; i < items.Count; ++i) {
				UIDraggableCircularPanel.Item item = items[i];
				// Each list item records the data offset it now shows and which control in Slots
				// draws it, so a match maps a data index to its reused control.
				if (item.offsetIndex == slotIndex) {
					if (this.Slots != null && item.originalControlArrayIndex < this.Slots.Length) {
						return this.Slots[item.originalControlArrayIndex];
					} else {
						return null;
					}
				}
			}
			return null;
		}

		public void RefreshGemButton(bool enable) {

		}
		/// <summary>
		/// True while Base's animation, such as the intro started by ShowOpen, is playing.
		/// </summary>
		public bool IsAnimationPlaying {
			get {
				return this.Base.animation.isPlaying;
			}
		}
		public bool IsTouchBlocking {
			get {
				return this.Block.gameObject.activeSelf;
			}
			set {
				this.Block.gameObject.SetActive(value);
			}
		}
		public void OpenGemLayout(bool play, int gemCount, bool enableUseGemButton, bool showRainbow) {
		}

        public void ConsumeGemLayout(bool play, int gemCount, bool enableUseGemButton, bool showRainbow)
        {
        }

		public void CloseGemLayout(bool play) {
		}

	}
}
