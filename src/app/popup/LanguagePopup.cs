/*
 * Lets the player choose between English and Korean. OnBuild records the current
 * LocaleControl.LanguageCode in both PrevLocale and SelectLocale. OnSelect, given the tapped
 * object, updates SelectLocale and the white highlight through Refresh. OnClickOverride compares
 * the two codes when a button is pressed. Only a changed locale with a logged-in user reaches
 * UserControl.ChangeLanguage, whose callback runs the caller's changeAction on success and then
 * closes the popup.
 */
using System;
using System.Text;
using UnityEngine;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.popup
{
    public class LanguagePopup : Popup
    {
        public UIPanel MainPanel;
        public UICache LanguageBase;
        public UICache EnglishBase;
        public UIDynamicSprite EnglishSelectedBox;
        public UILabel EnglishLabel;
        public UICache KoreanBase;
        public UIDynamicSprite KoreanSelectedBox;
        public UILabel KoreanLabel;

        /// <summary>
        /// Locale that was active when the popup was built; compared with SelectLocale on confirm
        /// to decide whether a server change is needed.
        /// </summary>
        private short PrevLocale;
        private short SelectLocale;

        protected override void OnBuild()
        {
            base.OnBuild();

            PrevLocale = SelectLocale = LocaleControl.LanguageCode;

            Refresh(SelectLocale);
        }

        /// <summary>
        /// Keeps at most one box white: both are first reset to SSColor.Convert(0, 0, 0, 0), then
        /// only the box matching the locale is set. A code other than enUS or koKR leaves neither
        /// highlighted.
        /// </summary>
        private void Refresh(short locale)
        {
            SelectLocale = locale;

            EnglishSelectedBox.color = SSColor.Convert(0, 0, 0, 0);
            KoreanSelectedBox.color = SSColor.Convert(0, 0, 0, 0);
            if (locale == (short)Language.enUS)
            {
                EnglishSelectedBox.color = Color.white;
            }
            else if (locale == (short)Language.koKR)
            {
                KoreanSelectedBox.color = Color.white;
            }

            // When the localized string is empty, the text is read straight from the LocaleData
            // entry instead, taking value[0] on a Korean system language and value[1] otherwise.
            // In that case OK is disabled and the X button hidden, and a null entry leaves the
            // text empty.
            string text = LocaleControl.GetString( LocaleCodes.LANGUAGE_POP_MSG );
            if (!string.IsNullOrEmpty(text))
            {
                MessageText = text;
                BtnOkAsCommon.IsEnable = true;
            }
            else
            {
                LocaleData data = Storage<int, LocaleData>.Find(LocaleCodes.LANGUAGE_POP_MSG);
                SystemLanguage systemLanguage = Application.systemLanguage;
                if (systemLanguage == SystemLanguage.Korean)
                {
                    if(data != null)
                    {
                        text = data.value[0];
                    }
                }
                else
                {
                    if (data != null)
                    {
                        text = data.value[1];
                    }
                }

                MessageText = text;
                BtnOkAsCommon.IsEnable = false;
                BtnXVisible = false;
            }
        }

        /// <summary>
        /// Matches by GameObject name, so the two bases need distinct names; taps on any other
        /// object are ignored without a sound.
        /// </summary>
        private void OnSelect(GameObject go)
        {
            if (go.name.Equals(EnglishBase.gameObject.name))
            {
                SoundFx.Play(AssetControl.SOUND_SELECT);
                Refresh((short)Language.enUS);
            }
            else if (go.name.Equals(KoreanBase.gameObject.name))
            {
                SoundFx.Play(AssetControl.SOUND_SELECT);
                Refresh((short)Language.koKR);
            }
        }

        /// <summary>
        /// False marks the paths where this method has already closed or hidden the popup itself.
        /// True is returned for the X button and for a confirm with an unchanged locale.
        /// </summary>
        protected override bool OnClickOverride(GameObject go)
        {
            if (go == BtnXBase.gameObject)
            {
                return true;
            }

            // Without a login, no change is sent and the selection is dropped.
            if (!LoginControl.IsLogined)
            {
                Close();
                return false;
            }

            // Example: opened with enUS and Korean tapped, SelectLocale is koKR, so the request
            // below is sent.
            if (!PrevLocale.Equals(SelectLocale))
            {
                // 다른 값일 경우
                Hide();
                LoadingIndicator.Active();
                UserControl.ChangeLanguage(SelectLocale, (result) =>
                {
                    LoadingIndicator.Complete();
                    switch (result)
                    {
                        case UserControl.CHANGE_LANGUAGE_RESULT.Ok:
                            {
                                // Requires the popup to have been opened with
                                // LanguagePopup.Params; a null changeAction is skipped.
                                Action changeAction = (ParamBuffer as Params).changeAction;
                                if (null != changeAction)
                                {
                                    changeAction();
                                }
                            }
                            break;
                        case UserControl.CHANGE_LANGUAGE_RESULT.NotLogin:
                            break;
                        // NotLogin and Except only fall through to the Close below, without
                        // running changeAction.
                        case UserControl.CHANGE_LANGUAGE_RESULT.Except:
                            break;
                    }

                    Close();
                });

                return false;
            }

            return true;
        }

        public class Params : Popup.Params
        {
            public Action changeAction;
        }
    }
}
