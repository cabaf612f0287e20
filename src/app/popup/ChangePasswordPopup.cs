/*
 * Collects the current password and a new password typed twice, and enables the change button only
 * when all three pass validation. OnUpdateValidation runs on every label update of any of the
 * three inputs. OnChange hides the popup while the request runs. Success opens a confirmation
 * leading to OnComplete. A wrong current password opens a failure popup that reopens this one with
 * the current password cleared. Other results go to ApiExceptControl.
 */
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using System;
using UnityEngine;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.popup
{
	public class ChangePasswordPopup : Popup
	{
		public UIInput PWInput;
		public UILabel PWHeader;
		public UILabel PWDummy;
		public UIInput PWNewInput;
		public UILabel PWNewHeader;
		public UILabel PWNewDummy;
		public UIInput PWNewReInput;
		public UILabel PWNewReHeader;
		public UILabel PWNewReDummy;
		public UILabel Verify;
		public CommonButton BtnChange;

		protected override void OnAwake()
		{
			PWInput.onUpdateLabel += OnUpdateValidation;
			PWNewInput.onUpdateLabel += OnUpdateValidation;
			PWNewReInput.onUpdateLabel += OnUpdateValidation;
		}

		private void OnDestroy()
		{
			PWInput.onUpdateLabel -= OnUpdateValidation;
			PWNewInput.onUpdateLabel -= OnUpdateValidation;
			PWNewReInput.onUpdateLabel -= OnUpdateValidation;
		}

		protected override void OnBuild()
		{
			base.OnBuild();

			PWInput.text = string.Empty;
			PWHeader.text = LocaleControl.GetString(LocaleCodes.CHANGE_PASSWORD_POP_TEXT_HEADER);
			PWDummy.text = LocaleControl.GetString(LocaleCodes.EXAMPLE_TEXT_PASSWORD);

			PWNewInput.text = string.Empty;
			PWNewHeader.text = LocaleControl.GetString(LocaleCodes.CHANGE_PASSWORD_POP_TEXT_NEW_HEADER);
			PWNewDummy.text = LocaleControl.GetString(LocaleCodes.EXAMPLE_TEXT_PASSWORD);

			PWNewReInput.text = string.Empty;
			PWNewReHeader.text = LocaleControl.GetString(LocaleCodes.CHANGE_PASSWORD_POP_TEXT_NEW_RE_HEADER);
			PWNewReDummy.text = LocaleControl.GetString(LocaleCodes.EXAMPLE_TEXT_PASSWORD);

			Params param = (Params)ParamBuffer;
			BtnChange.Text = param.btnChangeText;
		}

		/// <summary>
		/// Stops at the first failing check: empty current password clears the message, then its
		/// length, then either new field empty, then a mismatch, then new length. Matching comes
		/// before length, so "abc" and "abd" report a mismatch even if both are too short.
		/// </summary>
		private void OnUpdateValidation(UILabel lb)
		{
			PWHeader.color = SignUpPopup.LabelColorGrey;
			PWNewHeader.color = SignUpPopup.LabelColorGrey;
			PWNewReHeader.color = SignUpPopup.LabelColorGrey;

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
				Verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_CURRENT_PASSWORD_LENGTH_NOT_VALID);
				BtnChange.IsEnable = false;
				PWHeader.color = SignUpPopup.LabelColorInvalid;
				return;
			}

			// An empty new field reuses the length message but marks no header.
			if (string.IsNullOrEmpty(PWNewInput.text) || string.IsNullOrEmpty(PWNewReInput.text))
			{
				Verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_NEW_PASSWORD_LENGTH_NOT_VALID);
				BtnChange.IsEnable = false;
				return;
			}

			if (PWNewInput.text != PWNewReInput.text)
			{
				Verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_NEW_PASSWORD_NOT_MATCH);
				BtnChange.IsEnable = false;
				PWNewHeader.color = SignUpPopup.LabelColorInvalid;
				PWNewReHeader.color = SignUpPopup.LabelColorInvalid;
				return;
			}

			// Both fields are checked, though after the match test they hold the same text.
			if (PWNewInput.text.IsValidLengthEx(min, max) == false || PWNewReInput.text.IsValidLengthEx(min, max) == false)
			{
				Verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_NEW_PASSWORD_LENGTH_NOT_VALID);
				BtnChange.IsEnable = false;
				PWNewHeader.color = SignUpPopup.LabelColorInvalid;
				PWNewReHeader.color = SignUpPopup.LabelColorInvalid;
				return;
			}

			Verify.text = string.Empty;
			BtnChange.IsEnable = true;
		}

		private void OnChange(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			string prevPW = PWInput.text;
			// Only the first new field is sent; validation has already required the confirmation
			// to equal it.
			string newPW = PWNewInput.text;

			Hide();

			LoadingIndicator.Active();
			LoginControl.ChangePassword(prevPW, newPW, (result) =>
			{
				LoadingIndicator.Complete();

				switch (result)
				{
					case LoginControl.CHANGE_PASSWORD_RESULT.Ok:
						{
							ViewControl.OpenChangePasswordSucceedPopup(() =>
							{
								OnComplete();
							});
						}
						break;

					case LoginControl.CHANGE_PASSWORD_RESULT.InvalidPassword:
						{
							ViewControl.OpenChangePasswordFailedPopup(() =>
							{
								// Only the current password is cleared; both new password fields
								// keep their text.
								Show();

								PWInput.text = string.Empty;
							});
						}
						break;

					// Except and any unlisted result go to the shared API error handling, and the
					// popup stays hidden.
					case LoginControl.CHANGE_PASSWORD_RESULT.Except:
					default:
						{
							ApiExceptControl.Except();
						}
						break;
				}
			});
		}

		/// <summary>
		/// The callback is read before Ok closes the popup and runs afterwards, when it is not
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
