/*
 * Title screen view covering the intro, the terms agreement, the version label, a download or
 * loading gauge with tip text, and the title menu. Most sections have Show and Hide methods plus
 * an IsShow… property that reads the matching object's activeSelf. Awake clears the tip, then
 * Start hides the sections through HideWidgets; the login button is not among them. Terms state
 * lives in isCheck and in the sprite names stored by ShowTerms, so ShowTerms must run before the
 * check box is clicked. The gauge only moves forward: progressCur holds the highest value shown
 * since StartLoadingGauge.
 */
using System;
using com.quaretra.superstar.app.util;
using UnityEngine;

namespace com.quaretra.superstar.app.view.main {
	public class TitleView : MainView {
		public enum EVENT {
			CheckTerms = 0,
			UncheckTerms,
			VisitTerms,
			AgreeTerms,
			NewGame,
            SSNetLogin,
            TriggerTutorial,
		}

		/// <summary>
		/// Chooses which of the FirstDownload, Updating and Loading panels ShowLoadingGauge makes
		/// active.
		/// </summary>
		public enum LOADING_TYPE {
			First = 0,
			Updating,
			Loading,
		}

		public UIPanel MainPanel;
		public UILabel Version;
		public UICache IntroBase;
		public UICache IntroAnim;
		public UICache LoadingBase;
		public UICache FirstDownload;
		public UILabel FirstDownloadLabel;
		public UILabel FirstDownloadBytesLabel;
		public UILabel FirstDownloadWaitLabel;
		public UICache Updating;
		public UILabel UpdatingLabel;
		public UILabel UpdatingBytesLabel;
		public UICache Loading;
		public UILabel LoadingLabel;
		public UILabel LoadingBytesLabel;
		public UICache PolicyBase;
		public UICache CheckBase;
		public UISprite LinkTextSprite;
		public CommonButton AgreeCommonBtn;
		public UICache SelectBase;
		public UIFrameAnimationGauge LoadingGauge;
		public UICache BtnTutorial;
        public UICache BtnLogin;

		public TitleEmblem TitleEmblem;

		public Tip tip;

		bool isCheck = false;

		void Awake() {
			this.tip.SetText(string.Empty);
		}

		void Start() {
			HideWidgets();
		}

		/// <summary>
		/// Resets the gauge value to 0 as well as hiding it; BtnLogin is not touched here.
		/// </summary>
		public void HideWidgets() {
			this.Version.gameObject.SetActive(false);
			this.LoadingGauge.Value = 0f;
			this.LoadingGauge.gameObject.SetActive(false);
			this.IntroBase.gameObject.SetActive(false);
			this.LoadingBase.gameObject.SetActive(false);
			this.SelectBase.gameObject.SetActive(false);
			this.PolicyBase.gameObject.SetActive(false);
			this.BtnTutorial.gameObject.SetActive(false);
		}

