/*
 * Shows the player's ranking beside a higher ranking, both filled from Params in OnBuild, and
 * offers two share buttons whose visibility depends on PluginBridge.isOpe(). A queued coroutine
 * keeps the OK and back buttons locked until the Body animation stops, and either share handler
 * sends the selected music and the higher ranker's nickname.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.popup {
	public class RankingReversalPopup : Popup {
		public class Params : Popup.Params {
			public RankingObject.Params myRankingParams;
			public RankingObject.Params highRankingParams;
		}

		public UICache Body;
		public RankingObject MyRanking;
		public RankingObject HighRanking;
		public UIButtonMessage wechat;
		public UIButtonMessage friends;

		protected override void OnBuild() {
			Params p = ParamBuffer as Params;
			MyRanking.Refresh(p.myRankingParams, RankingObject.BOX_TYPE.None);
			HighRanking.Refresh(p.highRankingParams, RankingObject.BOX_TYPE.None);

			// The share buttons are shown only when isOpe() returns false.
			if (!sdkplugin.PluginBridge.isOpe()) {
				friends.gameObject.SetActive(true);
				wechat.gameObject.SetActive(true);
			} else {
				friends.gameObject.SetActive(false);
				wechat.gameObject.SetActive(false);
			}

			CoroutineTaskManager.AddTask(AnimTask());
		}

		IEnumerator AnimTask() {
			var wfef = new WaitForEndOfFrame();
			BtnOkAsCommon.IsEnable = false;
			ParamBuffer.backBtnLock = true;
			// The animation is checked only after a frame ends, so the buttons stay locked for at
			// least one frame even if it has already stopped.
			while (true) {
				yield return wfef;
				if (!Body.animation.isPlaying) break;
			}
			BtnOkAsCommon.IsEnable = true;
			ParamBuffer.backBtnLock = false;
		}

		public void OnWeChat() {                      // 微信分享
			ToShare(sdkplugin.PluginBridge.SHARE_TYPE.WECHAT);
		}

		public void OnFriends() {                     // 朋友圈分享
			ToShare(sdkplugin.PluginBridge.SHARE_TYPE.FRIENDS);
		}

		private void ToShare(sdkplugin.PluginBridge.SHARE_TYPE type) {
			List<string> list = new List<string>();
			Params p = ParamBuffer as Params;

			// The share payload holds three strings in this order: group name, music name, then
			// the higher ranker's nickname.
			list.Add(GameControl.SelectedMusic.DisplayGroupName);
			list.Add(GameControl.SelectedMusic.MusicName);
			list.Add(p.highRankingParams.nickname);

			sdkplugin.PluginBridge.ToShare(type, 
				sdkplugin.PluginBridge.SHARE_PAGE.REVERSAL,
				list);
		}
	}
}
