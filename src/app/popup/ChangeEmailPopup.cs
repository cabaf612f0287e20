/*
 * Lets an SSNET account change its login email. OnBuild shows the current account code and clears
 * both inputs. OnUpdateValidation runs on every label update of either input and enables the
 * change button only for a valid email and a password of allowed length. OnChange hides the popup
 * and sends the request behind a loading indicator. Success opens a confirmation that leads to
 * OnComplete, and rejected input reopens this popup.
 */
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.type;
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.popup
{
	public class ChangeEmailPopup : Popup
	{
		public UILabel EmailOldHeader;
		public UILabel EmailOldText;
		public UIInput EmailInput;
		public UILabel EmailHeader;
		public UILabel EmailDummy;
		public UIInput PWInput;
		public UILabel PWHeader;
		public UILabel PWDummy;
		public UILabel Verify;
		public CommonButton BtnChange;

		/// <summary>
		/// Paired with the removals in OnDestroy, so the handler stays attached only for this
		/// object's lifetime.
		/// </summary>
		protected override void OnAwake()
		{
			EmailInput.onUpdateLabel += OnUpdateValidation;
			PWInput.onUpdateLabel += OnUpdateValidation;
		}

		private void OnDestroy()
		{
			EmailInput.onUpdateLabel -= OnUpdateValidation;
			PWInput.onUpdateLabel -= OnUpdateValidation;
		}

		protected override void OnBuild()
		{
			base.OnBuild();

			// Building for any other login provider throws, so the popup never shows for those
			// accounts.
			if (LoginControl.Auth != AuthProvider.SSNET)
			{
				throw new Exception("BAD LOGIC");
			}

			EmailOldHeader.text = LocaleControl.GetString(LocaleCodes.CHANGE_EMAIL_POP_TEXT_EMAIL_OLD_HEADER);
			EmailOldText.text = LoginControl.AccountCode;

			EmailInput.text = string.Empty;
			EmailHeader.text = LocaleControl.GetString(LocaleCodes.CHANGE_EMAIL_POP_TEXT_EMAIL_HEADER);
			EmailDummy.text = LocaleControl.GetString(LocaleCodes.EXAMPLE_TEXT_EMAIL);

			PWInput.text = string.Empty;
			PWHeader.text = LocaleControl.GetString(LocaleCodes.CHANGE_EMAIL_POP_TEXT_PASSWORD_HEADER);
			PWDummy.text = LocaleControl.GetString(LocaleCodes.EXAMPLE_TEXT_PASSWORD);

			Params param = (Params)ParamBuffer;
			BtnChange.Text = param.btnChangeText;
		}

		/// <summary>
		/// Headers are reset to grey first, so only the failing field is marked. Checks stop at the
		/// first problem in a fixed order: empty email (message cleared), email format, empty
		/// password (message cleared), then password length.
		/// </summary>
		private void OnUpdateValidation(UILabel lb)
		{
			EmailHeader.color = SignUpPopup.LabelColorGrey;
			PWHeader.color = SignUpPopup.LabelColorGrey;

			if (string.IsNullOrEmpty(EmailInput.text) == true)
			{
				Verify.text = string.Empty;
				BtnChange.IsEnable = false;
				return;
			}

			if (EmailInput.text.IsValidEmail() == false)
			{
				Verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_EMAIL_NOT_VALID);
				BtnChange.IsEnable = false;
				EmailHeader.color = SignUpPopup.LabelColorInvalid;
				return;
			}

			int min = LoginControl.PasswordMinLength;
			int max = LoginControl.PasswordMaxLength;

			if (string.IsNullOrEmpty(PWInput.text) == true)
			{
				Verify.text = string.Empty;
				BtnChange.IsEnable = false;
				return;
			}

			if (PWInput.text.IsValidLengthEx(min, max) == false)
			{
				Verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_PASSWORD_LENGTH_NOT_VALID);
				BtnChange.IsEnable = false;
				PWHeader.color = SignUpPopup.LabelColorInvalid;
				return;
			}

			Verify.text = string.Empty;
			BtnChange.IsEnable = true;
		}

		private void OnChange(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			// Both values are read before hiding; newID is also passed to the duplicate-email
			// popup.
			string newID = EmailInput.text;
			string newPW = PWInput.text;

			Hide();

			LoadingIndicator.Active();
			LoginControl.ChangeEmail(newID, newPW, (result) =>
			{
				LoadingIndicator.Complete();

				switch (result)
				{
					case LoginControl.CHANGE_EMAIL_RESULT.Ok:
						{
							ViewControl.OpenChangeEmailSucceedPopup(() =>
							{
								OnComplete();
							});
						}
						break;

					case LoginControl.CHANGE_EMAIL_RESULT.InvalidEmail:
					case LoginControl.CHANGE_EMAIL_RESULT.InvalidPassword:
					case LoginControl.CHANGE_EMAIL_RESULT.Duplicated:
						{
							// Shared by all three rejection popups; it reopens this popup with the
							// email kept and the password cleared.
							Action tryAgain = () =>
							{
								Show();

								PWInput.text = string.Empty;
							};

							switch (result)
							{
								case LoginControl.CHANGE_EMAIL_RESULT.InvalidEmail:
									ViewControl.OpenChangeEmailInvalidEmailPopup(tryAgain);
									break;

								case LoginControl.CHANGE_EMAIL_RESULT.InvalidPassword:
									ViewControl.OpenChangeEmailInvalidPasswordPopup(tryAgain);
									break;

								case LoginControl.CHANGE_EMAIL_RESULT.Duplicated:
									ViewControl.OpenChangeEmailDuplicatedPopup(newID, tryAgain);
									break;
							}
						}
						break;

					// Except and any unlisted result go to the shared API error handling, and this
					// popup stays hidden.
					case LoginControl.CHANGE_EMAIL_RESULT.Except:
					default:
						{
							ApiExceptControl.Except();
						}
						break;
				}
			});
		}

		/// <summary>
		/// The callback is read before Ok closes the popup and runs only after it, when it is not
		/// null.
		/// </summary>
		private void OnComplete()
		{
			Action action = ((Params)ParamBuffer).changeCallback;
			Ok();
			if (action != null)
			{
				action();
			}
		}

		public class Params : Popup.Params
		{
			public string btnChangeText;
			public Action changeCallback;
		}
	}
}
