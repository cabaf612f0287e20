/*
 * Manages modal dialog popups. Each popup is created either from a prefab under Resources or from
 * a scene loaded additively, and a static map caches the instance by name so later requests reuse
 * it. All popups share static state: an open count, a show flag that broadcasts a screen lock when
 * it changes, the focused popup, the list of opened popups and a global Active switch. An
 * instance's life runs like this: Get or loadScene places it and hides it, Open stores the Params
 * and builds now or after Start, and Build fills labels, buttons and image, registers the popup
 * and shows it. Close swaps the result buffers, runs the callback and lowers the counts, then a
 * deferred step destroys the object once its own count is zero. Subclasses hook in through
 * OnAwake, OnStart, OnBuild, OnClose, OnClickOverride and AllocResultType.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.popup {
	/// <summary>
	/// ポップアップ基底クラス
	/// </summary>
	public class Popup : MonoBehaviour
	{
		/// <summary>
		/// スクリーンタッチロックタグ
		/// </summary>
		public const int SCREEN_LOCK = 7771;

		/// <summary>
		/// リソースパス
		/// </summary>
		public const string STR_BASE = "Prefabs/Popup/";

		//External
		public UICache Bg;

		//Bg
		public float BgDefaultHeight; 	//ダイアログの背景高さ

		//IconBase
		public UICache IconBase;
		/// <summary>
		/// Build sets this either from Params.iconSprite or by name from Params.icon; every icon
		/// accessor does nothing, or returns a default, while it is unassigned.
		/// </summary>
		public UISprite Icon;

		//TitleBase
		public UICache TitleBase;

		/// <summary>
		/// TitleText returns an empty string while this is unassigned, and ResetIconTitlePosition
		/// only moves anything when this and Icon are both assigned and visible.
		/// </summary>
		public UILabel TitleLabel;

		//MessageBase
		public UICache MessageBase;

		/// <summary>
		/// Slot i shows entry i of Params.messageList; entries past the array length are skipped by
		/// MessageTextSet.
		/// </summary>
		[HideInInspector]
		public UILabel[] MessageLabel;

		//ImageBase
		public UICache ImageBase;
		/// <summary>
		/// Filled through SetTextureWithQuery when Params.textureUriQuery is non-empty, otherwise
		/// straight from Params.texture.
		/// </summary>
		public UITexture Image;

		//BtnOkBase
		public UICache BtnOkBase;
		/// <summary>
		/// Receives Params.btnOkText only when btnOkIsImage is false, and then a null or empty text
		/// hides the whole OK base.
		/// </summary>
		public UILabel BtnOkLabel;

		//BtnCancelBase
		public UICache BtnCancelBase;
		/// <summary>
		/// Whether the cancel base is visible also picks the OK click sound in OnClick: the decide
		/// sound while it is shown, the select sound while it is hidden.
		/// </summary>
		public UILabel BtnCancelLabel;

		//BtnXBase
		public UICache BtnXBase;

		//BlindWidget
		public UIWidget BlindWidget;
		
		//DraggableArea
		public UIDraggablePanel DraggablePanel;
		/// <summary>
		/// UpdateDragArea first collapses its y scale, then sets it from the draggable panel's
		/// bounds.
		/// </summary>
		public UICache DraggableArea;
		/// <summary>
		/// Added to the bounds height, e.g. bounds 400 tall with padding 20 give a y scale of 420.
		/// </summary>
		public float DraggableAreaBottomPadding;
	
		/// <summary>
		/// Params of the current open, read by Build, OnRefresh, OnClick, OnBack, BackTouch and
		/// Close; only the deferred cleanup in Close sets it to null.
		/// </summary>
		protected Params ParamBuffer;
		/// <summary>
		/// Result being filled by Ok or OnClick for the current open.
		/// </summary>
		protected Result RetBuffer;
		/// <summary>
		/// Spare result buffer; Awake allocates both buffers through AllocResultType, so a
		/// subclass's Result type is used for both.
		/// </summary>
		Result RetBufferTemp;

		/// <summary>
		/// Per-open settings, kept by reference in ParamBuffer; Build and OnRefresh hide any part
		/// whose string is null or empty.
		/// </summary>
		public class Params {
			public string btnOkText;
			public string btnCancelText;
			public bool btnOkIsImage;
			public bool btnCancelIsImage;
			/// <summary>
			/// Unlike the other flags this defaults to true, so the X button is shown unless it is
			/// turned off.
			/// </summary>
			public bool useBtnX = true;
			public string icon;
			/// <summary>
			/// Takes precedence over icon: when non-null, the icon is shown whatever icon holds.
			/// </summary>
			public UIAtlas.Sprite iconSprite;
			public string title;
			public string message;
			/// <summary>
			/// A non-empty list takes precedence over message and sets MessageVisible true even if
			/// every entry is empty.
			/// </summary>
			public string[] messageList;
			public Texture texture;
			/// <summary>
			/// A non-empty query takes precedence over texture, and ImageVisible is then left as it
			/// was.
			/// </summary>
			public string textureUriQuery;
			public bool textureMakePixelPerfect;
			public bool useBlind;
			public bool useBackTouchClose;
			/// <summary>
			/// When true, OnClick plays no button sound at all.
			/// </summary>
			public bool overrideButtonSound;
			/// <summary>
			/// Makes OnBack call Ok instead of Close, so the callback sees isOk true.
			/// </summary>
			public bool backBtnIsOk;
			/// <summary>
			/// Makes OnBack do nothing; it is checked before backBtnIsOk.
			/// </summary>
			public bool backBtnLock;
			/// <summary>
			/// Shows the root at the end of Build at once instead of through the delayed Wait call.
			/// </summary>
			public bool isFastRepaint;

			/// <summary>
			/// Copied from the static default when each Params is constructed, so a later change of
			/// DefaultInsivibleScene does not reach existing Params. When true, the scene is hidden
			/// while this popup is open and Active is true.
			/// </summary>
			public bool isInvisibleScene = DefaultInsivibleScene;
		};

		/// <summary>
		/// Outcome handed to the callback; a subclass can derive from it and return the subtype
		/// from AllocResultType.
		/// </summary>
		public class Result {
			/// <summary>
			///OKボタンが押されたら、真を返す。
			/// </summary>
			public bool isOk;
			/// <summary>
			///プレイヤーの意思でボタンが押されたら、真を返す。
			/// </summary>
			public bool isUserAction;
			/// <summary>
			/// Virtual so a derived result can reset its own fields; Awake calls it on both buffers
			/// and Close calls it after the callback.
			/// </summary>
			public virtual void Clear() {
				isOk = false;
				isUserAction = false;
			}
		}

		/// <summary>
		/// Called from Close with the popup and its result, before OnClose; the result's fields are
		/// reset right after the call, so copy any value needed later.
		/// </summary>
		public delegate void OnResultCallback(Popup thiz, Result btn);
		
		/// <summary>
		/// ポップアップが開いている総数
		/// </summary>
		static int OpenCount_ = 0;

		/// <summary>
		/// 表示フラグ（※操作可能フラグ）
		/// </summary>
		private static bool IsShow_ = false;
		/// <summary>
		/// Set true whenever Get or loadScene creates a popup instance, and reset to false by
		/// Purge.
		/// </summary>
		public static bool IsGarbagePopupResources = false;
		/// <summary>
		/// Initial value of isInvisibleScene for each new Params.
		/// </summary>
		public static bool DefaultInsivibleScene = true;
		/// <summary>
		/// Global display switch. Turning it off hides the popups root and clears IsShow; turning
		/// it on shows the root and sets IsShow only while some popup is open. It then walks
		/// Opened, drops null entries, and for each popup with isInvisibleScene hides the scene
		/// when turned on or shows it when turned off. E.g. with two such popups open, setting
		/// false calls ShowScene twice.
		/// </summary>
		public static bool Active
		{
			get { return Active_; }
			set {
				// The early return keeps a repeated assignment from calling HideScene or ShowScene
				// again.
				if (Active_ == value) return;

				Active_ = value;

				if (value == true) {
					GamePanels.Instance.Popups.ShowTransform();	//ポップアップトランスフォームを表示
					if (0 < OpenCount)
						IsShow = true;
				} else {
					GamePanels.Instance.Popups.HideTransform();	//ポップアップトランスフォームを非表示
					IsShow = false;
				}
				// The next node is taken before a null entry is removed, so the walk continues
				// past it.
				if (null != Opened) {
					var node = Opened.First;
					while (null != node) {
						if (null == node.Value) {
							var temp = node;
							node = node.Next;
							Opened.Remove(temp);
						} else {
							if (node.Value.ParamBuffer.isInvisibleScene)
							{
								if (value == true)
									SceneControl.HideScene();
								else
									SceneControl.ShowScene();
							}
							node = node.Next;
						}
					}
				}
			}
		}

		/// <summary>
		/// Backing field; Purge writes it directly, so none of the setter's scene handling runs
		/// there.
		/// </summary>
		private static bool Active_ = true;

		/// <summary>
		/// ポップアップ（全て）を閉じる
		/// </summary>
		/// <param name="isAbort"></param>
		public static void CloseAll(bool isAbort)
		{
			// Each node's successor is read before its popup is closed, because Close runs
			// callbacks that may change the list.
			if (null != Opened) {
				var node = Opened.First;
				while (null != node) {
					var value = node.Value;
					node = node.Next;
					if (null == value) continue;
					if (isAbort)
						value.Abort();
					else
						value.Close();
				}
				// The list is dropped; RegistOpened creates a new one at the next Build.
				Opened.Clear();
				Opened = null;
			}
			// Forced to 0 after the loop; through the setter this clears IsShow and broadcasts the
			// unlock if the flag changed.
			OpenCount = 0;	//開いているポップアップ総数0
			Focused = null;	//フォーカス無し
			// With the map cleared, the next Get for any name loads the prefab and creates a new
			// instance.
			Map.Clear();
		}
		
		/// <summary>
		/// ポップアップ総数を設定
		/// </summary>
		public static int OpenCount {
			get {
				return OpenCount_;
			}
			// Only Open, Close and CloseAll change it. Going from 0 to 1 sets IsShow from Active,
			// so with Active false the screen stays unlocked; reaching 0 clears IsShow. A negative
			// value throws, e.g. -1 from 0, with both numbers in the message.
			private set {
				if (value == OpenCount_) return;
				//負の値にしない。
				if (0 > value) {
					throw new System.Exception("LOGIC_ERROR:BAD_POPUP_COUNT:"+value+", CURRENT:"+OpenCount_);
				}
				OpenCount_ = value;
				//ポップアップが無い
				if (0 == value) {
					IsShow = false;
				}
				//ポップアップが存在する
				else {
					IsShow = Active;
				}
			}
		}
		
		/// <summary>
		/// 表示フラグ（※操作可能フラグ）での設定
		/// </summary>
		public static bool IsShow {
			get {
				return IsShow_;
			}
			// The broadcast happens only on a real change, so SCREEN_LOCK listeners get one notice
			// per transition.
			private set {
				if (value == IsShow_) return;
				IsShow_ = value;

				//ロックフラグを通知
				BroadcastTunnel<int, bool>.Notify(SCREEN_LOCK, value);
			}
		}
		
		/// <summary>
		/// このポップアップの総数
		/// </summary>
		public int ThisOpenCount { get; private set; }
		
		/// <summary>
		/// ポップアップのルートトランスフォーム
		/// </summary>
		public UICache Base { get; private set; }
	
		/// <summary>
		/// 結果のコールバック
		/// </summary>
		public OnResultCallback Callback { get; protected set; }
		
		/// <summary>
		/// 現在のフォーカス（ポップアップ）
		/// </summary>
		public static Popup Focused { get; protected set; }
		
		/// <summary>
		/// 開いているポップアップリスト
		/// </summary>
		public static LinkedList<Popup> Opened { get; protected set; }
		
		/// <summary>
		/// リソースの名称とポップアップのMap
		/// </summary>
		public static Dictionary<string, Popup> Map = new Dictionary<string, Popup>(16);

		/// <summary>
		/// ポップアップを開いているか
		/// </summary>
		public bool IsOpened { get; private set; }
		
		/// <summary>
		/// パス生成用バッファ
		/// </summary>
		public static System.Text.StringBuilder SBPathMaker = new System.Text.StringBuilder(STR_BASE, 1024);
		
		/// <summary>
		/// ポップアップを開くリストに登録
		/// </summary>
		/// <param name="pop"></param>
		static void RegistOpened(Popup pop)
		{
			// The list is created lazily because CloseAll and Purge set it to null; the Contains
			// check keeps a reopened popup from being listed twice.
			if (null == Opened)
				Opened = new LinkedList<Popup>();
			if (!Opened.Contains(pop))
				Opened.AddLast(pop);
		}
		
		/// <summary>
		/// ポップアップを開くリストを登録解除
		/// </summary>
		/// <param name="pop"></param>
		static void UnregistOpened(Popup pop)
		{
			// Does nothing while Opened is null, as it is after CloseAll or Purge.
			if (null != Opened)
				Opened.Remove(pop);
		}
		
		/// <summary>
		/// Purge also resets the lock and Active state, so together these reset every static field
		/// here except DefaultInsivibleScene and SBPathMaker.
		/// </summary>
		public static void ClearEnv()
		{
			Purge();
			Focused = null;
			Map.Clear();
		}

		#region InternalMessage(from Unity)

		/// <summary>
		/// ポップアップの拡張データをバッファリングする。
		/// </summary>
		void Awake()
		{
			// Base wraps this popup's own game object; Open, Build and Close show, hide and
			// activate through it.
			Base = new UICache(gameObject);

			// Both buffers are made here once and then only cleared and swapped, never allocated
			// again.
			RetBuffer = AllocResultType();
			RetBuffer.Clear();
			RetBufferTemp = AllocResultType();
			RetBufferTemp.Clear();

			//タッチロックを作る
			MakeTouchLock();

			//拡張イベントを送信する。
			OnAwake();
		}

		/// <summary>
		/// タッチロックを作る
		/// </summary>
		void MakeTouchLock()
		{
			// Adds a child at local z 100 whose box collider is scaled 999999 in x and y, so
			// touches across the plane land on a collider of this popup.
			GameObject go = new GameObject("touch_lock");
			go.transform.parent = transform;
			var pos = Vector3.zero;
			pos.z = 100;
			go.transform.localPosition = pos;
			var scale = Vector3.one;
			scale.x = 999999;
			scale.y = 999999;
			go.transform.localScale = scale;

			BoxCollider collider = go.AddComponent<BoxCollider>();
		}

		/// <summary>
		/// 見た目を作る
		/// </summary>
		void Start()
		{
			// IsStart lets a later Open build at once; if Open ran before Start, IsBuild is set
			// and the build happens here, but only if the popup was not closed in between.
			IsStart = true;

			//拡張イベントを送信する。
			OnStart();

			//Openの完了を待つ
			if (IsBuild) {
				IsBuild = false;
				if (IsOpened)
					Build();
			}
		}
		
		/// <summary>
		/// IsStart: Start has run. IsBuild: an Open came before Start and its build is pending.
		/// </summary>
		bool IsStart, IsBuild;
		/// <summary>
		/// 画面表示
		/// </summary>
		void Build()
		{
			// The root is hidden first so the dialog is not seen half filled; it is shown again at
			// the end.
			if (!Base.transform.IsHideTransform())
			Base.transform.HideTransform();	//一旦隠す

			//アイコン
			if (null != ParamBuffer.iconSprite) {
				// A sprite object wins over a name and always makes the icon visible.
				IconSprite = ParamBuffer.iconSprite;
				IconVisible = true;
			} else {
				IconName = ParamBuffer.icon;
				IconVisible = !string.IsNullOrEmpty(IconName);
			}

			//タイトル
			TitleText = ParamBuffer.title;
			TitleVisible = !string.IsNullOrEmpty(TitleText);

			//アイコンとタイトルの水平位置を再計算する
			ResetIconTitlePosition();

			//メッセージ
			MessageTextClear();
			// A non-empty messageList fills the labels by index; otherwise message goes to label
			// 0. The clear just above keeps lines from an earlier open from staying on screen.
			if (null != ParamBuffer.messageList && 0 < ParamBuffer.messageList.Length) {
				for (int i = 0; i < ParamBuffer.messageList.Length; ++i)
					MessageTextSet(i, ParamBuffer.messageList[i]);
				MessageVisible = true;
			} else {
				MessageText = ParamBuffer.message;
				MessageVisible = !string.IsNullOrEmpty(MessageText);
			}

			//ボタンOk
			if (ParamBuffer.btnOkIsImage) {
				// Image buttons have no text, so they are shown whatever btnOkText holds.
				BtnOkVisible = true;	//表示
			} else {
				BtnOkText = ParamBuffer.btnOkText;
				BtnOkVisible = !string.IsNullOrEmpty(BtnOkText);
			}
			//ボタンキャンセル
			if (ParamBuffer.btnCancelIsImage) {
				BtnCancelVisible = true;	//表示
			} else {
				BtnCancelText = ParamBuffer.btnCancelText;
				BtnCancelVisible = !string.IsNullOrEmpty(BtnCancelText);
			}
			//ボタンX
			BtnXVisible = ParamBuffer.useBtnX;
			//テクスチャ
			if(!string.IsNullOrEmpty(ParamBuffer.textureUriQuery)) {
				// Remote image: the current texture and ImageVisible are left as they are.
				SetImageUriQuery(ParamBuffer.textureUriQuery, ParamBuffer.textureMakePixelPerfect);
			}
			else {
				ImageTexture = ParamBuffer.texture;
				ImageVisible = (null != ImageTexture);
				// MakePixelPerfect runs here only for a local texture; the query path passes the
				// flag on to SetTextureWithQuery.
				if(null != Image && null != ParamBuffer.texture && ParamBuffer.textureMakePixelPerfect) {
					Image.MakePixelPerfect();
				}
			}
			//ブラインド
			if (null != BlindWidget) {
				BlindWidget.enabled = ParamBuffer.useBlind;
			}

			//カメラ無効
			if (ParamBuffer.isInvisibleScene && Active)
				SceneControl.HideScene();

			// Runs after the parts are filled but before the popup is registered, focused and
			// shown.
			OnBuild();			//拡張ビルド

			//開いている扱いにする
			RegistOpened(this);
			// The most recently built popup takes focus.
			Focused = this;

			//ダイアログの背景サイズを決める
			if(DraggablePanel) {
				// Runs after OnBuild, so the drag area is sized from the final contents.
				UpdateDragArea();
			}
			
			//ポップアップトランスフォームを表示
			if (ParamBuffer.isFastRepaint) {
				Base.transform.ShowTransform();
			} else {
				// Otherwise the root stays hidden until the Wait callback shows it.
				Wait.Active(0.1f, true, (Wait.Data h) => {			//デフォルト0.1秒後に実施 + 何もしない
					Base.transform.ShowTransform();
				});
			}
		}
		#endregion /InternalMessage

		#region アイコン
		/// <summary>
		/// The text and visibility accessors below share one pattern: setters do nothing while the
		/// widget or base is unassigned, getters then return an empty string, null or false, and
		/// null text is stored as an empty string.
		/// </summary>
		public string IconName {
			get {
				if (null != Icon) {
					return Icon.spriteName;
				}
				return string.Empty;
			}
			set {
				if (null != Icon) {
					Icon.spriteName = (null == value) ? string.Empty : value;
				}
			}
		}
		public UIAtlas.Sprite IconSprite {
			get {
				if (null != Icon) {
					return Icon.sprite;
				}
				return null;
			}
			set {
				if (null != Icon) {
					Icon.sprite = value;
				}
			}
		}
		/// <summary>
		/// Reads activeSelf, so it reports the base's own flag even when a parent is inactive.
		/// </summary>
		public bool IconVisible {
			get {
				if (null != IconBase && null != IconBase.gameObject) {
					return IconBase.gameObject.activeSelf;
				}
				return false;
			}
			set {
				if (null != IconBase && null != IconBase.gameObject) {
					IconBase.gameObject.SetActive(value);
				}
			}
		}
		#endregion

		#region タイトル
		public string TitleText {
			get {
				if (null != TitleLabel) {
					return TitleLabel.text;
				}
				return string.Empty;
			}
			set {
				if (null != TitleLabel) {
					TitleLabel.text = (null == value) ? string.Empty : value;
				}
			}
		}
		public bool TitleVisible {
			get {
				if (null != TitleBase && null != TitleBase.gameObject) {
					return TitleBase.gameObject.activeSelf;
				}
				return false;
			}
			set {
				if (null != TitleBase && null != TitleBase.gameObject) {
					TitleBase.gameObject.SetActive(value);
				}
			}
		}
		#endregion タイトル

		#region アイコンタイトルの水平位置計算
		/// <summary>
		/// Acts only when icon and title are both assigned and visible: with right and left pivots,
		/// the pair from CalculateCenterLeftRight gives the x positions of the two bases. If either
		/// part is hidden, the positions from an earlier open stay.
		/// </summary>
		public void ResetIconTitlePosition() {
			if (null != Icon && IconVisible && null != TitleLabel && TitleVisible) {
				Icon.pivot = UIWidget.Pivot.Right;
				TitleLabel.pivot = UIWidget.Pivot.Left;
				var pair = Icon.CalculateCenterLeftRight(TitleLabel);
				IconBase.transform.SetLocalPositionX(pair.posA);
				TitleBase.transform.SetLocalPositionX(pair.posB);
			}
		}
		#endregion

		#region メッセージ
		/// <summary>
		/// Alias for label 0.
		/// </summary>
		public string MessageText {
			get {
				return MessageTextAt(0);
			}
			set {
				MessageTextSet(0, value);
			}
		}
		/// <summary>
		/// Deactivates each label's object but leaves its text.
		/// </summary>
		public void MessageTextClear()
		{
			if (null != MessageLabel) {
				for (int i = 0; i < MessageLabel.Length; ++i) {
					if (null != MessageLabel[i])
						MessageLabel[i].gameObject.SetActive(false);
				}
			}
		}
		/// <summary>
		/// Out-of-range or unassigned slots are skipped. A label's object is active only when its
		/// text is non-empty, so an empty entry in messageList hides its line.
		/// </summary>
		public void MessageTextSet(int idx, string text)
		{
			if (null != MessageLabel && idx < MessageLabel.Length && null != MessageLabel[idx]) {
				MessageLabel[idx].text = (null == text) ? string.Empty : text;
				MessageLabel[idx].gameObject.SetActive(!string.IsNullOrEmpty(MessageLabel[idx].text));
			}
		}
		public string MessageTextAt(int idx)
		{
			if (null != MessageLabel && idx < MessageLabel.Length && null != MessageLabel[idx]) {
				return MessageLabel[idx].text;
			}
			return string.Empty;
		}
		public bool MessageVisible {
			get {
				if (null != MessageBase && null != MessageBase.gameObject) {
					return MessageBase.gameObject.activeSelf;
				}
				return false;
			}
			set {
				if (null != MessageBase && null != MessageBase.gameObject) {
					MessageBase.gameObject.SetActive(value);
				}
			}
		}
		#endregion

		#region ボタンOk
		public string BtnOkText {
			get {
				if (null != BtnOkLabel) {
					return BtnOkLabel.text;
				}
				return string.Empty;
			}
			set {
				if (null != BtnOkLabel) {
					BtnOkLabel.text = (null == value) ? string.Empty : value;
				}
			}
		}

		public bool BtnOkVisible {
			get {
				if (null != BtnOkBase && null != BtnOkBase.gameObject) {
					return BtnOkBase.gameObject.activeSelf;
				}
				return false;
			}
			set {
				if (null != BtnOkBase && null != BtnOkBase.gameObject) {
					BtnOkBase.gameObject.SetActive(value);
				}
			}
		}
		/// <summary>
		/// Null when the base is missing or has no CommonButton.
		/// </summary>
		public CommonButton BtnOkAsCommon {
			get {
				if (null != BtnOkBase && null != BtnOkBase.gameObject) {
					return BtnOkBase.gameObject.GetComponent<CommonButton>();
				}
				return null;
			}
		}
		/// <summary>
		/// Prefers CommonButton, then UIButton. With neither component the getter reports true and
		/// the setter does nothing; with no base the getter reports false.
		/// </summary>
		public bool BtnOkEnable {
			get {
				if (null != BtnOkBase && null != BtnOkBase.gameObject) {
					var common = BtnOkAsCommon;
					if (common) {
						return common.IsEnable;
					} else {
						var button = BtnOkBase.gameObject.GetComponent<UIButton>();
						if (button) {
							return button.isEnabled;
						} else {
							return true;
						}
					}
				}
				return false;
			}
			set {
				if (null != BtnOkBase && null != BtnOkBase.gameObject) {
					var common = BtnOkAsCommon;
					if (common) {
						common.IsEnable = value;
					} else {
						var button = BtnOkBase.gameObject.GetComponent<UIButton>();
						if (button) {
							button.isEnabled = value;
						}
					}
				}
			}
		}
		#endregion

		#region ボタンキャンセル
		public string BtnCancelText {
			get {
				if (null != BtnCancelLabel) {
					return BtnCancelLabel.text;
				}
				return string.Empty;
			}
			set {
				if (null != BtnCancelLabel) {
					BtnCancelLabel.text = (null == value) ? string.Empty : value;
				}
			}
		}

		public bool BtnCancelVisible {
			get {
				if (null != BtnCancelBase && null != BtnCancelBase.gameObject) {
					return BtnCancelBase.gameObject.activeSelf;
				}
				return false;
			}
			set {
				if (null != BtnCancelBase && null != BtnCancelBase.gameObject) {
					BtnCancelBase.gameObject.SetActive(value);
				}
			}
		}
		public CommonButton BtnCancelAsCommon {
			get {
				if (null != BtnCancelBase && null != BtnCancelBase.gameObject) {
					return BtnCancelBase.gameObject.GetComponent<CommonButton>();
				}
				return null;
			}
		}
		/// <summary>
		/// Same rules as BtnOkEnable, applied to the cancel base.
		/// </summary>
		public bool BtnCancelEnable {
			get {
				if (null != BtnCancelBase && null != BtnCancelBase.gameObject) {
					var common = BtnCancelAsCommon;
					if (common) {
						return common.IsEnable;
					} else {
						var button = BtnCancelBase.gameObject.GetComponent<UIButton>();
						if (button) {
							return button.isEnabled;
						} else {
							return true;
						}
					}
				}
				return false;
			}
			set {
				if (null != BtnCancelBase && null != BtnCancelBase.gameObject) {
					var common = BtnCancelAsCommon;
					if (common) {
						common.IsEnable = value;
					} else {
						var button = BtnCancelBase.gameObject.GetComponent<UIButton>();
						if (button) {
							button.isEnabled = value;
						}
					}
				}
			}
		}
		#endregion

		#region ボタンX
		/// <summary>
		/// Build and OnRefresh set it from Params.useBtnX.
		/// </summary>
		public bool BtnXVisible {
			get {
				if (null != BtnXBase && null != BtnXBase.gameObject) {
					return BtnXBase.gameObject.activeSelf;
				}
				return false;
			}
			set {
				if (null != BtnXBase && null != BtnXBase.gameObject) {
					BtnXBase.gameObject.SetActive(value);
				}
			}
		}

		#endregion

		#region テクスチャ
		/// <summary>
		/// Sets mainTexture only; Build decides ImageVisible from whether the texture is null.
		/// </summary>
		public Texture ImageTexture {
			get {
				if (null != Image) {
					return Image.mainTexture;
				}
				return null;
			}
			set {
				if (null != Image) {
					Image.mainTexture = value;
				}
			}
		}
		public bool ImageVisible {
			get {
				if (null != ImageBase && null != ImageBase.gameObject) {
					return ImageBase.gameObject.activeSelf;
				}
				return false;
			}
			set {
				if (null != ImageBase && null != ImageBase.gameObject) {
					ImageBase.gameObject.SetActive(value);
				}
			}
		}
		// リモート画像表示
		public void SetImageUriQuery(string query, bool isMakePixelPerfect) {
			// Without an Image widget the query is ignored.
			if(null != Image) {
				Image.SetTextureWithQuery(query, isMakePixelPerfect);
			}
		}
		#endregion
		
		#region ブラインド
		/// <summary>
		/// The same widget that Build and OnRefresh toggle from Params.useBlind.
		/// </summary>
		public bool Blind {
			get {
				if (null != BlindWidget) {
					return BlindWidget.enabled;
				}
				return false;
			}
			set {
				if (null != BlindWidget) {
					BlindWidget.enabled = value;
				}
			}
		}
		#endregion
		
		/// <summary>
		/// ドラッグ領域の更新
		/// </summary>
		public virtual void UpdateDragArea() {
			// The y scale is collapsed to 0 first, so after ResetPosition the panel's bounds
			// measure the content without the old area's height.
			if(DraggablePanel) {
				var scale = DraggableArea.transform.localScale;
				scale.y = 0f;
				DraggableArea.transform.localScale = scale;
				DraggablePanel.ResetPosition();
				
				var bounds = DraggablePanel.bounds;
				
				// Assigning a Vector2 to localScale sets the z scale to 0.
				var nextScale = new Vector2(bounds.size.x, bounds.size.y + DraggableAreaBottomPadding);
				DraggableArea.transform.localScale = nextScale;
			}
		}
		
		#region request
		/// <summary>
		/// ポップアップを開く。
		/// </summary>
		/// <param name="p"></param>
		/// <param name="callback"></param>
		public void Open(Params p, OnResultCallback callback)
		{
			// Both counters rise before the possible Close below, which takes one off each, so
			// reopening an open popup leaves them unchanged: e.g. 1 and 1 go to 2 and 2, then back
			// to 1 and 1.
			OpenCount++;		//1つ追加
			ThisOpenCount++;
			// Reopening closes the current open first, which runs the old callback and the old
			// scene handling before the new Params are stored.
			if (IsOpened) {
				Close();
			}
			//開いている扱いにする
			IsOpened = true;
			Callback = callback;
			
			//名前から取得したポップアップは非表示状態なので、表示する。
			Base.gameObject.SetActive(true);
			// Kept by reference, so changes to p after Open show up in OnRefresh and in the checks
			// made on clicks and back.
			ParamBuffer = p;			//拡張データバッファリング
			// Before Start the build is only flagged; Start runs it if the popup is still open
			// then.
			if (IsStart) {				//Startが実行済みの場合はBuildする。
				Build();
			} else {					//Startが実行済みでない場合はBuildの実施を予約する。
				IsBuild = true;
			}
		}
		
		/// <summary>
		/// ポップアップを閉じる。
		/// </summary>
		public void Close()
		{
			// A second Close is ignored through IsOpened.
			if (!IsOpened) return;
			var onResult = Callback;
			// The swap hands the callback the buffer just filled, while RetBuffer becomes the
			// spare, already cleared one, ready in case the callback opens this popup again.
			var save = RetBuffer;
			RetBuffer = RetBufferTemp;
			RetBufferTemp = save;

			//トランスフォームを隠すだけで（消すのを）回避する
			IsOpened = false;
			// Only hides; the object stays so that Get can return it until the deferred cleanup
			// runs.
			Base.transform.HideTransform();
			// Cleared before the call, so a callback that reopens this popup installs its new
			// callback without it being wiped afterwards.
			Callback = null;
			
			if (null != onResult) {
				onResult(this, save);
			}
			// OnClose runs after the callback; save.Clear then resets the fields the callback saw.
			OnClose();
			save.Clear();
			OpenCount--;
			// Uses this open's Params; the scene is shown again only while Active is true, because
			// Active's setter already showed it when it was turned off.
			if (ParamBuffer.isInvisibleScene && Active)
				SceneControl.ShowScene();
			ThisOpenCount--;

			//ポップアップトランスフォームを消す
			Wait.Active(0.1f, false, (Wait.Data h) => {			//デフォルト0.1秒後に実施 + 何もしない
				// Destroys the popup only when no newer Open raised ThisOpenCount within the delay
				// and the instance came from Get or loadScene, e.g. a popup closed and reopened
				// within the delay has ThisOpenCount 1 and is kept.
				if (0 >= ThisOpenCount && null != savePrefab) {
					ParamBuffer = null;
					// Removing the prefab name from the map means the next Get creates a fresh
					// instance.
					Map.Remove(savePrefab.name);	//リサイクルプールから削除
					savePrefab = null;

					UnregistOpened(this);	//ポップアップリスト解除
					if (Focused == this) {	//フォーカスされている場合は
						Focused = null;	//フォーカスを開放しておく
					}

					UnityExtension.Destroy(gameObject);

				}
			});
		}

		/// <summary>
		/// ポップアップを閉じる（押したボタンをOkを通知する）。
		/// </summary>
		public void Ok()
		{
			// Marks the result as OK but not as a user action, unlike a click; Close then delivers
			// it.
			if (!IsOpened) return;
			RetBuffer.isOk = true;
			RetBuffer.isUserAction = false;
			Close();
		}

		/// <summary>
		/// ポップアップを閉じる（通知しない）。
		/// </summary>
		public void Abort()
		{
			// With the callback dropped, Close notifies no one, while the counts, scene handling
			// and cleanup run as usual.
			if (!IsOpened) return;
			Callback = null;
			Close();
		}

		/// <summary>
		/// GameObj.SetActive(false) により表示を止める。
		/// </summary>
		public void Hide()
		{
			// Deactivates the whole object but keeps IsOpened and the counts, so the screen lock
			// stays on.
			if (!IsOpened) return;
			Base.gameObject.SetActive(false);
		}

		/// <summary>
		/// GameObj.SetActive(true) により表示を許可する。
		/// </summary>
		public void Show()
		{
			if (!IsOpened) return;
			Base.gameObject.SetActive(true);
			// Showing again also takes focus.
			if (Focused != this) {	//フォーカスが無い場合はセットする。
				Focused = this;
			}
		}
		/// <summary>
		/// TransformのActiveをHideする
		/// </summary>
		public void HideTransfromExternal()
		{
			// Unlike Hide, this does not check IsOpened and leaves the game object active.
			Base.transform.HideTransform();
		}
		/// <summary>
		/// TransformのActiveをShow
		/// </summary>
		public void ShowTransformExternal()
		{
			Base.transform.ShowTransform();
			if (Focused != this) {	//フォーカスが無い場合はセットする。
				Focused = this;
			}
		}
		
		#endregion request
		
		#region MessageReceiver(from Unity)
		
		/// <summary>
		/// ボタンがクリックされた場合に受ける。
		/// </summary>
		/// <param name="go"></param>
		protected void OnClick(GameObject go)
		{
			// Clicks arriving after close are ignored.
			if (!IsOpened) return;

			// Any object other than the OK button counts as not OK, e.g. cancel, X or a subclass's
			// own button.
			RetBuffer.isOk = (null != go && (go == BtnOkBase.gameObject || go == BtnOkLabel));
			RetBuffer.isUserAction = true;

			///////////////////////////////////////////////////////////////////
			// 効果音
			if (!ParamBuffer.overrideButtonSound) {
				// OK plays the decide sound while a cancel button is shown and the select sound
				// otherwise; clicks on objects other than OK, cancel or X play nothing.
				if (RetBuffer.isOk) {
					if (BtnCancelVisible)
					SoundFx.Play(AssetControl.SOUND_DECIDE);
					else 
					SoundFx.Play(AssetControl.SOUND_SELECT);
				} else if (go == BtnCancelBase.gameObject || go == BtnCancelLabel) {
					SoundFx.Play(AssetControl.SOUND_CANCEL);
				} else if (go == BtnXBase.gameObject) {
					SoundFx.Play(AssetControl.SOUND_CLOSE);
				}
			}
			///////////////////////////////////////////////////////////////////
			//
			if (OnClickOverride(go)) {
				// When OnClickOverride returns false the popup stays open, and the result fields
				// set above remain in RetBuffer for a later close.
				Close();
			}
		}

		/// <summary>
		/// 閉じるボタンがクリックされた場合か、バックボタンが押された場合に通知される。
		/// </summary>
		public virtual void OnBack()
		{
			//バックボタンによる猶予
			if (ParamBuffer.backBtnLock) return;

			// With backBtnIsOk the callback sees isOk true and isUserAction false; otherwise Close
			// delivers whatever RetBuffer holds, which is cleared unless a click set it.
			if (ParamBuffer.backBtnIsOk) {
				Ok();
			} else {
				Close();	//ポップアップを閉じる
			}
		}

		/// <summary>
		/// ダイアログからタッチが流れてきた場合に受ける
		/// </summary>
		/// <param name="go"></param>
		void BackTouch(GameObject go)
		{
			// Closes only when useBackTouchClose is set, and leaves RetBuffer as it is.
			if (!IsOpened) return;
			if(ParamBuffer.useBackTouchClose)
				Close();
		}
		
		#endregion MessageReceiver(from Unity)
		
		#region OverrideMethod(拡張メソッド群:基本的に使用する必要なし)
		/// <summary>
		/// HEAP確保の簡略化
		/// </summary>
		/// <returns></returns>
		protected virtual Result AllocResultType()
		{
			// Override to return a Result subclass; Awake calls it twice.
			return new Result();
		}
		
		/// <summary>
		/// Awakeで実施
		/// </summary>
		protected virtual void OnAwake()
		{}
		
		/// <summary>
		/// Startで実施
		/// </summary>
		protected virtual void OnStart()
		{}

		/// <summary>
		/// Buildの最後に実施
		/// </summary>
		protected virtual void OnBuild()
		{}

		/// <summary>
		/// Closeの最後に実施
		/// </summary>
		protected virtual void OnClose()
		{}

		/// <summary>
		/// クリックイベントの差し込み
		/// </summary>
		/// <param name="go"></param>
		/// <returns></returns>
		protected virtual bool OnClickOverride(GameObject go)
		{
			// Return false to keep the popup open after a click; the default closes it on any
			// click.
			return true;
		}

		/// <summary>
		/// <para>リフレッシュ</para>
		/// <para>バッファリングされた拡張データでポップアップの内容を再設定する。</para>
		/// </summary>
		protected virtual void OnRefresh()
		{
			// Repeats Build's content steps from ParamBuffer without hiding, registering,
			// focusing, sizing the drag area, scene handling or calling OnBuild.
			var buf = ParamBuffer;

			//アイコン
			if (null != buf.iconSprite) {
				IconSprite = buf.iconSprite;
				IconVisible = true;
			} else {
				IconName = buf.icon;
				IconVisible = !string.IsNullOrEmpty(IconName);
			}

			//タイトル
			TitleText = buf.title;
			TitleVisible = !string.IsNullOrEmpty(TitleText);

			//アイコンとタイトルの水平位置を再計算する
			ResetIconTitlePosition();

			//メッセージ
			MessageTextClear();
			if (null != buf.messageList && 0 < buf.messageList.Length) {
				for (int i = 0; i < buf.messageList.Length; ++i)
					MessageTextSet(i, buf.messageList[i]);
				MessageVisible = true;
			} else {
				MessageText = buf.message;
				MessageVisible = !string.IsNullOrEmpty(MessageText);
			}

			//ボタンOk
			if (buf.btnOkIsImage) {
				BtnOkVisible = true;	//表示
			} else {
				BtnOkText = buf.btnOkText;
				BtnOkVisible = !string.IsNullOrEmpty(BtnOkText);
			}
			//ボタンキャンセル
			if (buf.btnCancelIsImage) {
				BtnCancelVisible = true;	//表示
			} else {
				BtnCancelText = buf.btnCancelText;
				BtnCancelVisible = !string.IsNullOrEmpty(BtnCancelText);
			}
			//ボタンX
			BtnXVisible = buf.useBtnX;
			//テクスチャ
			if (!string.IsNullOrEmpty (buf.textureUriQuery)) {
				SetImageUriQuery(buf.textureUriQuery, buf.textureMakePixelPerfect);
			} else {
				ImageTexture = buf.texture;
				ImageVisible = (null != ImageTexture);
				if (null != Image && null != buf.texture && buf.textureMakePixelPerfect) {
					Image.MakePixelPerfect();
				}
			}
			//ブラインド
			if (null != BlindWidget) {
				BlindWidget.enabled = buf.useBlind;
			}
		}
		#endregion OverrideMethod(拡張メソッド群:基本的に使用する必要なし)

		#region Interface (ポップアップの常用するインターフェース)
		/// <summary>
		///  ポップアップを開く（Resources.Load使用）
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static Popup Get(string name)
		{
			// The cache is checked under the requested name first and, after loading, under the
			// prefab's own name.
			Popup popup = null;
			if (Map.TryGetValue(name, out popup)) {
				return popup;
			}
			// The static builder is cut back to the prefix before appending, so each call starts
			// from STR_BASE alone.
			SBPathMaker.Length = STR_BASE.Length;
			SBPathMaker.Append(name);
			string path = SBPathMaker.ToString();

			GameObject prefab = Resources.Load<GameObject>(path);
			if (null == prefab) {
				return null;
			}
			if (Map.TryGetValue(prefab.name, out popup)) {
				return popup;
			}
			GameObject go = (GameObject)MonoBehaviour.Instantiate(prefab);
			if (null == go) {
				// On failure the loaded prefab, and any instance made from it, are destroyed and
				// null is returned.
				UnityExtension.Destroy(prefab);
				return null;
			}
			popup = go.GetComponent<Popup>();
			if (null == popup) {
				UnityExtension.Destroy(go);
				UnityExtension.Destroy(prefab);
				return null;
			}
			// Kept so that the deferred cleanup in Close can find the map key and tell this
			// instance apart from ones it must not destroy.
			popup.savePrefab = prefab;
			// The key is the prefab's own name, not the requested path. A name with subfolders is
			// then found by the prefab name after loading instead of by the requested path.
			Map.Add(prefab.name, popup);	//次回以降、使う

			var pos = popup.transform.localPosition;
			pos.x = 0;
			pos.y = 0;
			// x and y are zeroed and z is taken from the prefab, so the instance sits at the
			// origin of the Popups panel at the prefab's own depth.
			popup.transform.parent = GamePanels.Instance.Popups;		//ポップアップパネルにセットする。
			pos.z = popup.savePrefab.transform.localPosition.z;
			popup.transform.localPosition = pos;
			popup.transform.localScale = Vector3.one;	//スケールは(1,1,1)にする。
			// Stays hidden until Build shows it.
			popup.transform.HideTransform();		//一旦隠す。
			IsGarbagePopupResources = true;
			return popup;
		}
		
		/// <summary>
		/// Returns null when the prefab can't be loaded or has no Popup component, otherwise the
		/// opened instance.
		/// </summary>
		public static Popup Open(string name, Params p, OnResultCallback callback = null)
		{
			Popup popup = Get(name);
			if (null != popup) {	//あったら
				popup.Open(p, callback);
				return popup;	//結果を返す。
			}
			return null;
		}
		
		/// <summary>
		/// Looks in the map under the scene name only; an unknown name queues loadScene as a
		/// coroutine task and returns at once, so the popup opens later.
		/// </summary>
		public static void OpenByScene(string name, Params p, OnResultCallback callback = null)
		{
			Popup popup = null;
			if (Map.TryGetValue(name, out popup)) {
				popup.Open(p, callback);
			} else {
				CoroutineTaskManager.AddTask(loadScene(name, p, callback));
			}
		}
		/// <summary>
		/// Loads the scene additively, then finds an object with the scene's name and opens its
		/// Popup component; without that component nothing opens and nothing is cached.
		/// </summary>
		static IEnumerator loadScene(string name, Params p, OnResultCallback callback)
		{
			LoadingIndicator.Active();
			var @async = Application.LoadLevelAdditiveAsync(name);
			yield return async;
			LoadingIndicator.Complete();

			var gameObject = GameObject.Find(name);	//名前から探索する。
			Popup pop = gameObject.GetComponent<Popup>();
			if (null == pop) {
				yield break;
			}
			// Here savePrefab is the loaded scene object itself, so the cleanup in Close destroys
			// that object.
			pop.savePrefab = gameObject;
			Map.Add(gameObject.name, pop);	//次回以降、使う

			var pos = pop.transform.localPosition;
			pos.x = 0;
			pos.y = 0;
			// z keeps the object's own value, unlike Get, which takes it from the prefab.
			pos.z = pop.transform.localPosition.z;
			pop.transform.parent = GamePanels.Instance.Popups;		//ポップアップパネルにセットする。
			pop.transform.localPosition = pos;
			pop.transform.localScale = Vector3.one;	//スケールは(1,1,1)にする。
			pop.transform.HideTransform();		//一旦隠す。
			
			// StaticBatchModeの解除に伴い、TransformのResetが必要
			{
				// After reparenting, ResetRoot is called on each UIPanel under the popup, inactive
				// ones included.
				var panel = pop.GetComponent<UIPanel>();
				var panels = panel.GetComponentsInChildren<UIPanel>(true);
				foreach(var inPanel in panels) {
					inPanel.ResetRoot();
				}
			}
			IsGarbagePopupResources = true;
			pop.Open(p, callback);		//常駐しているポップアップに対して表示を要請する
		}
		
		/// <summary>
		/// Goes through Get, so a name not yet loaded gets loaded and instantiated, and Close then
		/// returns early because it is not open. True means an instance exists, not that one was
		/// closed.
		/// </summary>
		public static bool Close(string name)
		{
			Popup popup = Get(name);
			if (null != popup) {
				popup.Close();
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Same lookup and return value as Close(name).
		/// </summary>
		public static bool Ok(string name)
		{
			Popup popup = Get(name);
			if (null != popup) {
				popup.Ok();
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Same lookup and return value as Close(name), but with no callback.
		/// </summary>
		public static bool Abort(string name)
		{
			Popup popup = Get(name);
			if (null != popup) {
				popup.Abort();
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// ポップアップを全て閉じる
		/// 0番目のPanelを表示して全て終了させるので再起動之時に使用する。
		/// </summary>
		public static void Purge()
		{
			// Aborts every popup without callbacks, then resets the static state directly: Active_
			// and IsShow_ are written past their setters so no scene handling runs, and an unlock
			// is broadcast even if IsShow was already false.
			CloseAll(true);
			IsGarbagePopupResources = false;
			if (null != Opened)
				Opened.Clear();
			Opened = null;
			Active_ = true;
			GamePanels.Instance.Popups.ShowTransform();	//ポップアップトランスフォームを表示
			IsShow_ = false;
			BroadcastTunnel<int, bool>.Notify(SCREEN_LOCK, false);
		}
		#endregion Interface (ポップアップの常用するインターフェース)
		
		public bool IsAutoSetup;

		/// <summary>
		/// Holds the prefab from Get or the scene object from loadScene; while it is null, Close's
		/// cleanup neither unregisters nor destroys the popup, and the cleanup sets it to null so
		/// it runs once.
		/// </summary>
		[HideInInspector]
		GameObject savePrefab;	//リサイクル用
	}
}
