/*
 * Deletes a regular account in two steps shown one at a time through ShowStep: a warning (Step1),
 * then a password form entered twice (Step2). Both password inputs feed OnUpdateValidation, which
 * enables BtnInputOk only when the two entries match and fit LoginControl's password length
 * limits. Confirming step 2 hides the popup and calls LoginControl.Delete. Success shows a
 * completion notice whose dismissal runs the caller's deletedCallback and then Ok(). Any other
 * result shows a failure notice and returns to a cleared step 2. Cancel closes the popup from
 * either step.
 */
using UnityEngine;
using System;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.popup
{
    public class LeaveRegularPopup : Popup
    {
        public UICache Step1;
        public UILabel WarningMsg;
        public CommonButton BtnWarningOk;
        public CommonButton BtnWarningCancel;
        public UICache Step2;
        public UILabel InputMsg;
        public UILabel EmailText;
        public UILabel EmailHeader;
        public UIInput PWInput;
        public UILabel PWHeader;
        public UILabel PWDummy;
        public UIInput PWReInput;
        public UILabel PWReHeader;
        public UILabel PWReDummy;
        public UILabel Verify;
        public CommonButton BtnInputOk;
        public CommonButton BtnInputCancel;

        protected override void OnAwake()
        {
            // Both fields share one handler because each check needs both values; the removals in
            // OnDestroy mirror these two lines.
            PWInput.onUpdateLabel += OnUpdateValidation;
            PWReInput.onUpdateLabel += OnUpdateValidation;
        }

        void OnDestroy()
        {
            PWInput.onUpdateLabel -= OnUpdateValidation;
            PWReInput.onUpdateLabel -= OnUpdateValidation;
        }

        public class Params : Popup.Params
        {
            /// <summary>
            /// Run by OnComplete after a successful delete and before the popup finishes through
            /// Ok(); may be left null.
            /// </summary>
            public Action deletedCallback;
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            WarningMsg.text = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_POP_WARNING_FULL);
            BtnWarningOk.Text = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_POP_BTN1);
            BtnWarningCancel.Text = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_POP_BTN2);
            InputMsg.text = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_POP_WARNING_INPUT);
            EmailHeader.text = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_POP_TEXT_EMAIL_HEADER);
            PWInput.text = string.Empty;
            PWHeader.text = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_POP_TEXT_PASSWORD_HEADER);
            PWDummy.text = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_POP_TEXT_PASSWORD_EXAMPLE);
            PWReInput.text = string.Empty;
            PWReHeader.text = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_POP_TEXT_PASSWORD_RE_HEADER);
            PWReDummy.text = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_POP_TEXT_PASSWORD_EXAMPLE);
            BtnInputOk.Text = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_POP_BTN1);
            BtnInputCancel.Text = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_POP_BTN2);

            // Every build starts from the warning, whatever step was showing before.
            ShowStep(1);
        }

        #region Validation

        /// <summary>
        /// Order matters. An empty field shows no message, and a mismatch is reported before
        /// length, so entries that differ get the mismatch message even when too short. By the
        /// length check both strings are equal, so the two length tests always agree.
        /// </summary>
        private void OnUpdateValidation(UILabel lb)
        {
            int passwordMinLength = LoginControl.PasswordMinLength;
            int passwordMaxLength = LoginControl.PasswordMaxLength;

            if (string.IsNullOrEmpty(PWInput.text) || string.IsNullOrEmpty(PWReInput.text))
            {
                Verify.text = string.Empty;
                BtnInputOk.IsEnable = false;
            }
            else if (!PWInput.text.Equals(PWReInput.text))
            {
                Verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_PASSWORD_NOT_MATCH);
                BtnInputOk.IsEnable = false;
            }
            else if (!MUtilString.IsValidLengthEx(PWInput.text, passwordMinLength, passwordMaxLength)
                    || !MUtilString.IsValidLengthEx(PWReInput.text, passwordMinLength, passwordMaxLength))
            {
                Verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_PASSWORD_LENGTH_NOT_VALID);
                BtnInputOk.IsEnable = false;
            }
            else
            {
                Verify.text = string.Empty;
                BtnInputOk.IsEnable = true;
            }
        }

        #endregion Validation

        /// <summary>
        /// Activates Step1 for 1 and Step2 for 2; any other value hides both.
        /// </summary>
        void ShowStep(int step)
        {
            Step1.gameObject.SetActive(1 == step);
            Step2.gameObject.SetActive(2 == step);
        }

        #region Event Trigger

        private void OnCancel(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_CANCEL);

            Close();
        }

        private void OnLeaveStep1(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_DECIDE);

            ShowStep(2);
        }

        private void OnLeaveStep2(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_DECIDE);

            string password = PWInput.text;
            // Hidden while the request runs; the result popups decide whether it is shown again.
            Hide();
            LoadingIndicator.Active();
            LoginControl.Delete((result) =>
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    // Success never calls Show(); the popup stays hidden until OnComplete finishes
                    // it.
                    case LoginControl.DELETE_RESULT.Ok:
                        {
                            Popup.Params param2 = new Popup.Params();
                            param2.icon = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_COMPLETE_POP_ICON);
                            param2.title = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_COMPLETE_POP_TITLE);
                            param2.message = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_COMPLETE_POP_MSG);
                            param2.btnOkText = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_COMPLETE_POP_BTN1);
                            Popup.Open("Popup_Notice_1Btn", param2, (pop2, btn2) =>
                            {
                                OnComplete();
                            });
                        }
                        break;
                    // Every result other than Ok takes this path, with the same failure notice.
                    default:
                        {
                            Popup.Params param = new Popup.Params();
                            param.icon = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_FAILURE_POP_ICON);
                            param.title = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_FAILURE_POP_TITLE);
                            param.message = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_FAILURE_POP_MSG);
                            param.btnOkText = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_FAILURE_POP_BTN1);
                            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
                            {
                                // Both fields are cleared before Show and ShowStep(2), so the
                                // player re-enters the password on the second step rather than
                                // seeing the warning again.
                                PWInput.text = string.Empty;
                                PWReInput.text = string.Empty;
                                Show();
                                ShowStep(2);
                            });
                        }
                        break;
                }
            });
        }

        void OnComplete()
        {
            // Requires LeaveRegularPopup.Params as ParamBuffer; a null deletedCallback is skipped
            // and Ok() still runs.
            Params param = ParamBuffer as Params;
            Action deletedCallback = param.deletedCallback;
            if (null != deletedCallback)
            {
                deletedCallback();
            }

            Ok();
        }

        #endregion Event Trigger
    }
}
