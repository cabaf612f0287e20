using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// The view side of the controls: the game panels per scene, the common notice popups, and the
	/// builders that turn control data into the Params the views read.
	/// </summary>
	public static class ViewControl
	{
		/// <summary>
		/// The order of these values is the movie slot key that Open registers with paths[i].
		/// Reordering them or the paths array points a scene at another clip.
		/// </summary>
		public enum MOVIE_TYPE { Empty, Main, Easy, Normal, Hard, Gem }

		public static int LoadingTipCount = 1;
		public static float LoadingTipTerm = 5f;

		public static bool IsOpened { get; private set; }
		public static UICamera MainCamera { get; private set; }

		public static void Open(UICamera cam)
		{
			// Closing first lets Open run again without an explicit Close. Close does nothing when
			// the view side is not open.
			Close();
			IsOpened = true;
			MainCamera = cam;
			// Every movie slot starts on the built-in clip; ExtraResourceControl replaces the slots
			// with downloaded clips later, which only works for keys that exist.
			var panels = GamePanels.Instance;
			if (panels && panels.Movie)
			{
				var uri = MakeFileUrl.Rebuild(AssetControl.VIDEO_BUILTIN);
				panels.Movie.SetBuiltIn(uri, AssetControl.VIDEO_BUILTIN);
				// The index i doubles as the MOVIE_TYPE value, so this array must list the clips
				// in enum order: Empty = 0 through Gem = 5.
				string[] paths = { AssetControl.VIDEO_EMPTY, AssetControl.VIDEO_MAIN, AssetControl.VIDEO_EASY, AssetControl.VIDEO_NORMAL, AssetControl.VIDEO_HARD, AssetControl.VIDEO_GEM };
				for (int i = 0; i < paths.Length; ++i)
				{
					// A slot that is already there is kept, so calling Open again does not undo a
					// clip that ExtraResourceControl has already set.
					if (null == panels.Movie.Find(i)) panels.Movie.Add(i, uri, paths[i]);
				}
			}
		}

		public static void Close()
		{
			if (!IsOpened) return;
			IsOpened = false;
			MainCamera = null;
		}

		#region Scene layout
		/// <summary>The user header is shown on the menu scenes only.</summary>
		public static void UpdateScene(SceneControl.SCENE_TYPE scene)
		{
			var panels = GamePanels.Instance;
			if (!panels || !panels.User) return;
			bool show = SceneControl.SCENE_TYPE.Lobby == scene || SceneControl.SCENE_TYPE.Inventory == scene || SceneControl.SCENE_TYPE.SelectMusic == scene;
			panels.User.gameObject.SetActive(show);
			// The header is shown on these scenes even before UserControl is open, but its
			// contents are refilled only once it is.
			if (show && UserControl.IsOpened) UpdateUserInfo(panels.User);
		}

		public static void UpdateUserInfo(UserInfo user)
		{
			var p = new UserInfo.Param();
			p.nickname = UserControl.Nickname;
			// -1 is passed when there is no profile artist. ToProfilePath falls back to the empty
			// face whenever it finds no artist or the artist has no profile image.
			p.faceTexturePath = ToProfilePath(null != UserControl.ProfileArtist ? UserControl.ProfileArtist.Code : (short)-1);
			p.isMark = UserControl.IsSuper;
			p.rhythmPoint = UserControl.RhythmPoint;
			p.diamond = UserControl.Diamond;
			p.headphone = UserControl.Headphone;
			// Only a positive remaining time counts. Zero or a negative value shows no timer.
			p.isRemaining = 0 < UserControl.HeadphoneRemainingTimeMs;
			var group = InventoryControl.FindToGroupItem(InventoryControl.SelectedGroupCode);
			p.emblemTexturePath = ToEmblemPath(null != group ? group.Group.Code : (short)-1);
			user.UpdateProfileAll(p);
		}

		/// <summary>Popups that hide the scene hide the scene-wide panels with it.</summary>
		public static void HideSceneLayout()
		{
			var panels = GamePanels.Instance;
			if (!panels) return;
			if (panels.User) panels.User.transform.HideTransform();
			if (panels.Hud) panels.Hud.HideTransform();
		}

		public static void ShowSceneLayout()
		{
			var panels = GamePanels.Instance;
			if (!panels) return;
			if (panels.User) panels.User.transform.ShowTransform();
			if (panels.Hud) panels.Hud.ShowTransform();
		}

		/// <summary>Title and entry play the main clip, music select the clip of the chosen difficulty.</summary>
		public static MOVIE_TYPE GetMovieType(SceneControl.SCENE_TYPE scene)
		{
			// Every scene other than SelectMusic gets the main clip, not only the title and entry
			// scenes.
			if (SceneControl.SCENE_TYPE.SelectMusic != scene) return MOVIE_TYPE.Main;
			// A selected hidden game takes precedence over the difficulty.
			if (null != GameControl.SelectedHiddenGame) return MOVIE_TYPE.Gem;
			switch (GameControl.SelectedDifficult)
			{
				case Difficult.NORMAL: return MOVIE_TYPE.Normal;
				case Difficult.HARD: return MOVIE_TYPE.Hard;
				// EASY and any difficulty not listed above share the easy clip.
				default: return MOVIE_TYPE.Easy;
			}
		}

		/// <summary>One of the LoadingTipCount tips that follow LOADING_TIP_TEXT1, at random.</summary>
		public static string GetLoadingTip()
		{
			// With zero or fewer tips there is nothing to pick, so the text is empty.
			if (0 >= LoadingTipCount) return string.Empty;
			// The int overload of Random.Range excludes its upper bound. For LoadingTipCount = 3
			// the offset is 0 to 2, giving LOADING_TIP_TEXT1 up to LOADING_TIP_TEXT1 + 2, so the
			// tip codes must be consecutive.
			return LocaleControl.GetString(LocaleCodes.LOADING_TIP_TEXT1 + UnityEngine.Random.Range(0, LoadingTipCount));
		}
		#endregion

		#region Texture paths
		public static TexturePath ToProfilePath(this short artistCode)
		{
			var artist = ArtistControl.Find(artistCode);
			// The second argument is the texture shown while the download is missing or pending.
			if (null != artist && artist.IsProfileImage) return new TexturePath(artist.ProfileImageDownloadPath, UserControl.EmptyFaceTexture);
			return new TexturePath(UserControl.EmptyFaceTexture);
		}

		public static TexturePath ToEmblemPath(this short groupCode)
		{
			var group = GroupControl.Find(groupCode);
			if (null != group) return new TexturePath(group.EmblemImageDownloadPath, GroupControl.EmptyEmblemTexture);
			return new TexturePath(GroupControl.EmptyEmblemTexture);
		}
		#endregion

		#region Popups
		static string S(int code) { return LocaleControl.GetString(code); }

		/// <summary>A notice with one button, or two when cancel is given.</summary>
		static Popup Notice(int icon, int title, string message, int ok, int cancel, Popup.OnResultCallback callback)
		{
			var p = new Popup.Params();
			p.icon = S(icon);
			p.title = S(title);
			p.message = message;
			p.btnOkText = S(ok);
			// A cancel code of 0 means there is no second button, so 0 can never be used as a real
			// cancel text code.
			if (0 != cancel) p.btnCancelText = S(cancel);
			// The button count picks the prefab, so both prefab names must exist among the popups.
			return Popup.Open(0 != cancel ? "Popup_Notice_2Btn" : "Popup_Notice_1Btn", p, callback);
		}

		static Popup.OnResultCallback Then(Action callback)
		{
			// The pressed button is discarded, so one-button notices can take a plain Action. A
			// null Action is allowed.
			return (pop, btn) => { if (null != callback) callback(); };
		}

		/// <summary>
		/// The code goes on its own line after the message, for example "message\n(503)".
		/// </summary>
		static string WithCode(int msg, object code) { return string.Format("{0}\n({1})", S(msg), code); }

		public static void OpenExitPopup()
		{
			// Only the OK button quits. The other button just closes the notice.
			Notice(LocaleCodes.EXIT_POP_ICON, LocaleCodes.EXIT_POP_TITLE, S(LocaleCodes.EXIT_POP_MSG), LocaleCodes.EXIT_POP_BTN1, LocaleCodes.EXIT_POP_BTN2,
				(pop, btn) => { if (btn.isOk) SystemControl.Quit(); });
		}

		// Network
		public static void OpenNetworkFailedPopup(int code, Popup.OnResultCallback callback, string hurl = null)
		{
			Notice(LocaleCodes.NET_FAILED_POP_ICON, LocaleCodes.NET_FAILED_POP_TITLE, WithCode(LocaleCodes.NET_FAILED_POP_MSG, code), LocaleCodes.NET_FAILED_POP_BTN1, LocaleCodes.NET_FAILED_POP_BTN2, callback);
		}

		public static void OpenNetworkIrreducibleFailedPopup(int code, Popup.OnResultCallback callback, string hurl = null)
		{
			// The irreducible variants show a different message and a single button, so the caller
			// gets no choice in the callback.
			Notice(LocaleCodes.NET_FAILED_POP_ICON, LocaleCodes.NET_FAILED_POP_TITLE, WithCode(LocaleCodes.NET_FAILED_POP_MSG2, code), LocaleCodes.NET_FAILED_POP_BTN3, 0, callback);
		}

		public static void OpenHttpErrorPopup(string status, Popup.OnResultCallback callback)
		{
			Notice(LocaleCodes.NET_FAILED_POP_ICON, LocaleCodes.NET_FAILED_POP_TITLE, WithCode(LocaleCodes.NET_FAILED_POP_MSG, status), LocaleCodes.NET_FAILED_POP_BTN1, LocaleCodes.NET_FAILED_POP_BTN2, callback);
		}

		public static void OpenHttpIrreducibleErrorPopup(string status, Popup.OnResultCallback callback)
		{
			Notice(LocaleCodes.NET_FAILED_POP_ICON, LocaleCodes.NET_FAILED_POP_TITLE, WithCode(LocaleCodes.NET_FAILED_POP_MSG2, status), LocaleCodes.NET_FAILED_POP_BTN3, 0, callback);
		}

		public static void OpenNetworkNotConnectedPopup(Popup.OnResultCallback callback)
		{
			Notice(LocaleCodes.NET_NOT_CONNECT_POP_ICON, LocaleCodes.NET_NOT_CONNECT_POP_TITLE, S(LocaleCodes.NET_NOT_CONNECT_POP_MSG), LocaleCodes.NET_NOT_CONNECT_POP_BTN1, LocaleCodes.NET_NOT_CONNECT_POP_BTN2, callback);
		}

		public static void OpenServerMainternancePopup(Popup.OnResultCallback callback)
		{
			Notice(LocaleCodes.NET_SERVER_MAINTENANCE_POP_ICON, LocaleCodes.NET_SERVER_MAINTENANCE_POP_TITLE, S(LocaleCodes.NET_SERVER_MAINTENANCE_POP_MSG), LocaleCodes.NET_SERVER_MAINTENANCE_POP_BTN1, 0, callback);
		}

		public static void OpenDuplicateLoginPopup(Popup.OnResultCallback callback)
		{
			Notice(LocaleCodes.DUPLICATE_LOGIN_POP_ICON, LocaleCodes.DUPLICATE_LOGIN_POP_TITLE, S(LocaleCodes.DUPLICATE_LOGIN_POP_MSG), LocaleCodes.DUPLICATE_LOGIN_POP_BTN1, 0, callback);
		}

		public static void OpenAssetDataUpdatedPopup(Popup.OnResultCallback callback)
		{
			Notice(LocaleCodes.NET_ASSET_UPDATE_POP_ICON, LocaleCodes.NET_ASSET_UPDATE_POP_TITLE, S(LocaleCodes.NET_ASSET_UPDATE_POP_MSG), LocaleCodes.NET_ASSET_UPDATE_POP_BTN1, 0, callback);
		}

		/// <summary>The installed client is too old to go on; the game quits.</summary>
		public static void OpenClientUpdatedPopup()
		{
			// There is only one button, and pressing it always quits.
			Notice(LocaleCodes.NET_SERVER_UPDATE_POP_ICON, LocaleCodes.NET_SERVER_UPDATE_POP_TITLE, S(LocaleCodes.NET_SERVER_UPDATE_POP_MSG), LocaleCodes.NET_SERVER_UPDATE_POP_BTN1, 0,
				(pop, btn) => SystemControl.Quit());
		}

		public static void OpenSystemErrorPopup(string message)
		{
			// Whatever the message, closing this notice resets the game.
			Notice(LocaleCodes.NET_FAILED_POP_ICON, LocaleCodes.NET_FAILED_POP_TITLE, message, LocaleCodes.NET_FAILED_POP_BTN3, 0, (pop, btn) => SystemControl.Reset());
		}

		/// <summary>Untranslated developer notice.</summary>
		public static void OpenDebugPopup(string title, string message, string location, Popup.OnResultCallback callback)
		{
			var p = new Popup.Params();
			p.title = title;
			// The location is appended on a second line under the message.
			p.message = string.Format("{0}\n{1}", message, location);
			p.btnOkText = "OK";
			Popup.Open("Popup_Notice_1Btn", p, callback);
		}

		public static void OpenWebBrowser(string url, int type, bool isInApp)
		{
			if (isInApp) WebViewControl.Show(url);
			else Application.OpenURL(url);
		}

		// Download
		public static void OpenDownloadFailedPopup(Popup.OnResultCallback callback)
		{
			Notice(LocaleCodes.NET_DOWNLOAD_FAILED_POP_ICON, LocaleCodes.NET_DOWNLOAD_FAILED_POP_TITLE, S(LocaleCodes.NET_DOWNLOAD_FAILED_POP_MSG), LocaleCodes.NET_DOWNLOAD_FAILED_POP_BTN1, LocaleCodes.NET_DOWNLOAD_FAILED_POP_BTN2, callback);
		}

		public static void OpenDownloadByDataWarningPopup(Popup.OnResultCallback callback)
		{
			Notice(LocaleCodes.NET_DOWNLOAD_DATA_WARNING_POP_ICON, LocaleCodes.NET_DOWNLOAD_DATA_WARNING_POP_TITLE, S(LocaleCodes.NET_DOWNLOAD_DATA_WARNING_POP_MSG), LocaleCodes.NET_DOWNLOAD_DATA_WARNING_POP_BTN1, LocaleCodes.NET_DOWNLOAD_DATA_WARNING_POP_BTN2, callback);
		}

		/// <summary>The same warning; its cancel button reads as going to the Wi-Fi settings.</summary>
		public static void OpenDownloadByDataWarningPopup_WithSetupWifi(Popup.OnResultCallback callback)
		{
			Notice(LocaleCodes.NET_DOWNLOAD_DATA_WARNING_POP_ICON, LocaleCodes.NET_DOWNLOAD_DATA_WARNING_POP_TITLE, S(LocaleCodes.NET_DOWNLOAD_DATA_WARNING_POP_MSG), LocaleCodes.NET_DOWNLOAD_DATA_WARNING_POP_BTN1, LocaleCodes.NET_DOWNLOAD_DATA_WARNING_POP_BTN3, callback);
		}

		// Store
		public static void OpenBuySucceedPopup(Action callback)
		{
			Notice(LocaleCodes.SUCCEED_BUY_POP_ICON, LocaleCodes.SUCCEED_BUY_POP_TITLE, S(LocaleCodes.SUCCEED_BUY_POP_MSG), LocaleCodes.SUCCEED_BUY_POP_BTN1, 0, Then(callback));
		}

		static void OpenBuyFailed(int msg, Action callback)
		{
			Notice(LocaleCodes.FAILED_BUY_POP_ICON, LocaleCodes.FAILED_BUY_POP_TITLE, S(msg), LocaleCodes.FAILED_BUY_POP_BTN1, 0, Then(callback));
		}

		/// <summary>
		/// These four failures share one notice and differ only in the message code.
		/// </summary>
		public static void OpenCashShortagePopup(Action callback) { OpenBuyFailed(LocaleCodes.FAILED_BUY_POP_MSG_DIAMONDS, callback); }
		public static void OpenGoldShortagePopup(Action callback) { OpenBuyFailed(LocaleCodes.FAILED_BUY_POP_MSG_GOLDS, callback); }
		public static void OpenBuyFailedByInvenFullPopup(Action callback) { OpenBuyFailed(LocaleCodes.FAILED_BUY_POP_MSG_INVEN_FULL, callback); }
		public static void OpenBuyFailedByMaxCardInvenExpandPopup(Action callback) { OpenBuyFailed(LocaleCodes.FAILED_BUY_POP_MSG_INVEN_EXPAND_OVER, callback); }

		public static void OpenBuyFailedByCanceledPopup(Action callback)
		{
			Notice(LocaleCodes.BUY_CANCEL_POP_ICON, LocaleCodes.BUY_CANCEL_POP_TITLE, S(LocaleCodes.BUY_CANCEL_POP_MSG), LocaleCodes.BUY_CANCEL_POP_BTN1, 0, Then(callback));
		}

		public static void OpenBuyFailedByIAPMarketPopup(Action callback)
		{
			OpenBuyFailedByIAPMarketWithMessagePopup(S(LocaleCodes.FAILED_BUY_MARKET_COMMON_MSG1), callback);
		}

		public static void OpenBuyFailedByIAPMarketWithMessagePopup(string message, Action callback)
		{
			Notice(LocaleCodes.FAILED_BUY_MARKET_COMMON_ICON, LocaleCodes.FAILED_BUY_MARKET_COMMON_TITLE, message, LocaleCodes.FAILED_BUY_MARKET_COMMON_BTN1, 0, Then(callback));
		}

		public static void OpenBuyFailedByExceptPopup(Action callback)
		{
			Notice(LocaleCodes.FAILED_BUY_CASH_POP_ICON, LocaleCodes.FAILED_BUY_CASH_POP_TITLE, S(LocaleCodes.FAILED_BUY_CASH_POP_MSG), LocaleCodes.FAILED_BUY_CASH_POP_BTN1, 0, Then(callback));
		}

		/// <summary>The item was already bought; a restart gives it.</summary>
		public static void OpenRestartWithAlreadyPurchase()
		{
			Notice(LocaleCodes.FAILED_BUY_CASH_POP_ICON, LocaleCodes.FAILED_BUY_CASH_POP_TITLE, S(LocaleCodes.FAILED_BUY_CASH_POP_MSG_ALREADY), LocaleCodes.FAILED_BUY_CASH_POP_BTN1, 0,
				(pop, btn) => SystemControl.Reset());
		}

		public static void OpenIapRetryPopup(Popup.OnResultCallback callback)
		{
			Notice(LocaleCodes.NET_IAP_RETRY_POP_ICON, LocaleCodes.NET_IAP_RETRY_POP_TITLE, S(LocaleCodes.NET_IAP_RETRY_POP_MSG1), LocaleCodes.NET_IAP_RETRY_POP_BTN1, LocaleCodes.NET_IAP_RETRY_POP_BTN2, callback);
		}

		// Account
		/// <summary>After a login the game restarts to load the account's data.</summary>
		public static void OpenRestartWithSyncPopup()
		{
			Notice(LocaleCodes.NET_RESTART_POP_ICON, LocaleCodes.NET_RESTART_POP_TITLE, S(LocaleCodes.NET_RESTART_POP_MSG1), LocaleCodes.NET_RESTART_POP_BTN1, 0,
				(pop, btn) => SystemControl.Reset());
		}

		public static void OpenLoginFailedPopup(Action callback)
		{
			Notice(LocaleCodes.FAILED_LOGIN_POP_ICON, LocaleCodes.LOGIN_POP_TITLE, S(LocaleCodes.FAILED_LOGIN_POP_MSG), LocaleCodes.FAILED_LOGIN_POP_BTN1, 0, Then(callback));
		}

		public static void OpenLoginServerErrorPopup(Action callback)
		{
			Notice(LocaleCodes.FAILED_LOGIN_POP_ICON, LocaleCodes.LOGIN_POP_TITLE, S(LocaleCodes.FAILED_GETDATA_POP_MSG), LocaleCodes.FAILED_LOGIN_POP_BTN1, 0, Then(callback));
		}

		public static void OpenLogoutPopup(Action<bool> callback)
		{
			// The callback receives true only for OK. Any other button gives false.
			Notice(LocaleCodes.LOGOUT_POP_ICON, LocaleCodes.LOGOUT_POP_TITLE, S(LocaleCodes.LOGOUT_POP_MSG), LocaleCodes.LOGOUT_POP_BTN1, LocaleCodes.LOGOUT_POP_BTN2,
				(pop, btn) => { if (null != callback) callback(btn.isOk); });
		}

		public static void OpenChangeEmailSucceedPopup(Action callback)
		{
			Notice(LocaleCodes.SUCCEED_EMAIL_POP_ICON, LocaleCodes.CHANGE_EMAIL_POP_TITLE, S(LocaleCodes.SUCCEED_EMAIL_POP_MSG), LocaleCodes.SUCCEED_EMAIL_POP_BTN1, 0, Then(callback));
		}

		public static void OpenChangeEmailInvalidEmailPopup(Action callback)
		{
			Notice(LocaleCodes.FAILED_EMAIL_POP_ICON, LocaleCodes.CHANGE_EMAIL_POP_TITLE, S(LocaleCodes.VERIFY_TEXT_EMAIL_NOT_VALID), LocaleCodes.FAILED_EMAIL_POP_BTN1, 0, Then(callback));
		}

		public static void OpenChangeEmailInvalidPasswordPopup(Action callback)
		{
			Notice(LocaleCodes.FAILED_EMAIL_POP_ICON, LocaleCodes.CHANGE_EMAIL_POP_TITLE, S(LocaleCodes.FAILED_EMAIL_POP_MSG_INCORRECT), LocaleCodes.FAILED_EMAIL_POP_BTN1, 0, Then(callback));
		}

		public static void OpenChangeEmailDuplicatedPopup(string email, Action callback)
		{
			// The address is substituted with Replace instead of string.Format, so other braces in
			// the localized text, or in the address, cannot throw a FormatException. A null
			// address removes the placeholder.
			Notice(LocaleCodes.FAILED_EMAIL_POP_ICON, LocaleCodes.CHANGE_EMAIL_POP_TITLE, S(LocaleCodes.FAILED_EMAIL_POP_MSG_EXISTS).Replace("{0}", email), LocaleCodes.FAILED_EMAIL_POP_BTN1, 0, Then(callback));
		}

		public static void OpenChangePasswordSucceedPopup(Action callback)
		{
			Notice(LocaleCodes.SUCCEED_PASSWORD_POP_ICON, LocaleCodes.CHANGE_PASSWORD_POP_TITLE, S(LocaleCodes.SUCCEED_PASSWORD_POP_MSG), LocaleCodes.SUCCEED_PASSWORD_POP_BTN1, 0, Then(callback));
		}

		public static void OpenChangePasswordFailedPopup(Action callback)
		{
			Notice(LocaleCodes.FAILED_PASSWORD_POP_ICON, LocaleCodes.CHANGE_PASSWORD_POP_TITLE, S(LocaleCodes.FAILED_PASSWORD_POP_MSG), LocaleCodes.FAILED_PASSWORD_POP_BTN1, 0, Then(callback));
		}

		public static void OpenChangeNicknameDuplicatedPopup(string nickname, Action callback)
		{
			Notice(LocaleCodes.FAILED_NICKNAME_POP_ICON, LocaleCodes.FAILED_NICKNAME_POP_TITLE, S(LocaleCodes.FAILED_NICKNAME_POP_MSG_EXISTS).Replace("{0}", nickname), LocaleCodes.FAILED_NICKNAME_POP_BTN1, 0, Then(callback));
		}

		public static void OpenChangeNicknameBadPopup(Action callback)
		{
			Notice(LocaleCodes.FAILED_NICKNAME_POP_ICON, LocaleCodes.FAILED_NICKNAME_POP_TITLE, S(LocaleCodes.FAILED_NICKNAME_POP_MSG_BAD), LocaleCodes.FAILED_NICKNAME_POP_BTN1, 0, Then(callback));
		}
		#endregion

		#region View data
		/// <summary>
		/// A card's face at the given size. Without a card the artist's empty face is shown, and
		/// without either the placeholder photo.
		/// </summary>
		public static CardObject.Params GetCardViewData(CardControl.SIZE size, InventoryControl.CardItem cardItem, ArtistControl.Data artist = null, CardObject.Params shared = null)
		{
			var p = shared ?? new CardObject.Params();
			bool small = CardControl.SIZE.Small == size;
			// There are three cases: an owned card, an empty slot of a known artist, and nothing
			// at all, which gets only the null texture.
			if (null == cardItem || null == cardItem.Card)
			{
				if (null == artist)
				{
					p.nullTexture = CardControl.NullTexture;
					return p;
				}
				p.photoPath = small ? artist.SmallEmptyImageDownloadPath : artist.LargeEmptyImageDownloadPath;
				p.tierTexture = small ? CardControl.EmptySmallTierTexture : CardControl.EmptyLargeTierTexture;
				p.artistPath = artist.NameImageDownloadPath;
				return p;
			}
			var card = cardItem.Card;
			p.photoPath = small ? card.SmallImageDownloadPath : card.LargeImageDownloadPath;
			var tiers = small ? CardControl.SmallTierTextures : CardControl.LargeTierTextures;
			Texture2D tier;
			// A grade without a tier texture leaves tierTexture as it was.
			if (null != tiers && tiers.TryGetValue(cardItem.Grade, out tier)) p.tierTexture = tier;
			p.isRCard = cardItem.IsRCard;
			p.useGlow = cardItem.IsGlow;
			p.useReflection = cardItem.IsReflection;
			p.level = cardItem.Level;
			// Level textures are only requested once the table for this size is loaded.
			if (null != (small ? CardControl.SmallLevelTextures : CardControl.LargeLevelTextures))
				p.levelTextures = small ? CardControl.GetSmallLevelTextures(cardItem.IsRCard, cardItem.Grade) : CardControl.GetLargeLevelTextures(cardItem.IsRCard, cardItem.Grade);
			p.emblemPath = ToEmblemPath(card.GroupCode);
			if (null != card.Theme) p.themePath = small ? card.Theme.SmallNameImageDownloadPath : card.Theme.LargeNameImageDownloadPath;
			if (null != card.Artist) p.artistPath = card.Artist.NameImageDownloadPath;
			return p;
		}

		/// <summary>A music's album, names and the stars won on the selected difficulty.</summary>
		public static MusicObject.Params GetMusicObjectViewData(MusicControl.Data md, MusicObject.Params shared = null)
		{
			var p = shared ?? new MusicObject.Params();
			p.albumPath = md.AlbumImageDownloadPath;
			p.bgColor = md.AlbumColorBg;
			p.fontColor = md.AlbumColorFont;
			p.musicName = md.MusicName;
			p.groupName = md.DisplayGroupName;
			// The difficulty and star count come from the current selection in GameControl, not
			// from md.
			p.difficult = (int)GameControl.SelectedDifficult;
			p.starCount = GameControl.GetMusicStarCount(md.Code, GameControl.SelectedDifficult);
			p.memberGrade = (int)md.MusicType;
			return p;
		}

		/// <summary>Score and energy of a card; an R-card's score bar shows its place within its tier.</summary>
		public static CardInfoAbility.Params GetAbilityInfoViewData(InventoryControl.CardItem cardItem)
		{
			// Without a card there is no ability view. Callers get null.
			if (null == cardItem) return null;
			var p = new CardInfoAbility.Params();
			p.isRCard = cardItem.IsRCard;
			p.score = cardItem.Score;
			p.energy = cardItem.Energy;
			p.maxCardScore = InventoryControl.MaxCardScore;
			p.maxCardEnergy = InventoryControl.MaxCardEnergy;
			// The bar is only computed for R-cards and only with a positive range, which keeps the
			// division away from zero.
			if (p.isRCard && 0 < InventoryControl.MaxRCardTierRange)
			{
				p.barValue = InventoryControl.ModRCardTierValue(InventoryControl.ScoreRCard(p.score)) / InventoryControl.MaxRCardTierRange;
				p.scoreColor = InventoryControl.ScoreRCardTier(p.score);
			}
			return p;
		}

		public static CardInfoTheme.Params GetThemeInfoViewData(InventoryControl.CardItem cardItem)
		{
			if (null == cardItem || null == cardItem.Card) return null;
			var p = new CardInfoTheme.Params();
			var group = InventoryControl.FindToGroupItem(cardItem.Card.GroupCode);
			p.memberCount = null != group ? group.Group.MemberCount : 0;
			p.themeValues = InventoryControl.ThemeAbilityValues.ToArray();
			p.themeLevel = cardItem.ThemeLevel;
			p.isRCard = cardItem.IsRCard;
			return p;
		}

		/// <summary>One result row; the score counts up with progress and the gauge is relative to the best score.</summary>
		public static ResultObject.Params GetResultViewData(GameControl.CardScore cardScore, long maxScore, bool isBest, float progress, ResultObject.Params shared = null)
		{
			var p = shared ?? new ResultObject.Params();
			p.cardParam = GetCardViewData(CardControl.SIZE.Small, cardScore.CardItem, cardScore.ArtistData);
			p.isLeader = isBest;
			var card = null != cardScore.CardItem ? cardScore.CardItem.Card : null;
			// A missing card or a card without a theme shows the localized "no theme" text.
			p.themeName = null != card && null != card.Theme ? card.Theme.Name : S(LocaleCodes.RESULT_TEXT_NO_THEME);
			p.artistName = null != cardScore.ArtistData ? cardScore.ArtistData.Name : string.Empty;
			// Progress is clamped to 0..1, so the row stops at the full score. For example, a
			// score of 12000 at progress 0.25 shows 3000.
			p.score = (int)(cardScore.Score * Mathf.Clamp01(progress));
			// The rate uses the counted-up score, so the gauge grows with it: 3000 / 12000 = 0.25.
			// A maxScore of zero or less gives 0.
			p.rate = 0 < maxScore ? (float)p.score / maxScore : 0f;
			return p;
		}

		public static RankingObject.Params GetLeagueRankingObjectViewData(IRanking ranking, RankingObject.Params shared = null)
		{
			return GetRankingObjectViewData(ranking, null != ranking ? ranking.Rank : 0, shared);
		}

		public static RankingObject.Params GetLeagueRankingObjectViewData(RankingPanel.RANKING_TYPE type, int rank, RankingObject.Params shared = null)
		{
			// Any type other than Daily reads the weekly league. A rank Find does not know arrives
			// here as null and shows as an empty place.
			IRanking ranking = RankingPanel.RANKING_TYPE.Daily == type ? (IRanking)LeagueDailyControl.Find(rank) : LeagueWeeklyControl.Find(rank);
			return GetRankingObjectViewData(ranking, rank, shared);
		}

		public static RankingObject.Params GetMusicRankingObjectViewData(MusicRankingControl.Ranking ranking, MusicRankingControl.Data data, RankingObject.Params shared = null)
		{
			return GetRankingObjectViewData(ranking, null != ranking ? ranking.Rank : 0, shared);
		}

		/// <summary>An empty place (no ranker, or one without a user) shows the "no user" texts.</summary>
		static RankingObject.Params GetRankingObjectViewData(IRanking r, long rank, RankingObject.Params shared)
		{
			var p = shared ?? new RankingObject.Params();
			// A ranker counts as a user only when it has a User. Every field below falls back to
			// the "no user" look otherwise.
			bool isUser = null != r && null != r.User;
			p.isMe = isUser && r.IsMe;
			p.rank = rank;
			// -1 is passed for a missing ranker, so the emblem and face use their empty textures
			// unless Find resolves it.
			p.emblemPath = ToEmblemPath(isUser ? r.EmblemGroupCode : (short)-1);
			p.profilePath = ToProfilePath(isUser ? r.ProfileArtistCode : (short)-1);
			p.isMark = isUser && r.IsSuper;
			p.nickname = isUser ? r.Name : S(LocaleCodes.RECORD_TEXT_NO_USER);
			// A score of zero or below shows "no record" even for a real user.
			p.isNumberScore = isUser && 0 < r.Score;
			p.score = p.isNumberScore ? r.Score.ToCommaSeparatedString() : S(LocaleCodes.RECORD_TEXT_NO_RECORD);
			p.cardParams = GetCardViewData(CardControl.SIZE.Small, isUser ? r.CardItem : null);
			return p;
		}

		public static RankingPanel.RewardData GetDailyRankReward(LeagueDailyRewardControl.Data data)
		{
			return ToRewardData(data.ItemType, data.Quantity);
		}

		public static RankingPanel.RewardData GetWeeklyRankReward(LeagueWeeklyRewardControl.Data data)
		{
			return ToRewardData(data.ItemType, data.Quantity);
		}

		static RankingPanel.RewardData ToRewardData(ItemCategory item, int count)
		{
			var p = new RankingPanel.RewardData();
			p.count = count;
			// Diamonds map to Cash and headphones to Ticket. Every other item category is shown as
			// Gold.
			p.rewardType = ItemCategory.DIAMOND == item ? RankingPanel.REWARD_TYPE.Cash : ItemCategory.HEADPHONE == item ? RankingPanel.REWARD_TYPE.Ticket : RankingPanel.REWARD_TYPE.Gold;
			return p;
		}
		#endregion
	}
}
