/*
 * Result screen view that switches between a card list and a note count panel, forwards button
 * clicks as result events, and implements IWaitable so a caller can wait on IsDone. Awake
 * registers the music, score and note count sub views, and it shows the WeChat and friends buttons
 * only when PluginBridge.isOpe() is false. EnableButton lifts the touch Block overlay and enables
 * the Next button.
 */
using com.quaretra.superstar.app.util;
using UnityEngine;

namespace com.quaretra.superstar.app.view.main {
	public class ResultView : MainView, IWaitable {
		public enum EVENT : int {
			Card = 0,
			Note,
			Menu,
			Next,
			Wechat,
			Friends,
		}

		public UIPanel MainPanel;
		public UIDraggableCircularPanel ResultListPanel;
		public ResultObject[] ResultObjectList;
		public UICache BtnCard;
		public UICache BtnNote;
		public CommonButton BtnMenu;
		public CommonButton BtnNext;
		public CommonButton BtnWechat;
		public CommonButton BtnFriends;
		public ResultMusicObject MusicObject;
		public ResultScore ResultScore;
		public UICache Note;
		public UITexture NoteTitle;
		public NoteCount[] NoteCounts;
		public UICache Block;

		/// <summary>
		/// MusicObject and NoteCounts are both registered under the key "note", and ResultScore
		/// under "score".
		/// </summary>
		void Awake() {
			AddView("note", this.MusicObject);
            AddView("score", this.ResultScore);
			AddViews("note", this.NoteCounts);
			
			if(sdkplugin.PluginBridge.isOpe())
			{
				BtnWechat.gameObject.SetActive(false);
				BtnFriends.gameObject.SetActive(false);
				
			}
			else
			{
				BtnWechat.gameObject.SetActive(true);
				BtnFriends.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Calls SleepTimeoutWrapper.SetSystemSetting first, then removes the Block overlay and
		/// enables Next.
		/// </summary>
		public void EnableButton() {
			SleepTimeoutWrapper.SetSystemSetting();
            this.Block.gameObject.SetActive(false);
            this.BtnNext.IsEnable = true;
        }

		public float ScoreAnimTime = 2f;
		public float TotalAnimTime = 3f;

		/// <summary>
		/// Reports not done only while this view exists, is active itself and its NoteTitle exists
		/// but is disabled; a destroyed or inactive view counts as done, so a waiter does not stall
		/// on it.
		/// </summary>
		public bool IsDone {
			get {
				if(this && this.gameObject && this.gameObject.activeSelf && this.NoteTitle && !this.NoteTitle.enabled) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// ShowCardList and ShowNoteCount mirror each other: each shows one of the list and the
		/// note panel, along with the button that switches to the other.
		/// </summary>
		public void ShowCardList() {
			ResultListPanel.gameObject.SetActive(true);
			BtnCard.gameObject.SetActive(false);
			Note.gameObject.SetActive(false);
			BtnNote.gameObject.SetActive(true);
		}
		public void ShowNoteCount() {
			ResultListPanel.gameObject.SetActive(false);
			BtnCard.gameObject.SetActive(true);
			Note.gameObject.SetActive(true);
			BtnNote.gameObject.SetActive(false);
		}

		private void OnBack(GameObject go) {
			DoEvent((int)Define.EVENT.Back, go);
		} private void OnCard(GameObject go) {
			DoEvent((int)EVENT.Card, go);
		} private void OnNote(GameObject go) {
			DoEvent((int)EVENT.Note, go);
		} private void OnMenu(GameObject go) {
			DoEvent((int)EVENT.Menu, go);
		} private void OnNext(GameObject go) {
			DoEvent((int)EVENT.Next, go);
		} private void OnFriends(GameObject go) {
			DoEvent((int)EVENT.Friends, go);
		} private void OnWechat(GameObject go) {
			DoEvent((int)EVENT.Wechat, go);
		}
	}
}
