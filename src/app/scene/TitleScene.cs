/*
 * Runs the title screen as a state machine over STATE. OnOpen starts at None, and NextState then
 * steps through the network check, intro, asset loading and auto-login to the title menu. Each
 * SetState* method records its state and either advances at once, waits on a StateTask check, or
 * waits on a popup, SDK or login callback. From the menu, SDK login leads either to account login
 * or to the welcome, nickname, confirm and sign-up chain. A successful login hands out any rewards
 * and then opens the lobby, unless the tutorial call takes over. All steps share MainView, and
 * each view listener is added only once, guarded by FindEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.external;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.scene
{
    // Class
    public class TitleScene : Scene
    {

        #region Status
        /// <summary>
        /// Values are cast to int for SetState, and NextState casts State back to pick the
        /// follow-up step. None (0) is the entry value that NextState turns into the network check.
        /// </summary>
        public enum STATE
        {
            None = 0,

            /// <summary>
            /// NetworkStatusCheck, Intro, TermsAndPolicy and Loading all return straight to
            /// NextState when GameControl.IsSkipTitleLoading is set.
            /// </summary>
            NetworkStatusCheck,
            Intro,
            TermsAndPolicy,
            Loading,

            AutoLogin,
            TitleMenu,

            /// <summary>
            /// NewGame is set for the whole welcome, nickname and sign-up popup chain, so a
            /// NextState call while it is active goes to NextScene.
            /// </summary>
            NewGame,
            NextScene,

            Login,
            SSNetPopup,
            SdkLogin
        }
        #endregion

        #region Local Attributes
        #region Try Download
        /// <summary>
        /// Guards CheckTryDownload so the mobile-data warning opens only once per loading attempt;
        /// SetStateLoading clears it on each attempt.
        /// </summary>
        private bool isOpenTryDownloadPopup = false;
        #endregion

        private TitleView            MainView;
        private string               VersionString;

        /// <summary>
        /// These arrays are parallel and indexed by currentTermsPage: index 0 is the terms page and
        /// index 1 the policy page. Field initializers run at construction, so the locale strings
        /// are fixed to the language active at that time.
        /// </summary>
        private string[] termsTexts = new string[] {
            LocaleControl.GetString(LocaleCodes.TERMS_TERMS_TEXT),
            LocaleControl.GetString(LocaleCodes.TERMS_POLICY_TEXT)
        };
        private string[] termsUrls = new string[]
        {
            LocaleControl.GetString(LocaleCodes.TERMS_TERMS_URL),
            LocaleControl.GetString(LocaleCodes.TERMS_POLICY_URL)
        };
        private string[] termsCheckSprites = new string[]
        {
            LocaleControl.GetString(LocaleCodes.TERMS_TERMS_SPRITE_AGREE),
            LocaleControl.GetString(LocaleCodes.TERMS_POLICY_SPRITE_AGREE),
        };
        private string[] termsUncheckSprites = new string[]
        {
            LocaleControl.GetString(LocaleCodes.TERMS_TERMS_SPRITE_DISAGREE),
            LocaleControl.GetString(LocaleCodes.TERMS_POLICY_SPRITE_DISAGREE),
        };
        /// <summary>
        /// Page index for the terms flow, 0 or 1; reaching 2 ends it. The terms listener reads this
        /// field when an event fires, not when the listener was made.
        /// </summary>
        private int currentTermsPage = 0;

        /// <summary>
        /// Last AssetControl state handled by the loading task, so each state's reaction runs only
        /// when the state changes, not on every check.
        /// </summary>
        private AssetControl.STATE   lastLoadingState;
        #endregion

        #region Life Cycle
        protected override void OnOpen()
        {
            // MainView is used by almost every step below, so it must be set before NextState
            // starts the chain.
            MainView = (TitleView)MainViewComponent;

            // Keeps the screen awake through the download and login steps, which can take a while.
            SleepTimeoutWrapper.SetNeverSleep();

            MainView.HideLoginButton();

            VersionString = VersionControl.VersionString;

            BgmPlayer.PlaySingle(AssetControl.BGM_MAIN, true);

            // The wait and loading labels are filled before the chain starts, so they already have
            // text when SetStateLoading shows the gauge.
            MainView.FirstDownloadWaitLabel.text = LocaleControl.GetString(  101);
            MainView.FirstDownloadLabel    .text = LocaleControl.GetString(  102);
            MainView.UpdatingLabel         .text = LocaleControl.GetString(  104);
            MainView.LoadingLabel          .text = LocaleControl.GetString(  103);
          
            // State is still None here, so this enters the network check and starts the whole
            // chain.
            NextState();
        }

        protected override void OnClose()
        {
            MainView = null;
        }

        /// <summary>
        /// The back button is only enabled once loading finishes (see NextState), and from then on
        /// it asks whether to exit.
        /// </summary>
        protected override void OnBack()
        {
            ViewControl.OpenExitPopup();
        }
        #endregion

        #region Controll State
        /// <summary>
        /// Maps the state just finished to the next step. TitleMenu and NextScene are end points
        /// that wait for user input or for a scene change. Login maps back to TitleMenu, and
        /// NewGame maps to NextScene.
        /// </summary>
        private void NextState()
        {
            switch ((STATE) State)
            {
                case STATE.None:
                    SetStateNetworkStatusCheck();
                    break;

                case STATE.NetworkStatusCheck:
                    SetStateIntro();
                    break;

                case STATE.Intro:
                // TermsAndPolicy shares this branch, so finishing the terms pages also leads into
                // loading.
                case STATE.TermsAndPolicy:
                    SetStateLoading();
                    break;

                case STATE.Loading:
                    // From here on the back button is live, and OnBack opens the exit popup.
                    SceneControl.IsEnableBackButton = true;
                    SetStateAutoLogin();
                    break;

                case STATE.AutoLogin:
                    SetStateTitleMenu();
                    break;

                case STATE.TitleMenu:
                    break;

                case STATE.NewGame:
                    SetStateNextScene();
                    break;

                case STATE.Login:
                    SetStateTitleMenu();
                    break;

                case STATE.NextScene:
                    break;
            }
        }

        /// <summary>
        /// Advances when the network layer reports a valid connection. Otherwise the flow stays in
        /// this state and shows a popup for the server state, and each popup callback quits or
        /// resets the app instead of advancing. A server state with no case here leaves the scene
        /// waiting with no popup.
        /// </summary>
        private void SetStateNetworkStatusCheck()
        {
            SetState((int)STATE.NetworkStatusCheck);

            // With skip set, the network result is not checked and the chain moves on at once.
            if (GameControl.IsSkipTitleLoading)
            {
                NextState();
                return;
            }

            if (NetworkControl.IsValid)
            {
                NextState();
            }
            else
            {
                switch (NetworkControl.ServerState)
                {
                    case NetworkControl.SERVER_STATE.Maintenance:
                        // Maintenance has no retry: closing the popup quits the app.
                        ViewControl.OpenServerMainternancePopup((Popup pop,Popup.Result btn)=> { SystemControl.Quit(); });
                        break;

                    case NetworkControl.SERVER_STATE.Failed:
                        // Failed, TimeOut, Error and Unknwon all reset the app when their popup
                        // closes. They differ only in the popup and in whether an HTTP status or
                        // an error code is shown.
                        ViewControl.OpenHttpIrreducibleErrorPopup(NetworkControl.ServerStateErrHttpStatus, (Popup pop, Popup.Result btn) => { SystemControl.Reset(); } );
                        break;

                    case NetworkControl.SERVER_STATE.TimeOut:
                    case NetworkControl.SERVER_STATE.Error:
                        ViewControl.OpenNetworkIrreducibleFailedPopup(NetworkControl.ServerStateErrCode, (Popup pop, Popup.Result btn) => { SystemControl.Reset(); });
                        break;

                    case NetworkControl.SERVER_STATE.Updated:
                        ViewControl.OpenClientUpdatedPopup();
                        break;

                    case NetworkControl.SERVER_STATE.Unknwon:
                        ViewControl.OpenDebugPopup("CLIENT ERROR", "SERVER_STATE.Unknwon", "Title Scene", (Popup pop, Popup.Result btn) => { SystemControl.Reset(); });
                        break;
                }
            }
        }

        /// <summary>
        /// Shows the intro and waits until the view reports it complete. The StateTask check does
        /// nothing until IsShowTitleIntroCompleted is true, and then advances to loading.
        /// </summary>
        private void SetStateIntro()
        {
            SetState((int)STATE.Intro);

            if (GameControl.IsSkipTitleLoading)
            {
                NextState();
                return;
            }

            MainView.ShowTitleIntro();

            StateTask(() =>
            {
                if (MainView.IsShowTitleIntroCompleted)
                {
                    NextState();
                }
            });
        }

        /// <summary>
        /// Shows up to two agreement pages unless the PlayerPrefs key User_IsCheckTerms already
        /// holds the exact string "true". Only AgreeTerms moves forward: the first agree shows page
        /// 1, and the second hides the pages, saves the flag and advances. Check and Uncheck only
        /// play the select sound.
        /// </summary>
        private void SetStateTermsAndPolicy()
        {
            SetState((int)STATE.TermsAndPolicy);

            if (GameControl.IsSkipTitleLoading)
            {
                NextState();
                return;
            }

            if ("true" == PlayerPrefs.GetString("User_IsCheckTerms", string.Empty))
            {
                NextState();
            }
            else
            {
                // The page index is reset on every entry, so the terms always start from the first
                // page.
                currentTermsPage = 0;
                MainView.ShowTerms(termsTexts[currentTermsPage], termsCheckSprites[currentTermsPage], termsUncheckSprites[currentTermsPage]);

                // Listeners are added only if none is registered for CheckTerms yet. Without this
                // guard, each re-entry would stack handlers, and one AgreeTerms tap would skip
                // several pages.
                if (null == MainView.FindEvent((int)TitleView.EVENT.CheckTerms))
                {
                    System.Action<int, GameObject> eventListener = delegate (int evt, GameObject go)
                    {
                        SoundFx.Play(AssetControl.SOUND_SELECT);

                        switch (evt)
                        {
                            case (int)TitleView.EVENT.CheckTerms:
                            case (int)TitleView.EVENT.UncheckTerms:
                                break;
                            case (int)TitleView.EVENT.VisitTerms:
                                ViewControl.OpenWebBrowser(termsUrls[currentTermsPage], 1, true);
                                break;
                            case (int)TitleView.EVENT.AgreeTerms:
                                currentTermsPage++;
                                // With two pages, this test shows page 1 after the first agree,
                                // and page index 2 after the second agree finishes the flow.
                                if (2 > currentTermsPage)
                                {
                                    MainView.ShowTerms(termsTexts[currentTermsPage], termsCheckSprites[currentTermsPage], termsUncheckSprites[currentTermsPage]);
                                }
                                else
                                {
                                    MainView.HideTerms();

                                    PlayerPrefs.SetString("User_IsCheckTerms", "true");
                                    // The flag is saved before advancing, so agreement is not
                                    // asked for again on later launches.
                                    PlayerPrefs.Save();
                                    NextState();
                                }
                                break;
                        }
                    };

                    MainView.AddEvent((int)TitleView.EVENT.CheckTerms,eventListener);
                    MainView.AddEvent((int)TitleView.EVENT.UncheckTerms, eventListener);
                    MainView.AddEvent((int)TitleView.EVENT.VisitTerms, eventListener);
                    MainView.AddEvent((int)TitleView.EVENT.AgreeTerms, eventListener);
                }
            }
        }

        /// <summary>
        /// Starts the asset load and checks its progress each time the StateTask runs. The check
        /// feeds the gauge, handles the mobile-data warning and reacts only to state changes. Done
        /// moves on to auto-login. Except offers a retry that re-enters this method, or a reset.
        /// </summary>
        private void SetStateLoading()
        {
            SetState((int)STATE.Loading);

            if (GameControl.IsSkipTitleLoading)
            {
                NextState();
                return;
            }

            MainView.ShowVersion(VersionString);
            // An installed asset version of 0 means nothing is installed yet, so the gauge starts
            // as a first download; otherwise it starts as ordinary loading.
            MainView.ShowLoadingGauge(
                  AssetControl.InstalledAssetVersion == 0
                ? TitleView.LOADING_TYPE.First
                : TitleView.LOADING_TYPE.Loading
            );

            MainView.StartLoadingGauge();

            StartShowLoadingTip();

            // Resetting both fields matters on a retry after Except. The popup guard is cleared,
            // and each AssetControl state is handled again instead of being skipped as unchanged.
            lastLoadingState        = AssetControl.STATE.None;
            isOpenTryDownloadPopup  = false;
            // The argument is true whenever the device is not on a local area network, for example
            // on mobile data or offline.
            AssetControl.Open(UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork != Application.internetReachability);

            StateTask(() =>
            {
                MainView.UpdateLoadingGauge(AssetControl.Progress);

                CheckTryDownload();

                // The switch runs only when AssetControl.State differs from the last one handled.
                // Popups such as the download-failed popup therefore open once per change, not on
                // every check.
                if (lastLoadingState != AssetControl.State)
                {
                    lastLoadingState = AssetControl.State;

                    switch (AssetControl.State)
                    {
                        case AssetControl.STATE.None:
                            break;
                        case AssetControl.STATE.Network:
                            break;
                        case AssetControl.STATE.OpenStorage:
                            // Switches the gauge to the updating style only when assets were
                            // already installed and AssetControl reports an update. A first
                            // install keeps the First gauge.
                            if (0 != AssetControl.InstalledAssetVersion)
                            {
                                if (AssetControl.IsUpdating)
                                {
                                    MainView.ShowLoadingGauge(TitleView.LOADING_TYPE.Updating);
                                }
                            }
                            break;
                        case AssetControl.STATE.OpenContents:
                            break;
                        case AssetControl.STATE.Download:
                            break;
                        case AssetControl.STATE.Done:
                            MainView.HideLoadingGauge();

                            StopShowLoadingTip();
                            
                            // The tip timer is stopped before advancing, so its task does not keep
                            // changing the tip on the view after loading ends.
                            NextState();
                            break;
                        case AssetControl.STATE.Except:
                            ViewControl.OpenDownloadFailedPopup((Popup pop, Popup.Result btn) =>
                            {
                                if (btn.isOk)
                                {
                                    // On retry, loading is restarted and the locale is reopened.
                                    SetStateLoading();
                                    LocaleControl.Open();
                                }
                                else
                                {
                                    SystemControl.Reset();
                                }
                            });
                            break;
                            
                        case AssetControl.STATE.UpdatedClientVersion:
                            ViewControl.OpenClientUpdatedPopup();
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Acts only while AssetControl says a try-download is needed and a download is running. On
        /// a local area network it calls TryDownload directly. Off it, it shows the mobile-data
        /// warning once per loading attempt and calls TryDownload only if the user accepts;
        /// declining resets the app.
        /// </summary>
        private void CheckTryDownload()
        {
            if (AssetControl.IsRequireTryDownload)
            {
                if (AssetControl.IsDownloading)
                {
                    if (UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork != Application.internetReachability)
                    {
                        if (!isOpenTryDownloadPopup)
                        {
                            isOpenTryDownloadPopup = true;
                            ViewControl.OpenDownloadByDataWarningPopup_WithSetupWifi((Popup pop, Popup.Result btn) =>
                            {
                                if (btn.isOk)
                                {
                                    AssetControl.TryDownload();
                                }
                                else
                                {
                                    SystemControl.Reset();
                                }
                            });
                        }
                    }
                    else
                    {
                        AssetControl.TryDownload();
                    }
                }
            }
        }

        /// <summary>
        /// Skips the menu for a returning player. When a stored account exists and login is
        /// available, SDK login starts at once; otherwise NextState moves on to the title menu.
        /// </summary>
        private void SetStateAutoLogin()
        {
            SetState((int)STATE.AutoLogin);
            if (LoginControl.IsAccountExists && LoginControl.IsLoginAvailable)
            {
                SetStateAnySdkLogin();
            }
            else
            {
                NextState();
            }
        }

        /// <summary>
        /// Shows the menu and makes sure the intro art is showing, even after a skipped intro. If
        /// the version label is already shown, its text is set again. The listener is added once,
        /// guarded by FindEvent on NewGame. The new-game button goes through SDK login, not
        /// straight to SetStateNewGame.
        /// </summary>
        private void SetStateTitleMenu()
        {
            SetState((int)STATE.TitleMenu);

            MainView.ShowTitleMenu();
            if (!MainView.IsShowTitleIntro) { MainView.ShowTitleIntro(); }
            if (MainView.IsShowVersion) { MainView.ShowVersion(VersionString); }

            if (null == MainView.FindEvent((int)TitleView.EVENT.NewGame))
            {
                System.Action<int, GameObject> eventListener = delegate (int evt, GameObject go)
                {
                    switch (evt)
                    {
                        case (int)TitleView.EVENT.NewGame:
                            SoundFx.Play(AssetControl.SOUND_SELECT);
                            SetStateAnySdkLogin();
                            break;
                        case (int)TitleView.EVENT.SSNetLogin:
                            SoundFx.Play(AssetControl.SOUND_DECIDE);
                            SetStateSSNetPopup();
                            break;
                        case ((int)TitleView.EVENT.TriggerTutorial):
                            SoundFx.Play(AssetControl.SOUND_DECIDE);
                            // The tutorial toggle only sets skipTutorial to true and hides its own
                            // button, so it works only once in this scene.
                            TutorialControl.skipTutorial = true;
                            MainView.BtnTutorial.gameObject.SetActive(false);
                            break;
                    }
                };

                MainView.AddEvent((int)TitleView.EVENT.NewGame, eventListener);
                MainView.AddEvent((int)TitleView.EVENT.SSNetLogin, eventListener);                
                MainView.AddEvent((int)TitleView.EVENT.TriggerTutorial, eventListener);
            }
        }

        /// <summary>
        /// Opens the welcome popup. OK moves to nickname entry and cancel returns to the title
        /// menu. State stays NewGame through the nickname, confirm and sign-up popups.
        /// </summary>
        private void SetStateNewGame()
        {
            SetState((int)STATE.NewGame);

            Popup.Params popParams = new Popup.Params();
            popParams.icon            = LocaleControl.GetString(LocaleCodes.NEW_GAME_WELCOME_POP_ICON);
            popParams.title           = LocaleControl.GetString(LocaleCodes.NEW_GAME_WELCOME_POP_TITLE);
            popParams.message         = LocaleControl.GetString(LocaleCodes.NEW_GAME_WELCOME_POP_MSG);
            popParams.btnOkText       = LocaleControl.GetString(LocaleCodes.NEW_GAME_WELCOME_POP_BTN1);

            Popup.Open("Popup_Welcome_1Btn", popParams, (Popup pop, Popup.Result btn) => {
                if (btn.isOk)
                {
                    NewGame_PutNickname();
                }
                else
                {
                    SetStateTitleMenu();
                }
            });
        }

        /// <summary>
        /// Opens the nickname input. oldNickname fills the field, and the callers in this class
        /// pass nothing, so the field starts empty. The OK button starts disabled and is enabled
        /// only by the label-update check below. The OK result leads to the confirm popup, and
        /// cancel returns to the title menu.
        /// </summary>
        private void NewGame_PutNickname(string oldNickname = "")
        {
            InputPopup.Params input_popParams   = new InputPopup.Params();

            // The popup instance is fetched before opening, so the callbacks below can capture it
            // and its text_verify label.
            InputPopup inputPop                 = (InputPopup) InputPopup.Get("Popup_Input_1Btn");
            UILabel verify                      = inputPop.transform.Find ("input/text_verify" ).GetComponent<UILabel>();
            
            verify.text                         =  string.Empty;
            inputPop.BtnOkAsCommon.IsEnable     = false;

            input_popParams.icon                = LocaleControl.GetString(LocaleCodes.NEW_GAME_NICKNAME_POP_ICON);
            input_popParams.title               = LocaleControl.GetString(LocaleCodes.NEW_GAME_NICKNAME_POP_TITLE);
            input_popParams.message             = LocaleControl.GetString(LocaleCodes.NEW_GAME_NICKNAME_POP_MSG);
            input_popParams.btnOkText           = LocaleControl.GetString(LocaleCodes.NEW_GAME_NICKNAME_POP_BTN1);
            input_popParams.inputBackground     = new string[] { LocaleControl.GetString(LocaleCodes.EXAMPLE_TEXT_NICKNAME) };
            input_popParams.inputDefault        = new string[] { oldNickname };
            input_popParams.isAutoDisableIfEmpty= true;
            input_popParams.useVerify           = true;
            input_popParams.updateLabelCallback = new UIInput.OnUpdateLabel[]
            {
                (UILabel lb) =>
                {
                    // Checks run in order, and the first failure sets the message and disables OK.
                    // Empty text clears the message, then the length bounds are checked, then any
                    // space. For example, text that is within the bounds but contains a space
                    // shows the not-valid message. Only text that passes all checks enables OK.
                    int min     = LoginControl.NicknameMinLength;
                    int max     = LoginControl.NicknameMaxLength;

                    if (string.IsNullOrEmpty(inputPop.Input[0].text))
                    {
                        verify.text                     = string.Empty;
                        inputPop.BtnOkAsCommon.IsEnable = false;

                    }
                    else if (!MUtilString.IsValidLengthEx(inputPop.Input[0].text, min, max))
                    {
                        verify.text                     = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_NICKNAME_LENGTH_NOT_VALID);
                        inputPop.BtnOkAsCommon.IsEnable = false;
                    }
                    else if(inputPop.Input[0].text.Contains(" "))
                    {
                        verify.text                     = LocaleControl.GetString(LocaleCodes.VERIFY_TEXT_NICKNAME_NOT_VALID);
                        inputPop.BtnOkAsCommon.IsEnable = false;
                    }
                    else
                    {
                        verify.text                     = string.Empty;
                        inputPop.BtnOkAsCommon.IsEnable = true;

                    }
                }
            };
            input_popParams.TryConfirmCallback          = (InputPopup pop) =>
            {
                string nick = pop.Input[0].text;
                // The word filter runs on confirm, not on each keystroke. A rejected name hides
                // the input, shows a notice and brings the same input popup back when the notice
                // closes. The callback returns false in that case and true when the name passes.
                if (WordFilterControl.IsBadNickname(nick))
                {
                    Popup.Params popup_popParams    = new Popup.Params();
                    popup_popParams.icon            = LocaleControl.GetString(LocaleCodes.FAILED_NICKNAME_POP_ICON);
                    popup_popParams.title           = LocaleControl.GetString(LocaleCodes.FAILED_NICKNAME_POP_TITLE);
                    popup_popParams.message         = LocaleControl.GetString(LocaleCodes.FAILED_NICKNAME_POP_MSG_BAD);
                    popup_popParams.btnOkText       = LocaleControl.GetString(LocaleCodes.FAILED_NICKNAME_POP_BTN1);


                    pop.Hide();

                    Popup.Open("Popup_Notice_1Btn", popup_popParams, (Popup pop2, Popup.Result btn2) => {
                        pop.Show();
                    });

                    return false;
                }

                return true;
            };

            inputPop.Open(input_popParams, (Popup pop, Popup.Result btn) => {
                if (btn.isOk)
                {
                    // Reads the input's label text rather than Input[0].text, which the validation
                    // callbacks use.
                    string nickname = inputPop.Input[0].label.text;
                    NewGame_QuestionCreate(nickname);
                }
                else
                {
                    SetStateTitleMenu();
                }
            });
        }

        /// <summary>
        /// Asks the player to confirm the nickname, placed between two locale messages. OK goes on
        /// to sign-up. Cancel reopens nickname entry with an empty field, not the rejected name.
        /// </summary>
        private void NewGame_QuestionCreate(string nickname)
        {
            Popup.Params popParams      = new InputPopup.Params();
            popParams.icon              = LocaleControl.GetString(LocaleCodes.NEW_GAME_NICKNAME_CONFIRM_POP_ICON);
            popParams.title             = LocaleControl.GetString(LocaleCodes.NEW_GAME_NICKNAME_CONFIRM_POP_TITLE);
            popParams.messageList       = new string[] {
                LocaleControl.GetString(LocaleCodes.NEW_GAME_NICKNAME_CONFIRM_POP_MSG1),
                nickname,
                LocaleControl.GetString(LocaleCodes.NEW_GAME_NICKNAME_CONFIRM_POP_MSG2)
            };
            popParams.btnOkText         = LocaleControl.GetString(LocaleCodes.NEW_GAME_NICKNAME_CONFIRM_POP_BTN1);
            popParams.btnCancelText     = LocaleControl.GetString(LocaleCodes.NEW_GAME_NICKNAME_CONFIRM_POP_BTN2);

            Popup.Open("Popup_Notice_2Btn_3Msg", popParams, (Popup pop, Popup.Result btn) =>
            {
                if (btn.isOk)
                {
                    NewGame_CreateUser(nickname);
                }
                else
                {
                    NewGame_PutNickname();
                }
            });
        }

        /// <summary>
        /// Shows the loading indicator and calls SignUp, passing retryStep, the nickname and the
        /// language code. Ok and AlreadyCreated both count as success: they set the member cohort,
        /// track the event, reset PlayCount to 0 and log in. Every other result shows a failure
        /// popup and returns to nickname entry. AuthFailed is the exception: it offers a retry.
        /// </summary>
        private void NewGame_CreateUser(string nickname, int retryStep = 0)
        {
            LoadingIndicator.Active();

            System.Action<LoginControl.SIGNUP_RESULT> completed = ((LoginControl.SIGNUP_RESULT result) =>
            {
                LoadingIndicator.Complete();

                switch (result)
                {
                    case LoginControl.SIGNUP_RESULT.Ok:
                    case LoginControl.SIGNUP_RESULT.AlreadyCreated:
                        SSFiveRocks.SetUserCohortVariable(SSFiveRocks.UserCohortCustom.SF_USER_COHORTVARIABLE_6, "Member");
                        SSFiveRocks.TrackEvent("User", "Member", 1);
                        GameControl.PlayCount = 0;
                        SetStateLogin();
                        break;

                    case LoginControl.SIGNUP_RESULT.Except:
                    default:
                        Popup.Params popup_popParams    = new Popup.Params();
                        popup_popParams.icon            = LocaleControl.GetString(LocaleCodes.FAILED_NICKNAME_POP_ICON);
                        popup_popParams.title           = LocaleControl.GetString(LocaleCodes.FAILED_NICKNAME_POP_TITLE);

                        switch (result)
                        {
                        case LoginControl.SIGNUP_RESULT.Duplicated:
                            // A duplicate prefixes the message with the nickname, so "abc" becomes
                            // "abc " followed by the exists text.
                            popup_popParams.message = string.Format("{0} {1}", nickname, LocaleControl.GetString(LocaleCodes.FAILED_NICKNAME_POP_MSG_EXISTS));
                            break;

                        case LoginControl.SIGNUP_RESULT.BadNickname:
                            popup_popParams.message = LocaleControl.GetString(LocaleCodes.FAILED_NICKNAME_POP_MSG_BAD);
                            break;

                        case LoginControl.SIGNUP_RESULT.CreateFailed:
                            popup_popParams.message = LocaleControl.GetString(LocaleCodes.FAILED_NICKNAME_POP_MSG_FAILED);
                            break;

                        case LoginControl.SIGNUP_RESULT.AuthFailed:
                            popup_popParams.message = LocaleControl.GetString(LocaleCodes.SIGN_UP_FAIL_POP_MSG2);
                            break;

                        default:
                            // Except and any other result have no case of their own and get the
                            // generic sign-up failure text.
                            popup_popParams.message = LocaleControl.GetString(LocaleCodes.SIGN_UP_FAIL_POP_MSG1);
                            break;
                        }

                        if (result == LoginControl.SIGNUP_RESULT.AuthFailed)
                        {
                            popup_popParams.btnOkText       = LocaleControl.GetString(LocaleCodes.SIGN_UP_FAIL_POP_BTN3);
                            popup_popParams.btnCancelText   = LocaleControl.GetString(LocaleCodes.SIGN_UP_FAIL_POP_BTN2);

                            Popup.Open("Popup_Notice_2Btn", popup_popParams, (Popup pop, Popup.Result btn) =>
                            {
                                if (btn.isOk)
                                {
                                    // The retry calls SignUp again with retryStep 3 and the same
                                    // nickname. Cancel goes back to nickname entry instead.
                                    NewGame_CreateUser(nickname, 3);
                                }
                                else
                                {
                                    NewGame_PutNickname();
                                }
                            });
                        }
                        else
                        {
                            popup_popParams.btnOkText       = LocaleControl.GetString(LocaleCodes.FAILED_NICKNAME_POP_BTN1);

                            Popup.Open("Popup_Notice_1Btn", popup_popParams, (Popup pop, Popup.Result btn) =>
                            {
                                NewGame_PutNickname();
                            });
                        }
                        break;
                }
            });

            LoginControl.SignUp(retryStep, nickname, LocaleControl.LanguageCode, completed);
        }

        /// <summary>
        /// Logs in with the stored account. Ok with a reward list queues the rewards, shows them,
        /// and moves to the next scene once the reward popups close. Ok without a list moves on at
        /// once. UserNotFound starts the new-game flow. Any other result clears both the stored
        /// account and the channel account before returning to the menu, so the next attempt starts
        /// fresh.
        /// </summary>
        private void SetStateLogin()
        {
            SetState((int)STATE.Login);

            LoadingIndicator.Active();

            LoginControl.LoginAuto((LoginControl.LOGIN_RESULT result, List<ProvideControl.Provide> list) =>
            {
                LoadingIndicator.Complete();
                switch (result)
                {
                    case LoginControl.LOGIN_RESULT.Ok:
                        if (null != list)
                        {
                            // The queue is cleared first, so only this login's rewards and the one
                            // params entry below are shown.
                            ProvideControl.Clear();
                            ProvideControl.AddRewards(list);
                            {
                                string title            = LocaleControl.GetString(LocaleCodes.REWARD_POP_ICON);
                                string msgTop           = LocaleControl.GetString(LocaleCodes.REWARD_POP_TITLE);
                                string btnOk            = LocaleControl.GetString(LocaleCodes.REWARD_POP_BTN1);

                                ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, msgTop, btnOk));
                            }

                            ProvideControl.Open(()=> { SetStateNextScene(); });
                        }
                        else
                        {
                            SetStateNextScene();
                        }
                        break;

                    case LoginControl.LOGIN_RESULT.UserNotFound:
                        SetStateNewGame();
                        break;

                    case LoginControl.LOGIN_RESULT.AuthFailed:
                    case LoginControl.LOGIN_RESULT.Except:
                    default:
                        LoginControl.ClearAccount();
                        LoginControl.ClearChannelAccount();
                        SetStateTitleMenu();
                        break;
                }
            });
        }

        /// <summary>
        /// Records SSNetPopup and returns straight to the title menu, so the SSNet button ends up
        /// reshowing the menu.
        /// </summary>
        private void SetStateSSNetPopup()
        {
            SetState((int)STATE.SSNetPopup);
            SetStateTitleMenu();
        }

        /// <summary>
        /// Logs in to the SDK and branches on the result. Login logs in and Create starts a new
        /// game. SSNet logs in only if a usable local account exists, and otherwise starts a new
        /// game. Cancel returns to the menu. Except or an unknown result shows a system error and
        /// leaves the state at SdkLogin with no further step.
        /// </summary>
        private void SetStateAnySdkLogin()
        {
            SetState((int)STATE.SdkLogin);

            LoadingIndicator.Active();

            AnySdkControl.LoginToSdk((AnySdkControl.SDK_LOGIN_RESULT result) =>
            {
                LoadingIndicator.Complete();
                switch (result)
                {
                    case AnySdkControl.SDK_LOGIN_RESULT.Login:
                        SetStateLogin();
                        break;
                    case AnySdkControl.SDK_LOGIN_RESULT.Create:
                        SetStateNewGame();
                        break;

                    case AnySdkControl.SDK_LOGIN_RESULT.SSNet:
                        if (LoginControl.IsAccountExists && LoginControl.IsLoginAvailable)
                        {
                            SetStateLogin();
                        }
                        else
                        {
                            SetStateNewGame();
                        }
                        break;

                    case AnySdkControl.SDK_LOGIN_RESULT.Cancel:
                        SetStateTitleMenu();
                        break;
                    
                    case AnySdkControl.SDK_LOGIN_RESULT.Except:
                    default:
                        ViewControl.OpenSystemErrorPopup("BAD SDK FLOW");
                        break;
                }
            });
        }

        /// <summary>
        /// PlayTutorialAutoSync returns a bool, and the lobby opens only when it returns false.
        /// When it returns true, this scene opens no scene itself.
        /// </summary>
        private void SetStateNextScene()
        {
            SetState((int)STATE.NextScene);

            if (!TutorialControl.PlayTutorialAutoSync())
            {
                SetStateOpenScene(SceneControl.SCENE_TYPE.Lobby);
            }
        }
        #endregion

        #region Local Function
        /// <summary>
        /// Seconds between tip changes, read from PlayerPrefs at start; together with the begin
        /// time below it drives OnUpdateLoadingTip.
        /// </summary>
        float loadingTipTerm;
        float loadingTipBeginTime;
        /// <summary>
        /// Shows the first tip and adds the timer task, unless the view already shows a tip. The
        /// tip_Term value defaults to 5 seconds when unset. A value of 0 or less turns tips off
        /// entirely, and then no task is added.
        /// </summary>
        private void StartShowLoadingTip()
        {
            if (MainView.IsShowLoadingTip)
            {
                return;
            }

            loadingTipTerm = PlayerPrefs.GetFloat("tip_Term", 5f);
            if (0 >= loadingTipTerm)
            {
                return;
            }
            MainView.SetLoadingTipText(ViewControl.GetLoadingTip());
            loadingTipBeginTime = Time.realtimeSinceStartup;

            AddMultipleTask(OnUpdateLoadingTip);
        }

        private void StopShowLoadingTip()
        {
            RemoveMultipleTask(OnUpdateLoadingTip);
        }

        /// <summary>
        /// Changes the tip once the term has passed. With term 5 and begin 10.0, a check at 14.9
        /// does nothing, and a check at 15.2 sets begin to 15.2 and fetches a new tip. The timer
        /// restarts even when the new tip is empty, and the old text then stays.
        /// realtimeSinceStartup keeps counting when Time.timeScale changes.
        /// </summary>
        private void OnUpdateLoadingTip()
        {
            float current   = Time.realtimeSinceStartup;
            float playTime  = current - loadingTipBeginTime;

            if (playTime < loadingTipTerm)
            {
                return;
            }

            loadingTipBeginTime = current;

            string text = ViewControl.GetLoadingTip();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            MainView.SetLoadingTipText(text);
        }
        #endregion
    }
}