		///////////////////////////////////////////////////////////////////////
		// Title intro
		///////////////////////////////////////////////////////////////////////
		public void ShowTitleIntro(bool useEmblem = true) {
			// The emblem is initialised at most once and only when useEmblem is true; with false,
			// the intro shows without initialising it.
			if (!this.TitleEmblem.IsInit && useEmblem) {
				this.TitleEmblem.Init();
			}

			this.IntroBase.gameObject.SetActive(true);
			this.IntroAnim.AnimationPlayAndShow(true, true);
		}
		public void HideTitleIntro() {
			this.IntroBase.gameObject.SetActive(false);
		}
		public bool IsShowTitleIntro {
			get {
				return this.IntroBase.gameObject.activeSelf;
			}
		}
		/// <summary>
		/// Also true before the intro has ever played, since it only checks that the animation is
		/// not playing.
		/// </summary>
		public bool IsShowTitleIntroCompleted {
			get {
				return !this.IntroAnim.animation.isPlaying;
			}
		}
		///////////////////////////////////////////////////////////////////////
		// Terms
		///////////////////////////////////////////////////////////////////////
		private string termsCheckedSpriteName;
		private string termsUnchekedSpriteName;
		/// <summary>
		/// Resets the box to unchecked each time, so the agree button starts disabled and the link
		/// sprite uses the unchecked name.
		/// </summary>
		public void ShowTerms(string agreeButtonText, string termsCheckedSpriteName, string termsUnchekedSpriteName) {
			this.termsCheckedSpriteName = termsCheckedSpriteName;
			this.termsUnchekedSpriteName = termsUnchekedSpriteName;

			this.isCheck = false;
			this.CheckBase.gameObject.SetActive(false);
			this.AgreeCommonBtn.Text = agreeButtonText;
			this.AgreeCommonBtn.IsEnable = this.isCheck;
			this.LinkTextSprite.spriteName = this.termsUnchekedSpriteName;
			this.LinkTextSprite.MakePixelPerfect();
			// The link sprite's BoxCollider must exist, or this throws; enabling it lets
			// OnLinkClick fire while the box is unchecked.
			BoxCollider boxCol = this.LinkTextSprite.transform.GetComponent<BoxCollider>();
			boxCol.enabled = true;

			this.PolicyBase.gameObject.SetActive(true);
		}
		public void HideTerms() {
			this.PolicyBase.gameObject.SetActive(false);
			this.CheckBase.gameObject.SetActive(false);
		}
		public bool IsShowTerms {
			get {
				return this.PolicyBase.gameObject.activeSelf;
			}
		}

		void OnLinkClick(GameObject go) {
			DoEvent((int)TitleView.EVENT.VisitTerms, go);
		}

		/// <summary>
		/// When checked, the check mark shows, Agree is enabled and the link's collider is turned
		/// off, so the terms link cannot be clicked until the box is unchecked again; the toggle is
		/// then reported as CheckTerms or UncheckTerms.
		/// </summary>
		void OnCheckClick(GameObject go) {
			this.isCheck = !this.isCheck;
			this.CheckBase.gameObject.SetActive(this.isCheck);
			this.AgreeCommonBtn.IsEnable = this.isCheck;
			this.LinkTextSprite.spriteName = this.isCheck ? this.termsCheckedSpriteName : this.termsUnchekedSpriteName;
			this.LinkTextSprite.MakePixelPerfect();
			BoxCollider boxCol = this.LinkTextSprite.transform.GetComponent<BoxCollider>();
			boxCol.enabled = !this.isCheck;

			DoEvent((int)(this.isCheck ? TitleView.EVENT.CheckTerms : TitleView.EVENT.UncheckTerms), go);
		}

		void OnAgreeClick(GameObject go) {
			DoEvent((int)TitleView.EVENT.AgreeTerms, go);
		}

		///////////////////////////////////////////////////////////////////////
		// Version 
		///////////////////////////////////////////////////////////////////////
		public void ShowVersion(string text) {
			this.Version.text = text;
			this.Version.gameObject.SetActive(true);
		}
		public void HideVersion() {
			this.Version.gameObject.SetActive(false);
		}
		public bool IsShowVersion {
			get {
				return this.Version.gameObject.activeSelf;
			}
		}

		///////////////////////////////////////////////////////////////////////
		// Precache
		///////////////////////////////////////////////////////////////////////
		public void ShowLoadingGauge(LOADING_TYPE loadingType) {
			// Exactly one of the three panels is made active to match loadingType, and
			// UpdateLoadingGauge picks its labels from whichever one is active.
			this.LoadingBase.gameObject.SetActive(true);
			this.FirstDownload.gameObject.SetActive(LOADING_TYPE.First == loadingType);
			this.Updating.gameObject.SetActive(LOADING_TYPE.Updating == loadingType);
			this.Loading.gameObject.SetActive(LOADING_TYPE.Loading == loadingType);
		}

