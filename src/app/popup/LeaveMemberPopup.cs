/*
 * Shows a confirmation popup for deleting the account, in which the user must type their nickname
 * before the leave button unlocks. Each time the input's label updates, the typed text is checked
 * and the button is enabled or disabled to match. Pressing leave compares the nickname against
 * UserControl.Nickname. A match sends the delete request, and a completed deletion ends with a
 * notice whose button closes this popup through Ok. A mismatch shows a notice and returns to the
 * popup with the field cleared.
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
    public class LeaveMemberPopup : Popup
    {
        public UIInput NicknameInput;
        public UILabel NicknameLabel;
        public UILabel NicknameDummy;
        public UILabel Verify;
        public CommonButton BtnLeave;

        protected override void OnAwake()
        {
            // Subscribed here and removed in OnDestroy, so the handler is not left attached to the
            // input after this popup is destroyed.
            NicknameInput.onUpdateLabel += OnUpdateValidation;
        }

        void OnDestroy()
        {
            NicknameInput.onUpdateLabel -= OnUpdateValidation;
        }

        /// <summary>
        /// Adds only the leave button's caption to the base popup fields.
        /// </summary>
        public class Params : Popup.Params
        {
            public string btnDeleteText;
        }

        protected override void OnBuild()
        {
            base.OnBuild();

            // ParamBuffer must be a LeaveMemberPopup.Params; any other type gives null here and
            // the caption assignment below throws.
            Params param = ParamBuffer as Params;

            // Each build starts with an empty field, and the greyed dummy label shows a localized
            // example nickname.
            NicknameInput.text = string.Empty;
            NicknameDummy.text = LocaleControl.GetString(LocaleCodes.DELETE_NICK_ACCOUNT_POP_TEXT_NICKEXAMPLE);
            BtnLeave.Text = param.btnDeleteText;
        }

        #region Validation

        /// <summary>
        /// Checks run in order: empty, then length within LoginControl's nickname limits, then any
        /// space. An empty field disables the button without showing an error. Only text that
        /// passes all three checks enables the button and clears the message.
        /// </summary>
        private void OnUpdateValidation(UILabel lb)
        {
            if (string.IsNullOrEmpty(NicknameInput.text))
            {
                Verify.text = string.Empty;
                BtnLeave.IsEnable = false;
            }
            else if (!MUtilString.IsValidLengthEx(NicknameInput.text, LoginControl.NicknameMinLength, LoginControl.NicknameMaxLength))
            {
                Verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_NICKNAME_LENGTH_NOT_VALID);
                BtnLeave.IsEnable = false;
            }
            else if (NicknameInput.text.Contains(" "))
            {
                Verify.text = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_NICKNAME_NOT_VALID);
                BtnLeave.IsEnable = false;
            }
            else
            {
                Verify.text = string.Empty;
                BtnLeave.IsEnable = true;
            }
        }

        #endregion Validation

        #region Event Trigger

        void OnLeave(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            // The compared name comes from NicknameLabel, not from NicknameInput.text. The Equals
            // call is ordinal and case-sensitive, so the text must match the stored nickname
            // exactly.
            string userName = NicknameLabel.text;
            // Hidden before the server call. The Ok path leaves it hidden until OnComplete, and
            // the failure and mismatch paths call Show again from their notice callbacks.
            Hide();
            if (UserControl.Nickname.Equals(userName))
            {
                // The indicator stays up until the delete callback runs, whatever the result.
                LoadingIndicator.Active();
                LoginControl.Delete((result) =>
                {
                    LoadingIndicator.Complete();

                    // Every result other than Ok shares one failure notice, which shows this popup
                    // again.
                    switch (result)
                    {
                        case LoginControl.DELETE_RESULT.Ok:
                            {
                                // On success, Ok is called only after the user dismisses the
                                // completion notice, not when the server replies.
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
                        case LoginControl.DELETE_RESULT.InvalidSession:
                        case LoginControl.DELETE_RESULT.NotMatchPassword:
                        case LoginControl.DELETE_RESULT.Except:
                            {
                                Popup.Params param3 = new Popup.Params();
                                param3.icon = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_FAILURE_POP_ICON);
                                param3.title = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_FAILURE_POP_TITLE);
                                param3.message = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_FAILURE_POP_MSG);
                                param3.btnOkText = LocaleControl.GetString(LocaleCodes.DELETE_ACCOUNT_FAILURE_POP_BTN1);
                                Popup.Open("Popup_Notice_1Btn", param3, (pop3, btn3) =>
                                {
                                    Show();
                                });
                            }
                            break;
                    }
                });
            }
            else
            {
                // On a mismatch no request is sent. Dismissing this notice restores the popup and
                // empties the field for another attempt.
                Popup.Params param = new Popup.Params();
                param.icon = LocaleControl.GetString(LocaleCodes.FAILED_DELETE_NICK_ACCOUNT_POP_ICON);
                param.title = LocaleControl.GetString(LocaleCodes.FAILED_DELETE_NICK_ACCOUNT_POP_TITLE);
                param.btnOkText = LocaleControl.GetString(LocaleCodes.FAILED_DELETE_NICK_ACCOUNT_POP_BTN1);
                param.message = LocaleControl.GetString(LocaleCodes.FAILED_DELETE_NICK_ACCOUNT_POP_MSG);
                Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
                {
                    Show();
                    NicknameInput.text = string.Empty;
                });
            }
        }

        void OnComplete()
        {
            Ok();
        }

        #endregion Event Trigger
    }
}
