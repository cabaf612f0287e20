/*
 * Signs in with an email and password through the SSNET provider. Both inputs run
 * OnUpdateValidation on every label update, which enables BtnLogin only for a valid email and a
 * password within LoginControl's length limits, and colours the header of the field at fault.
 * OnLogin hides the popup, calls LoginControl.Login and routes the result. Success opens the
 * restart-with-sync popup. UserNotFound and AuthFailed each open a ViewControl popup whose
 * callback reshows this one with the password cleared. Any other result goes to ApiExceptControl.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.client.model.asset;

namespace com.quaretra.superstar.app.popup
{
    public class LoginPopup : Popup
    {
        public delegate void OnLoginCompleteCallback();

        public UIInput EmailInput;
        public UILabel EmailHeader;
        public UILabel EmailDummy;
        public UIInput PWInput;
        public UILabel PWHeader;
        public UILabel PWDummy;
        public UILabel Verify;
        public CommonButton BtnLogin;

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

            //Email Init.
            EmailInput.text = string.Empty;
            EmailHeader.text = LocaleControl.GetString(LocaleCodes.LOGIN_POP_TEXT_EMAIL_HEADER);
            EmailDummy.text = LocaleControl.GetString(LocaleCodes.EXAMPLE_TEXT_EMAIL);

            //Password Init.
            PWInput.text = string.Empty;
            PWHeader.text = LocaleControl.GetString(LocaleCodes.LOGIN_POP_TEXT_PASSWORD_HEADER);
            PWDummy.text = LocaleControl.GetString(LocaleCodes.EXAMPLE_TEXT_PASSWORD);

            //Button Init.
            BtnLogin.Text = LocaleControl.GetString(LocaleCodes.LOGIN_POP_BTN1);
        }

        #region Validation

        private void OnUpdateValidation(UILabel lb)
        {
            // Headers are reset to grey on every update so a colour set by an earlier invalid
            // state does not linger once the field is corrected.
            EmailHeader.color = SignUpPopup.LabelColorGrey;
            PWHeader.color = SignUpPopup.LabelColorGrey;

            // The password is examined only after the email passes. With a malformed email and a
            // too-short password, only the email message shows and PWHeader stays grey.
            if (string.IsNullOrEmpty(EmailInput.text))
            {
                Verify.text = string.Empty;
                BtnLogin.IsEnable = false;
            }
            else if (!EmailInput.text.IsValidEmail())
            {
                Verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_EMAIL_NOT_VALID);
                BtnLogin.IsEnable = false;
                EmailHeader.color = SignUpPopup.LabelColorInvalid;
            }
            else
            {
                int passwordMinLength = LoginControl.PasswordMinLength;
                int passwordMaxLength = LoginControl.PasswordMaxLength;

                // An empty password clears the message without colouring PWHeader, matching how an
                // empty email is treated.
                if (string.IsNullOrEmpty(PWInput.text))
                {
                    Verify.text = string.Empty;
                    BtnLogin.IsEnable = false;
                }
                else if (!MUtilString.IsValidLengthEx(PWInput.text, passwordMinLength, passwordMaxLength))
                {
                    Verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_PASSWORD_LENGTH_NOT_VALID);
                    BtnLogin.IsEnable = false;
                    PWHeader.color = SignUpPopup.LabelColorInvalid;
                }
                else
                {
                    Verify.text = string.Empty;
                    BtnLogin.IsEnable = true;
                }
            }
        }

        #endregion Validation

        #region Event Trigger

        private void OnLogin(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            // Captured before Hide() so the values sent are the ones on screen at the tap.
            string email = EmailInput.text;
            string password = PWInput.text;
            Hide();
            LoadingIndicator.Active();
            LoginControl.Login(AuthProvider.SSNET, email, password, true, (result, provideList) =>
            {
                LoadingIndicator.Complete();
                switch (result)
                {
                    case LoginControl.LOGIN_RESULT.Ok:
                        // This popup is not shown again on success; the restart popup takes over.
                        ViewControl.OpenRestartWithSyncPopup();
                        break;
                    case LoginControl.LOGIN_RESULT.UserNotFound:
                        // The email is kept, so only the password needs retyping.
                        ViewControl.OpenLoginFailedPopup(() =>
                        {
                            Show();
                            PWInput.text = string.Empty;
                        });
                        break;
                    case LoginControl.LOGIN_RESULT.AuthFailed:
                        ViewControl.OpenLoginServerErrorPopup(() =>
                        {
                            Show();
                            PWInput.text = string.Empty;
                        });
                        break;
                    default:
                        // Any other result is reported as API_RESULT.Unknown, and the popup is not
                        // reshown here.
                        ApiExceptControl.Except(API_RESULT.Unknown);
                        break;
                }
            });
        }

        #endregion Event Trigger
    }
}