		public void HideLoadingGauge() {
			this.LoadingBase.gameObject.SetActive(false);
		}

		/// <summary>
		/// progressCur ends at -1 rather than 0, so the first update, even with progress 0, passes
		/// the increase check and writes the labels.
		/// </summary>
		public void StartLoadingGauge() {
			this.MainPanel.Refresh();
			this.progressCur = 0f;
			this.LoadingGauge.gameObject.SetActive(true);
			this.LoadingGauge.Value = 0f;
			this.progressCur = -1f;
		}

		private float progressCur;
		/// <summary>
		/// Inputs are clamped to 0..1, and any value not above the last one shown is dropped, so
		/// after 0.3 a report of 0.2 changes nothing.
		/// </summary>
		public void UpdateLoadingGauge(float progress) {
			// limit
			progress = Mathf.Clamp01(progress);
			// cumulative
			if (this.progressCur < progress) {
				this.LoadingGauge.Value = progress;
				this.progressCur = progress;

				UILabel totalText = null;
				UILabel unitText = null;

				// Only the first download and updating panels show a percentage; in Loading mode
				// just the gauge moves.
				if (this.FirstDownload.gameObject.activeSelf) {
					totalText = this.FirstDownloadBytesLabel;
					unitText = this.FirstDownloadLabel;
				} else if (this.Updating.gameObject.activeSelf) {
					totalText = this.UpdatingBytesLabel;
					unitText = this.UpdatingLabel;
				}

				if (null != totalText) {
					// The format "0.#%" scales by 100 and keeps at most one decimal, so 0.456
					// shows as "45.6%".
					totalText.text = this.progressCur.ToString("0.#%");
					float unitTextWidth = unitText.relativeSize.x;
					float totalTextWidth = totalText ? totalText.relativeSize.x : 0f;
					// Centres the pair as one line: with widths 100 and 60 the total is 160, so
					// the unit label goes to x = -80 and the percentage right after it at x = 20.
					float totalWidth = unitTextWidth + totalTextWidth;
					Vector3 unitTextTrans = unitText.transform.localPosition;
					unitTextTrans.x = -(totalWidth / 2f);
					unitText.transform.localPosition = unitTextTrans;
					Vector3 totalTextTrans = totalText.transform.localPosition;
					totalTextTrans.x = unitTextTrans.x + unitTextWidth;
					totalText.transform.localPosition = totalTextTrans;
				}
			}
		}

		public bool IsShowLoadingGauge {
			get {
				return this.LoadingBase.gameObject.activeSelf;
			}
		}

		public string SetLoadingTipText(string text) {
			return this.tip.SetText(text);
		}

		public bool IsShowLoadingTip {
			get {
				return this.tip.TipBase.gameObject.activeSelf;
			}
		}

		///////////////////////////////////////////////////////////////////////
		// Title Menu
		///////////////////////////////////////////////////////////////////////
		public void ShowTitleMenu() {
			this.SelectBase.gameObject.SetActive(true);
		}
		public void HideTitleMenu() {
			this.SelectBase.gameObject.SetActive(false);
		}
		public bool IsShowTitleMenu {
			get {
				return this.SelectBase.gameObject.activeSelf;
			}
		}

        public void ShowLoginButton()
        {
            this.BtnLogin.gameObject.SetActive(true);
        }

        public void HideLoginButton()
        {
            this.BtnLogin.gameObject.SetActive(false);
        }

        /// <summary>
        /// These three title menu handlers pass null as the sender, so handlers of their events get
        /// no clicked GameObject.
        /// </summary>
        void OnClickLogin() {
            DoEvent((int)TitleView.EVENT.SSNetLogin, null);
        }
		void OnClickNewGame() {
			DoEvent((int)TitleView.EVENT.NewGame, null);
		}
		void OnClickTutorial() {
			DoEvent((int)TitleView.EVENT.TriggerTutorial, null);
		}
	}
}
