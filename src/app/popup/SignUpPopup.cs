using System;
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.popup
{
	/// <summary>
	/// Turns the guest account into a member with an email and a password (LoginControl.ChangeAuth).
	/// On success loginCallback runs and the popup closes with Ok; a rejected address reopens it.
	/// </summary>
	public class SignUpPopup : Popup
	{
		public static Color LabelColorGrey = SSColor.Convert(130, 130, 130);
		public static Color LabelColorInvalid = SSColor.RGB_255_0_70;

		public new class Params : Popup.Params
		{
			public Action loginCallback;
		}

		public UIInput EmailInput;
		public UILabel EmailHeader;
		public UIInput PWInput;
		public UILabel PWHeader;
		public UIInput PWReInput;
		public UILabel PWReHeader;
		public UILabel Verify;
		public CommonButton BtnSignUp;

		protected override void OnAwake()
		{
			// Every handler added here is removed in OnDestroy. The two lists must stay in step.
			EmailInput.onUpdateLabel += OnUpdateValidation;
			PWInput.onUpdateLabel += OnUpdateValidation;
			PWReInput.onUpdateLabel += OnUpdateValidation;
		}

		private void OnDestroy()
		{
			EmailInput.onUpdateLabel -= OnUpdateValidation;
			PWInput.onUpdateLabel -= OnUpdateValidation;
			PWReInput.onUpdateLabel -= OnUpdateValidation;
		}

		protected override void OnBuild()
		{
			base.OnBuild();
			// The fields are emptied on every build and the button stays off until
			// OnUpdateValidation passes.
			EmailInput.text = PWInput.text = PWReInput.text = string.Empty;
			EmailHeader.text = LocaleControl.GetString(LocaleCodes.SIGN_UP_INPUT_POP_EMAIL_HEADER);
			PWHeader.text = LocaleControl.GetString(LocaleCodes.SIGN_UP_INPUT_POP_PASSWORD_HEADER);
			PWReHeader.text = LocaleControl.GetString(LocaleCodes.SIGN_UP_INPUT_POP_RETYPE_PASSWORD_HEADER);
			Verify.text = string.Empty;
			BtnSignUp.Text = LocaleControl.GetString(LocaleCodes.SIGN_UP_INPUT_POP_BTN);
			BtnSignUp.IsEnable = false;
		}

		private void OnUpdateValidation(UILabel lb)
		{
			// The colors are reset first because only one field, the first failing check, is
			// marked. The order is email, then password length, then retype.
			EmailHeader.color = PWHeader.color = PWReHeader.color = LabelColorGrey;
			string verify = string.Empty;
			if (!string.IsNullOrEmpty(EmailInput.text) && !EmailInput.text.IsValidEmail())
			{
				verify = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_EMAIL_NOT_VALID);
				EmailHeader.color = LabelColorInvalid;
			}
			else if (!string.IsNullOrEmpty(PWInput.text) && !MUtilString.IsValidLengthEx(PWInput.text, LoginControl.PasswordMinLength, LoginControl.PasswordMaxLength))
			{
				verify = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_PASSWORD_LENGTH_NOT_VALID);
				PWHeader.color = LabelColorInvalid;
			}
			else if (!string.IsNullOrEmpty(PWReInput.text) && PWReInput.text != PWInput.text)
			{
				verify = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_PASSWORD_NOT_MATCH);
				PWReHeader.color = LabelColorInvalid;
			}
			Verify.text = verify;
			// An empty field shows no message but keeps the button off. Because the retype must
			// equal a non-empty password, all three fields must be filled.
			BtnSignUp.IsEnable = string.IsNullOrEmpty(verify) && !string.IsNullOrEmpty(EmailInput.text) && !string.IsNullOrEmpty(PWInput.text) && PWReInput.text == PWInput.text;
		}

		private void OnSignUp(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			// The input is read before Hide, while the popup still holds what was typed.
			string email = EmailInput.text;
			string password = PWInput.text;
			Hide();
			LoadingIndicator.Active();
			LoginControl.ChangeAuth(AuthProvider.SSNET, email, password, (result) =>
			{
				LoadingIndicator.Complete();
				// The callback is optional. It is skipped when the stored params are not
				// SignUpPopup.Params.
				var param = ParamBuffer as Params;
				var p = new Popup.Params();
				switch (result)
				{
					case LoginControl.CHANGE_RESULT.Ok:
						if (null != param && null != param.loginCallback) param.loginCallback();
						Ok();
						return;
					case LoginControl.CHANGE_RESULT.Duplicated:
						p.icon = LocaleControl.GetString(LocaleCodes.SIGN_UP_POP_DUPLICATE_ICON);
						p.title = LocaleControl.GetString(LocaleCodes.SIGN_UP_POP_DUPLICATE_TITLE);
						p.message = LocaleControl.GetString(LocaleCodes.SIGN_UP_POP_DUPLICATE_MSG);
						p.btnOkText = LocaleControl.GetString(LocaleCodes.SIGN_UP_POP_DUPLICATE_BTN1);
						break;
					default:
						p.icon = LocaleControl.GetString(LocaleCodes.SIGN_UP_FAIL_POP_ICON);
						p.title = LocaleControl.GetString(LocaleCodes.SIGN_UP_FAIL_POP_TITLE);
						p.message = LocaleControl.GetString(LocaleCodes.SIGN_UP_FAIL_POP_MSG1);
						p.btnOkText = LocaleControl.GetString(LocaleCodes.SIGN_UP_FAIL_POP_BTN1);
						break;
				}
				Popup.Open("Popup_Notice_1Btn", p, (pop, btn) =>
				{
					// Once the failure notice closes, this popup comes back with the email kept
					// and both password fields emptied.
					Show();
					PWInput.text = PWReInput.text = string.Empty;
				});
			});
		}
	}
}
