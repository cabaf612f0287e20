/*
 * Lets the player change their nickname and profile star from one popup, which hides itself while
 * sub-popups are open and shows itself again when a flow ends. The nickname path is OpenNamePopup,
 * then ValidateNickName on the server, then OpenConfirmPopup, then PurchaseNickName.
 * PurchaseNickName spends a free change ticket or diamonds, or sends the player to the cash shop,
 * and ChangeNickName then calls the server and refreshes. A duplicate or bad name from either
 * server call reopens the name input with the rejected text. The profile path goes through the
 * public static OpenSelectStarPopup, and OnSelectStar reports the server result.
 */
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.popup
{
	using ApiExceptControl = control.ApiExceptControl;
	using UserControl = control.contents.UserControl;
	using ArtistControl = control.contents.ArtistControl;
	using DiamondStoreControl = control.contents.DiamondStoreControl;
	using LoginControl = control.LoginControl;
	using AssetControl = control.AssetControl;
	using ViewControl = control.ViewControl;
	using TutorialControl = control.contents.TutorialControl;
	using LocaleControl = control.LocaleControl;
	using Profile = view.Profile;
	using CommonButton = view.CommonButton;
	using LoadingIndicator = view.LoadingIndicator;
	using System;

	public class EditPopup : Popup
	{
		public delegate void OnSelectPhoto(ArtistControl.Data selected);

		public class Params : Popup.Params
		{
			public string btnNameText;
			public string btnProfileText;
		}

		public UICache NameBase;
		public UILabel NameLabel;
		public UICache ProfileBase;
		public Profile Profile;
		public UILabel BtnNameLabel;
		public UILabel BtnProfileLabel;

		protected override void OnBuild()
		{
			Refresh();
		}

		private void Refresh()
		{
			var param = (Params)ParamBuffer;
			// Name
			this.NameLabel.text = UserControl.Nickname;

			// Photo
			short code = -1;
			// code stays -1 when the user is not opened or has no profile artist, and
			// ToProfilePath receives -1 in those cases.
			if (UserControl.IsOpened)
			{
				if (UserControl.ProfileArtist != null) code = UserControl.ProfileArtist.Code;
				else code = -1;
			}

			Profile.UpdateFace(ViewControl.ToProfilePath(code));

			// Button Txt
			BtnNameLabel.text = param.btnNameText;
			BtnProfileLabel.text = param.btnProfileText;
		}


		// 닉네임 터치
		private void OnNameClick(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			this.OpenNamePopup(UserControl.Nickname, true);
		}

		private void OpenNamePopup(string firstName, bool isAutoClear)
		{
			// Hides this popup first; the cancel branch below and the later success, rejection and
			// shop paths call Show to bring it back.
			this.Hide();
			// Pop
			var inputPop = (InputPopup)Popup.Get("Popup_Input_2Btn");
			// The verify label is cleared and OK disabled before opening, so nothing shows and OK
			// cannot be pressed until the update callback has checked the text.
			var verify = inputPop.transform.Find("input/text_verify").GetComponent<UILabel>();
			verify.text = string.Empty;
			inputPop.BtnOkAsCommon.IsEnable = false;
			InputPopup.Params param = new InputPopup.Params();
			param.icon = LocaleControl.GetString(LocaleCodes.EDIT_NICKNAME_POP_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.EDIT_NICKNAME_POP_TITLE);
			param.message = LocaleControl.GetString(LocaleCodes.EDIT_NICKNAME_POP_MSG);
			param.useVerify = true;
			// With at least one free change ticket the OK text is the plain change label,
			// otherwise the buy label, matching the cost check in PurchaseNickName.
			if (0 < UserControl.NicknameChanger) param.btnOkText = LocaleControl.GetString(LocaleCodes.EDIT_NICKNAME_POP_BTN1);
			else                                  param.btnOkText = LocaleControl.GetString(LocaleCodes.EDIT_NICKNAME_POP_BTN_BUY);
			param.btnCancelText = LocaleControl.GetString(LocaleCodes.EDIT_NICKNAME_POP_BTN2);
			// isAutoClear is true on the first open and false when reopening after a rejection;
			// inputDefault holds the name to show.
			param.isAutoTextClear = new bool[] { isAutoClear };
			param.inputDefault = new string[] { firstName };
			// Checks run in order and the first failure wins: empty, then length between
			// NicknameMinLength and NicknameMaxLength, then any space. Only text passing all three
			// enables OK.
			param.updateLabelCallback = new UIInput.OnUpdateLabel[] { (UILabel lb) => {
				int min = LoginControl.NicknameMinLength;
				int max = LoginControl.NicknameMaxLength;
				if (string.IsNullOrEmpty(inputPop.Input[0].text)) {
					verify.text = string.Empty;
					inputPop.BtnOkAsCommon.IsEnable = false;
				} else if (!MUtilString.IsValidLengthEx(inputPop.Input[0].text, min, max)) {
					verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_NICKNAME_LENGTH_NOT_VALID);
					inputPop.BtnOkAsCommon.IsEnable = false;
				} else if (inputPop.Input[0].text.Contains(" ")) {
					verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_NICKNAME_NOT_VALID);
					inputPop.BtnOkAsCommon.IsEnable = false;
				} else {
					verify.text = string.Empty;
					inputPop.BtnOkAsCommon.IsEnable = true;
				}
			}};

			inputPop.Open(param, (pop, btn) =>
			{
				if (btn.isOk) {
					var name = inputPop.Input[0].text;
					this.ValidateNickName(name);
				} else {
					this.Show();
				}
			});
		}

		//닉네임 변경
		private void ValidateNickName(string name)
		{
			LoadingIndicator.Active();
			UserControl.ValidNickname(name, (result) =>
			{
				LoadingIndicator.Complete();
				// Ok moves on to confirmation. Duplicated and BadNickname show their message, then
				// reopen the name input with the rejected name. NotLogin, Except and any other
				// result go to ApiExceptControl.Except(0) without showing this popup again.
				switch (result) {
					case control.contents.UserControl.VALID_NICKNNAME_RESULT.Ok:
						this.OpenConfirmPopup(name);
						break;

					case control.contents.UserControl.VALID_NICKNNAME_RESULT.Duplicated:
					case control.contents.UserControl.VALID_NICKNNAME_RESULT.BadNickname:
						System.Action callback = () => { OpenNamePopup(name, false); };
						switch (result) {
							case control.contents.UserControl.VALID_NICKNNAME_RESULT.Duplicated:
								ViewControl.OpenChangeNicknameDuplicatedPopup(name, callback);
								break;

							case control.contents.UserControl.VALID_NICKNNAME_RESULT.BadNickname:
								ViewControl.OpenChangeNicknameBadPopup(callback);
								break;
						}
						break;

					case control.contents.UserControl.VALID_NICKNNAME_RESULT.NotLogin:
					case control.contents.UserControl.VALID_NICKNNAME_RESULT.Except:
					default:
						ApiExceptControl.Except(0);
						break;
				}
			});
		}

		private void OpenConfirmPopup(string name)
		{
			// PopUp
			Popup.Params param = new Params();
			param.icon = LocaleControl.GetString(LocaleCodes.EDIT_NICKNAME_POP_CONFIRM_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.EDIT_NICKNAME_POP_CONFIRM_TITLE);
			param.messageList = new string[] { LocaleControl.GetString(LocaleCodes.EDIT_NICKNAME_POP_CONFIRM_MSG1), name, LocaleControl.GetString(LocaleCodes.EDIT_NICKNAME_POP_CONFIRM_MSG2) };
			if (0 < UserControl.NicknameChanger) param.btnOkText = LocaleControl.GetString(LocaleCodes.EDIT_NICKNAME_POP_CONFIRM_BTN1);
			else                                  param.btnOkText = LocaleControl.GetString(LocaleCodes.EDIT_NICKNAME_POP_CONFIRM_BTN_BUY);
			param.btnCancelText = LocaleControl.GetString(LocaleCodes.EDIT_NICKNAME_POP_CONFIRM_BTN2);
			Popup.Open("Popup_Notice_2Btn_3Msg", param, (popup, btn) =>
			{
				if (btn.isOk) {
					this.PurchaseNickName(name);
				} else {
					this.Show();
				}
			});
		}
		/// <summary>
		/// 닉네임 변경 비용 체크
		/// </summary>
		private void PurchaseNickName(string name)
		{
			// A free ticket is checked before diamonds, so a player with both uses the ticket.
			// When diamonds are short the shop opens instead, and closing it only shows this popup
			// again without retrying the change.
			if (0 < UserControl.NicknameChanger) {
				//무료 변경 티켓 보유
				ChangeNickName(name);
			} else if (UserControl.NicknameChangeDiamondCost <= UserControl.Diamond) {
				//다이아 충분
				ChangeNickName(name);
			} else {
				//다이아 부족
				ViewControl.OpenCashShortagePopup(() =>
				{
					// 미리 전송에 대한 이미지 에셋을 설정합니다.
					var paths = new List<WWWFile.DownloadPath>();
					// Every displayed shop product image is preloaded before the shop opens, with
					// the loading indicator covering the wait.
					for (int i = 0; i < DiamondStoreControl.DisplayList.Count; i++) {
						var data = DiamondStoreControl.DisplayList[i];
						AssetControl.AddPathSafe(paths, data.ProductImageDownloadPath);
					}
					// 로딩 인디게이터를 시작합니다.
					LoadingIndicator.Active();
					// 이미지 에셋을 로드합니다.
					AssetControl.PreloadTexture(paths, () =>
					{
						// 로딩 인디게이터를 종료합니다.
						LoadingIndicator.Complete();

						// 샵 팝업 파라미터를 설정합니다.
						var param = new ShopPopup.Params();
						param.icon = LocaleControl.GetString(LocaleCodes.SHOP_POP_ICON);
						param.title = LocaleControl.GetString(LocaleCodes.SHOP_POP_TITLE);
						param.type = ShopPopup.TYPE.Cash;
						// 샵 팝업을 엽니다.
						Popup.OpenByScene("Popup_Shop", param, (pop, btn) =>
						{
							this.Show();
						});
					});
				});
			}
		}
		/// <summary>
		/// 닉네임 변경
		/// </summary>
		private void ChangeNickName(string name)
		{
			// 로딩 인디게이터를 시작합니다.
			LoadingIndicator.Active();
			UserControl.ChangeNickname(name, (result) =>
			{
				// 로딩 인디게이터를 종료합니다.
				LoadingIndicator.Complete();

				// On success Refresh reloads the new nickname before showing; the failure cases
				// mirror ValidateNickName because the server can still reject the name here.
				switch (result) {
					case UserControl.CHANGE_NICKNNAME_RESULT.Ok:
						Refresh();
						this.Show();
						break;

					case UserControl.CHANGE_NICKNNAME_RESULT.Duplicated:
					case UserControl.CHANGE_NICKNNAME_RESULT.BadNickname:
						System.Action callback = () => { OpenNamePopup(name, false); };
						switch (result) {
							case UserControl.CHANGE_NICKNNAME_RESULT.Duplicated:
								ViewControl.OpenChangeNicknameDuplicatedPopup(name, callback);
								break;

							case UserControl.CHANGE_NICKNNAME_RESULT.BadNickname:
								ViewControl.OpenChangeNicknameBadPopup(callback);
								break;
						}
						break;

					case UserControl.CHANGE_NICKNNAME_RESULT.NotLogin:
					case UserControl.CHANGE_NICKNNAME_RESULT.Except:
					default:
						ApiExceptControl.Except(0);
						break;
				}
			});
		}

		private void OnProfileClick(GameObject go)
		{
			this.Hide();
			SoundFx.Play(AssetControl.SOUND_SELECT);
			// The popup is refreshed only when a non-null selection comes back, meaning the server
			// accepted the change; cancel or failure just shows it again.
			OpenSelectStarPopup(true, (sel) =>
			{
				if (sel != null) {
					Refresh();
				}
				this.Show();
			});
		}

		/// <summary>
		/// Builds a SelectPopup over the artists flagged IsProfileImage, preloads their first
		/// images, then opens the cancellable or the forced prefab. isCancellable also decides
		/// back-button locking and the restore item. The X button stays hidden until the tutorial
		/// is completed.
		/// </summary>
		public static void OpenSelectStarPopup(bool isCancellable, OnSelectPhoto selectCallback = null, Popup.OnResultCallback callback = null)
		{
			// 셀렉트 팝업 파라미터를 설정합니다.
			SelectPopup.Params param = new SelectPopup.Params();
			param.icon = LocaleControl.GetString(LocaleCodes.SELECT_PROFILE_POP_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.SELECT_PROFILE_POP_TITLE);
			param.message = LocaleControl.GetString(LocaleCodes.SELECT_PROFILE_POP_MSG);
			param.btnOkText = LocaleControl.GetString(LocaleCodes.SELECT_PROFILE_POP_BTN1);
			param.btnCancelText = LocaleControl.GetString(LocaleCodes.SELECT_PROFILE_POP_BTN2);
			if (!TutorialControl.IsCompleted) {
				param.useBtnX = false;
			} else {
				param.useBtnX = true;

			}
			if (!isCancellable) {
				param.backBtnLock = true;
			}

			// The two lists grow together, so popup item index i maps to artistDataList[i], while
			// the URL list is what the popup shows.
			var artistDataList = new List<ArtistControl.Data>();
			var dataList = new List<string>();
			foreach (var item in ArtistControl.Map) {
				var data = item.Value;
				if (!data.IsProfileImage) continue;
				artistDataList.Add(data);
				dataList.Add(WWWFile_DownloadPathExternalInterface.Url(data.ProfileImageDownloadPath));
			}
			param.items = dataList.ToArray();
			// selectedIdx becomes the index of the current profile URL in dataList. It stays -1
			// when there is no profile artist, its URL is empty or IndexOf finds no match;
			// oldIndex keeps that value for restore.
			int oldIndex = param.selectedIdx = -1;
			if (UserControl.ProfileArtist != null) {
				var url = WWWFile_DownloadPathExternalInterface.Url(UserControl.ProfileArtist.ProfileImageDownloadPath);
				if (!string.IsNullOrEmpty(url)) {
					oldIndex = param.selectedIdx = dataList.IndexOf(url);
				}
			}
			param.createItemCallback = (pop, idx, go) => {
				var tex = go.transform.FindChild("texture").GetComponent<UITexture>();
				tex.SetTexture(ViewControl.ToProfilePath(artistDataList[idx].Code));
			};
			// In cancellable mode the restore item is highlighted only while the choice equals the
			// original one; OK is enabled for any real index.
			param.selectCallback = (pop, idx, go) => {
				if (go) {
					go.transform.FindChild("selection").gameObject.SetActive(true);
				}
				if (isCancellable) {
					pop.ItemRestore.transform.Find("selection").gameObject.SetActive(idx == oldIndex);
				}
				pop.BtnOkAsCommon.IsEnable = (-1 != idx);
			};
			param.deselectCallback = (pop, idx, go) => {
				go.transform.FindChild("selection").gameObject.SetActive(false);
				pop.BtnOkAsCommon.IsEnable = (-1 != idx);
			};
			if (isCancellable) {
				param.useRestore = true;
				param.restoreCreateCallback = (pop, go) => {
					var tex = go.transform.FindChild("texture").GetComponent<UITexture>();
					short code = -1;
					if (UserControl.ProfileArtist != null && UserControl.IsOpened) {
						code = UserControl.ProfileArtist.Code;
					}
					tex.SetTexture(ViewControl.ToProfilePath(code));
				};
				param.restoreCallback = (pop, go) => {
					pop.SelectedIndex = oldIndex;
				};
			}

			var preloadPaths = new List<WWWFile.DownloadPath>();
			// Only the first 24 images are preloaded: with 30 profile artists, items 0 to 23 are
			// fetched here.
			var preloadCount = Mathf.Min(6 * 4, artistDataList.Count);
			for (int i = 0; i < preloadCount; i++) {
				AssetControl.AddPathSafe(preloadPaths, artistDataList[i].ProfileImageDownloadPath);
			}
			LoadingIndicator.Active();
			AssetControl.PreloadTexture(preloadPaths, () =>
			{
				LoadingIndicator.Complete();

				// 셀렉트 팝업을 엽니다.
				var selectPop = (SelectPopup)Popup.Get(isCancellable ? "Popup_Select_Star_2Btn" : "Popup_Select_Star_Force");
				// OK starts enabled only if a current selection was found, the same rule
				// selectCallback applies later.
				selectPop.transform.Find("drag/btn_ok").GetComponent<CommonButton>().IsEnable = (-1 != param.selectedIdx);
				selectPop.Open(param, (pop, btn) =>
				{
					if (btn.isOk) {
						var selIdx = ((SelectPopup)pop).SelectedIndex;
						var selData = artistDataList[selIdx];
						// On Select
						OnSelectPhoto onSelect = (select) =>
						{
							if (selectCallback != null) selectCallback(select);
							if (callback != null) callback(pop, btn);
						};
						// The callbacks fire once the server answers; on any result other than
						// success the selection passed is null.
						OnSelectStar(selIdx, selData, onSelect);
						// Tutorial sync starts right after the change request is sent, not after
						// its answer.
						if (!TutorialControl.IsCompleted) {
							TutorialControl.Synchronize();
						}
					} else {
						// Cancel reports null to selectCallback before calling the result
						// callback, in the same order as the OK path.
						if (selectCallback != null) selectCallback(null);
						if (callback != null) callback(pop, btn);
					}
				});
			});
		}

		/// <summary>
		/// The loading indicator started here is ended in the server callback whatever the result,
		/// before the callback runs.
		/// </summary>
		private static void OnSelectStar(int selectedIndex, ArtistControl.Data selectedData, OnSelectPhoto callback)
		{
			// 로딩 인디게이터를 시작합니다.
			LoadingIndicator.Active();
			UserControl.ChangeProfileArtist(selectedData, (result) =>
			{
				// 로딩 인디게이터를 종료합니다.
				LoadingIndicator.Complete();
				switch (result) {
					// Ok passes the selection; every other result passes null.
					case UserControl.CHANGE_PROFILE_RESULT.Ok:
						if (callback != null) callback(selectedData);
						break;

					default:
						if (callback != null) callback(null);
						break;
				}
			});
		}

	}
}
