/*
 * Lobby screen view whose click handlers each clear the shared static
 * GroupPanelView.AutoScrollPage flag before forwarding a lobby event through DoEvent, so pressing
 * any lobby button turns that flag off. IsReady starts false in Awake and becomes true only after
 * Initialise has set up groupView with this view's transform.
 */
using com.quaretra.superstar.app.util;
using UnityEngine;

namespace com.quaretra.superstar.app.view.main {
	public class LobbyView : MainView {
		public enum EVENT : int {
			Inventory = 0,
			Shop,
			Message,
			Fandom,
			Mission,
			Next,
			GameNews,
			RankItem,
			PostLogin,          // 모바일 로그인
			About,
			MoreGame,
			GameExit,
			opeHelp,			// OPe 전용
			Service,            // 고객센터
			EventGate,          // 이벤트창
		}

		public UIPanel MainPanel;
		public GroupPanelView groupView;
		public UITexture MessageNewMark;
		public CommonButton BtnNext;
		public GameObject OpMenu;
		public UICache PostLoginButtonBase;             // 포스트로그인 모바일 로그인, 로그아웃 버튼용 Cache
        public GameObject EventBtn;         // 이벤트 페이지 버튼

		/// <summary>
		/// Back sends the shared Define.EVENT.Back ID rather than a lobby EVENT value.
		/// </summary>
		void OnBack(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)Define.EVENT.Back, go);
		}
		void OnInventory(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)EVENT.Inventory, go);
		} 
		void OnShop(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)EVENT.Shop, go);
		}
		void OnMessage(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)EVENT.Message, go);
		}
		void OnFandom(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)EVENT.Fandom, go);
		}
		void OnMission(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)EVENT.Mission, go);
		}
		void OnNext(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)EVENT.Next, go);
		}
		void OnPostLogin(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)EVENT.PostLogin, go);
		}
		void OnAbout(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)EVENT.About, go);
		}
		void OnMoreGame(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)EVENT.MoreGame, go);
		}
		void OnExit(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)EVENT.GameExit, go);
		}
		void OnHelp(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)EVENT.opeHelp, go);
		}
		void OnGameNews(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)EVENT.GameNews, go);
		}
		/// <summary>
		/// Only clears the auto scroll flag; a press on the news area sends no event.
		/// </summary>
		void OnNewsPress(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
		}
		void OnRankItem(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
			DoEvent((int)EVENT.RankItem, go);
		}
		void OnEvent(GameObject go) {
			GroupPanelView.AutoScrollPage = false;
            DoEvent((int)EVENT.EventGate, go);
		}

		public bool IsReady { get; set; }

		void Awake() {
			IsReady = false;
		}

		/// <summary>
		/// IsReady is set only after groupView.Initialise returns, so an exception there leaves
		/// IsReady false.
		/// </summary>
		public void Initialise() {
            this.groupView.Initialise(base.transform);
			IsReady = true;
		}
	}
}
