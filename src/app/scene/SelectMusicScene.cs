/*
 * Runs the song-selection screen: the player browses a list of chapter headers, chapter rewards
 * and songs, picks a difficulty and a song, hears a looping preview, and then starts play. OnOpen
 * wires the view's button events and the observer callbacks. A small state machine then waits for
 * the view hierarchy, restores the earlier selection, downloads any missing song assets, plays the
 * ticket animation and fades to the in-game loading scene. The selection lives in GameControl
 * (SelectedMusicCode, SelectedDifficult), and the slot list lives in
 * SelectMusicControl.DisplayList, which UpdateSlots rebuilds and UpdateMusicList pushes into the
 * circular panel. OnClose undoes the registrations and audio handles made in OnOpen, so the two
 * lists must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.view.selectmusic;

using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.app.scene
{
    /// <summary>
    /// Scene subclass driven through the base lifecycle hooks OnOpen, OnClose, OnUpdate and OnBack;
    /// state changes go through SetState with STATE values cast to int.
    /// </summary>
    public class SelectMusicScene : Scene
    {
        /// <summary>
        /// Static, so it is shared by every instance; it is incremented once per OnOpen and so
        /// counts how many times this scene has opened.
        /// </summary>
        public static int Generation;

        /// <summary>
        /// Each SetStateX method first records its value with SetState and then does the work for
        /// that state.
        /// </summary>
        public enum STATE
        {
            Wait = 0,   // 로딩
            WaitDone,   // 로딩 완료 (대기)

            PurchasePopup,  // 구입 유도 팝업 확인후

            InstallCheck,   // 설치 확인

            /// <summary>
            /// Set while rank data loads and the ticket animation and the screen fade run, just
            /// before the switch to the in-game loading scene.
            /// </summary>
            GoToIngame,
        }

        /// <summary>
        /// Cast from MainViewComponent in OnOpen; almost every handler below dereferences it.
        /// </summary>
        private SelectMusicView MainView;
        /// <summary>
        /// Sound handles prepared in OnOpen and closed and nulled in OnClose; the open and select
        /// handles are both built from SOUND_SELECT.
        /// </summary>
        private MiniAudioCS SFXSelectFastest;
        private MiniAudioCS SFXOpenFastest;
        private MiniAudioCS SFXCloseFastest;

        /// <summary>
        /// Folder tag for each chapter in ChapterControl.OrderList order; UpdateSlots passes the
        /// whole array, so the list is built with every chapter folder included.
        /// </summary>
        private int[] ChapterFoldersAll;
        /// <summary>
        /// Written by the download callback in InstallMusic and read by the gauge popup's progress
        /// callback, so the two closures share progress through this field; it holds a fraction
        /// such as 0.42 for 42 percent.
        /// </summary>
        private float downloadProgress;

        /// <summary>
        /// A value of -1 means no preview; IsPlayingPreview compares against this code so that
        /// choosing the song already previewing does not restart it.
        /// </summary>
        private short previewMusicCode = -1;
        private string previewPath = string.Empty;
        /// <summary>
        /// A null value means nothing is playing; StopPreview, PausePreview, ResumePreview and the
        /// fade-out all check it first.
        /// </summary>
        private MiniAudioCS previewHandle = null;

        /// <summary>
        /// Fade-out state: StopPreviewWithFadeOut fills these four fields and OnUpdate advances
        /// them through UpdateStopPreviewVolume until the preview stops.
        /// </summary>
        private bool isStopPreviewWithFadeOut = false;
        private float stopPreviewWithFadeOutStartSec = 0;
        private float stopPreviewWithFadeOutLengthSec = 0;
        private float stopPreviewWithFadeOutStartVolume = 0;

        //============================================================================

        protected override void OnOpen()
        {
            Capabilities.Add("user-info", string.Empty);
            Capabilities.Add("floating-btn", string.Empty);

            // The cast throws InvalidCastException if the scene's main view component is not a
            // SelectMusicView.
            MainView = (SelectMusicView)MainViewComponent;

            Generation++;

            // Stays active until the delayed callback in SetStateWaitDone calls Complete.
            LoadingIndicator.Active();

            // Each entry maps the chapter at that OrderList position to its folder tag; the array
            // is rebuilt on every open.
            ChapterFoldersAll = new int[ChapterControl.Map.Count];
            for (int i = 0; i < ChapterControl.OrderList.Count; i++) {
                ChapterControl.Data cd = ChapterControl.OrderList[i];
                ChapterFoldersAll[i] = SelectMusicControl.ChapterCodeToFolderTag(cd.Code);
            }

            // Paired with UnloadTicketBomb in OnClose.
            if (GamePanels.Instance.User) {
                GamePanels.Instance.User.LoadTicketBomb();
            }

            // Stops every background track, so only the song preview is heard on this screen.
            BgmPlayer.StopAll();

            // The panel calls MusicListUpdate whenever it needs a visible slot filled with data.
            MainView.MusicListPanel.OnEventUpdateData = MusicListUpdate;

            // The array order is the difficulty button index: OnDifficult maps index 0, 1, 2 to
            // EASY, NORMAL, HARD.
            MainView.SetDifficultTexts(new string[] {
                    LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_90103001), // EASY
                    LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_90103002), // NORMAL
                    LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_90103003), // HARD
                });

            MainView.SetGemBtnText(LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_80604003), // 구매 유도 버튼
                LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_80604001)); // 구매 유도 타이틀

            SFXSelectFastest = SoundFx.Optimize(AssetControl.SOUND_SELECT);
            SFXOpenFastest = SoundFx.Optimize(AssetControl.SOUND_SELECT);
            SFXCloseFastest = SoundFx.Optimize(AssetControl.SOUND_UNEQUIP);

            // Difficulty buttons carry their index as the GameObject name; int.Parse throws
            // FormatException if a name is not numeric.
            MainView.AddEvent((int)SelectMusicView.EVENT.Difficult, (int evt, GameObject go) => {
                OnDifficult(int.Parse(go.name));
            });

            MainView.AddEvent((int)SelectMusicView.EVENT.Select, (int evt, GameObject go) => {
                // Slot objects are named by panel item index, and subtracting ItemOffsetCount
                // turns that into a DisplayList index; for example a name of "5" with an offset of
                // 2 selects DisplayList[3].
                OnSelect(int.Parse(go.name) - MainView.MusicListPanel.ItemOffsetCount);
            });

            MainView.AddEvent((int)SelectMusicView.EVENT.MusicRecord, (int evt, GameObject go) => {
                OnMusicRank();
            });

            MainView.AddEvent((int)SelectMusicView.EVENT.Info, (int evt, GameObject go) => {
                OnInfo();
            });

            MainView.AddEvent((int)SelectMusicView.EVENT.Next, (int evt, GameObject go) => {
                OnNext();
            });

            MainView.AddEvent((int)SelectMusicView.EVENT.Shop, (int evt, GameObject go) => {
                OnShop();
            });

            MainView.AddEvent((int)SelectMusicView.EVENT.Unlock, (int evt, GameObject go) => {
                OnUnlock();
            });

            MainView.BtnUnlock.Text = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_80604004); // 스테이지 구입 버튼
            MainView.BtnShop.Text = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_80604005);     // 상점 이동 버튼
            MainView.BtnNext.Text = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_80104001);     // 출격 버튼

            // Card and theme changes rebuild the team panel; the default parameters of UpdateTeam
            // let it serve both as an observer callback and as a direct call.
            ObserverMap.Regist(ObserverMap.TYPE.USER_INVENTORY_CHANGE_CARD_INFO, UpdateTeam);
            ObserverMap.Regist(ObserverMap.TYPE.USER_INVENTORY_CHANGE_CARD_AWAKEN, UpdateTeam);
            ObserverMap.Regist(ObserverMap.TYPE.USER_INVENTORY_CHANGE_THEME_INFO, UpdateTeam);

            // Slot or sprite updates from elsewhere rebuild the slot list and resize the panel
            // through UpdateMusicListExternal.
            ObserverMap.Regist(ObserverMap.TYPE.UPDATE_SELECT_MUSIC_SLOT, UpdateMusicListExternal);
            ObserverMap.Regist(ObserverMap.TYPE.SENSE_SPRITE_LOAD_DONE, UpdateMusicListExternal);

            // New play results or extra resources refresh only the player's own record for the
            // selected song.
            ObserverMap.Regist(ObserverMap.TYPE.UPDATE_RESULT_DATA, UpdateSelectMusicRecordViewData_MyRecord);
            ObserverMap.Regist(ObserverMap.TYPE.UPDATE_SIMPLE_LIVE_RESULT_DATA, UpdateSelectMusicRecordViewData_MyRecord);       
            
            ObserverMap.Regist(ObserverMap.TYPE.UPDATE_EXTRA_RESOURCE_BY_MUSIC_RESULT, UpdateSelectMusicRecordViewData_MyRecord);
            ObserverMap.Regist(ObserverMap.TYPE.UPDATE_SIMPLE_LIVE_EXTRA_RESOURCE_BY_MUSIC_RESULT, UpdateSelectMusicRecordViewData_MyRecord);

            // Current time is converted from milliseconds to seconds before it is stored.
            SSFiveRocks.StartTimeStampSec = TimeControl.CurrentTimeMs.MsToSec();

            // Everything stays hidden until the WaitDone callback calls ShowOpen.
            MainView.HideAll();
            SetStateWait();
        }

        protected override void OnClose()
        {
            // Stops at once and resets every preview field; no fade is used here.
            StopPreview();

            if (GamePanels.Instance.User) {
                GamePanels.Instance.User.UnloadTicketBomb();
            }

            // Each handle is closed and then nulled, so a second close finds null and skips it.
            if (null != SFXSelectFastest) {
                SFXSelectFastest.Close();
                SFXSelectFastest = null;
            }

            if (null != SFXOpenFastest) {
                SFXOpenFastest.Close();
                SFXOpenFastest = null;
            }

            if (null != SFXCloseFastest) {
                SFXCloseFastest.Close();
                SFXCloseFastest = null;
            }

            // Must mirror the Regist calls in OnOpen one for one, with the same event types and
            // the same methods.
            ObserverMap.Unregist(ObserverMap.TYPE.USER_INVENTORY_CHANGE_CARD_INFO, UpdateTeam);
            ObserverMap.Unregist(ObserverMap.TYPE.USER_INVENTORY_CHANGE_CARD_AWAKEN, UpdateTeam);
            ObserverMap.Unregist(ObserverMap.TYPE.USER_INVENTORY_CHANGE_THEME_INFO, UpdateTeam);

            ObserverMap.Unregist(ObserverMap.TYPE.UPDATE_SELECT_MUSIC_SLOT, UpdateMusicListExternal);
            ObserverMap.Unregist(ObserverMap.TYPE.SENSE_SPRITE_LOAD_DONE, UpdateMusicListExternal);

            ObserverMap.Unregist(ObserverMap.TYPE.UPDATE_RESULT_DATA, UpdateSelectMusicRecordViewData_MyRecord);
            ObserverMap.Unregist(ObserverMap.TYPE.UPDATE_SIMPLE_LIVE_RESULT_DATA, UpdateSelectMusicRecordViewData_MyRecord);

            ObserverMap.Unregist(ObserverMap.TYPE.UPDATE_EXTRA_RESOURCE_BY_MUSIC_RESULT, UpdateSelectMusicRecordViewData_MyRecord);
            ObserverMap.Unregist(ObserverMap.TYPE.UPDATE_SIMPLE_LIVE_EXTRA_RESOURCE_BY_MUSIC_RESULT, UpdateSelectMusicRecordViewData_MyRecord);

            SceneControl.IsUpdateGC = true;
        }

        protected override void OnUpdate()
        {
            SleepTimeoutWrapper.UpdateSystemSetting();
            // The preview fade-out is driven from here, so its volume drops once per frame.
            UpdateStopPreviewVolume();
        }

        protected override void OnBack()
        {
            // Plays the close sound only if OnClose has not already released it.
            if (null != SFXCloseFastest) {
                SFXCloseFastest.Play(1f, 0.5f, 0f, false);
            }

            // Back always leads to the lobby scene.
            SetStateOpenScene(SceneControl.SCENE_TYPE.Lobby);
        }

        //============================================================================

        private void SetStateWait()
        {
            SetState((int)STATE.Wait);

            // The task moves to WaitDone once MainView reports its hierarchy is done; until then
            // the scene stays in Wait.
            StateTask (() => {
                if (MainView.IsDoneHierarchy) {
                    SetStateWaitDone();
                }
            });
        }

        private void SetStateWaitDone()
        {
            SetState((int)STATE.WaitDone);

            Fade.Close();

            // After a 0.25 second wait the order matters: the difficulty is set first because
            // UpdateSlots builds the list for it, AutoSelectMusic needs the rebuilt DisplayList,
            // and the panel must be sized before it scrolls to the selection.
            Wait.Active (0.25f, true, _ => {
                LoadingIndicator.Complete();

                // Also refreshes the difficulty buttons and the background movie.
                SetDifficult(GameControl.SelectedDifficult);
                UpdateSlots();
                // Only the side effect on GameControl.SelectedMusicCode is used; the returned code
                // is ignored.
                AutoSelectMusic();
                UpdateMusicList();
                // Passing false makes the list jump to the selected song rather than animate
                // there.
                UpdateAndScrollToSelectedMusic(false);     // 원위치 시킨다.

                MainView.IsTouchBlocking = false;

                MainView.StarTotal.Refresh(GameControl.StarCountAll);

                MainView.ShowOpen();

                // SelectedMusic is null when no song could be chosen, and then no preview starts.
                if (null != GameControl.SelectedMusic) {
                    PlayPreview(GameControl.SelectedMusic);
                }

                SleepTimeoutWrapper.SetSystemSetting();
            });
        }

        /// <summary>
        /// Opens the purchase prompt set up for the GAMEOVER scene type and records when the player
        /// closed it.
        /// </summary>
        private void SetStatePurchasePopup()
        {
            SetState((int)STATE.PurchasePopup);

            LoadingIndicator.Active();

            // A null result means nothing is set up for that scene type, so the indicator is
            // simply cleared.
            PurchasePopupControl.Data popData = PurchasePopupControl.FindBySceneType(PurchasePopupControl.UseSceneType.GAMEOVER);
            if (null != popData) {
                PurchaseInductionPopup.Params p = new PurchaseInductionPopup.Params();
                p.data = popData;
                Popup.Open("Popup_PurchaseInduction", p, (pop, btn) => {
                    LoadingIndicator.Complete();

                    // The current time is stored as the confirm time for the GAMEOVER type
                    // whichever button closed the popup.
                    PurchasePopupControl.SetPurchasePopupConfirmTimeMs(PurchasePopupControl.UseSceneType.GAMEOVER, TimeControl.CurrentTimeMs);
                });
            }
            else {
                LoadingIndicator.Complete();
            }
        }

        /// <summary>
        /// Songs that are fully installed go straight to play; otherwise the network is checked
        /// before any download.
        /// </summary>
        private void SetStateInstallCheck()
        {
            SetState((int)STATE.InstallCheck);

            // GameControl.SelectedMusic must be non-null here, because IsInstalledAll is read from
            // it.
            MusicControl.Data music = GameControl.SelectedMusic;
            if (music.IsInstalledAll) {
                SetStateGoToIngame();
            }
            else {
                SoundFx.Play(AssetControl.SOUND_SELECT);

                // With no network the popup's OK re-runs this whole check, which reads
                // reachability again; any other button leaves the scene in InstallCheck.
                if (Application.internetReachability == NetworkReachability.NotReachable) { // 네트워크 접속 불가
                    ViewControl.OpenNetworkNotConnectedPopup((pop, btn) => {

                        if (btn.isOk) {
                            SetStateInstallCheck();
                        }
                    });
                } else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) { // 모바일 데이터
                    // On mobile data the download starts only after the player confirms the
                    // warning.
                    ViewControl.OpenDownloadByDataWarningPopup((pop, btn) => {

                        if (btn.isOk) {
                            InstallMusic (music);
                        }
                    });
                } else {
                    // Other reachable networks download without asking.
                    InstallMusic (music);
                }
            }
        }

        /// <summary>
        /// A one-button notice; only its OK opens the shop on the ticket tab, and closing it any
        /// other way does nothing.
        /// </summary>
        private void OpenTicketEmptyPopup()
        {
            ShopPopup.Params popParam = new ShopPopup.Params();
            popParam.icon = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_60401001);       // 티켓
            popParam.title = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_60402001);      // 티켓 얻기
            popParam.message = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_60403003);    // 팝업 메세지
            popParam.btnOkText = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_60404001);  // 상점 이동 버튼

            Popup.Open("Popup_Notice_1Btn", popParam, (pop, btn) => {
                if (btn.isOk) {
                    ShopPopup.Params p = new ShopPopup.Params();
                    p.icon = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_60101001);          // 상점
                    p.title = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_60102001);         // 상점
                    p.type = ShopPopup.TYPE.Ticket;
                    Popup.OpenByScene("Popup_Shop", p);
                }
            });
        }
        
        /// <summary>
        /// Starts the download and opens a gauge popup that polls progress; the download callback
        /// later shows either the failure popup, whose retry calls this method again, or the
        /// success popup, whose OK goes to play.
        /// </summary>
        private void InstallMusic (MusicControl.Data md)
        {
            // Reset so a retry's gauge starts from zero instead of the last attempt's value.
            downloadProgress = 0;
            // One Params object is shared by the gauge popup and, later, the failure or success
            // popup; fields those popups do not overwrite, such as progressCallback, keep their
            // gauge values.
            GaugePopup.Params p = new GaugePopup.Params();

            // The returned signal is kept so the gauge popup's close callback can cancel this
            // download.
            CancellableSignal signal = AssetControl.DownloadMusic (md, (progress, isDone, isFailed) => {
                downloadProgress = progress;
                
                // isDone is true for both outcomes, and isFailed tells them apart.
                if (isDone) {
                    if (isFailed) {
                        Popup failedPopup = Popup.Get ("Popup_Gauge_Failed");
                        p.icon = LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_120901001); // 스테이지 다운로드 실패
                        p.title = LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_120902001); // 다운로드 실패
                        p.message = LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_120903001); // 다운로드 실패 메세지
                        p.btnOkText = LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_120904001); // 재시도
                        p.btnCancelText = LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_120904002); // 취소
                        p.isFastRepaint = true;
                        
                        // Retry waits one second and then calls InstallMusic again, which builds
                        // new Params and a new signal; cancel does nothing more.
                        failedPopup.Open(p, (pop2, btn2) => {
                            if (btn2.isOk) {
                                LoadingIndicator.Active();

                                Wait.Active(1f, true, _ => {
                                    LoadingIndicator.Complete();

                                    InstallMusic(md);
                                });
                            }
                        });
                    }
                    else {
                        TipPopup succeedPopup = ((TipPopup)Popup.Get("Popup_Gauge_Succeed"));
                        p.icon = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_120801001); // 스테이지 다운로드 완료
                        p.title = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_120802001); // 다운로드 완료
                        p.btnOkText = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_120804001); // 시작
                        // Formats 1 with "P0" as "100 %", a full gauge with no decimals.
                        p.message = 1f.ToString("P0", CultureInfo.InvariantCulture);
                        p.isFastRepaint = true;

                        // Tips are not handed out on a timer here; tipLoop only replaces the tip
                        // text on the success popup.
                        p.isTipGive = false;
                        p.tipLoop = () => {
                            succeedPopup.tip.SetText(ViewControl.GetLoadingTip());
                        };
                        
                        // OK waits one second behind the loading indicator and then goes to play;
                        // any other button leaves the player on this screen.
                        succeedPopup.Open(p, (pop2, btn2) => {
                            if (btn2.isOk) {
                                LoadingIndicator.Active();

                                Wait.Active(1f, true, _ => {
                                    LoadingIndicator.Complete();

                                    SetStateGoToIngame();
                                });
                            }
                        });
                    }
                }
            });
         
            // The gauge opens after the download has started; its progressCallback writes
            // downloadProgress as text, for example 0.42 as "42.00 %", and returns the same
            // fraction for the bar.
            GaugePopup gaugePopup = ((GaugePopup)Popup.Get("Popup_Gauge"));
            p.icon = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_120701001); // 스테이지 다운로드
            p.title = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_120702001); // 내려 받는 중
            p.btnCancelText = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_120704001); // 취소
            // The starting text is "0.00 %" in the invariant culture's percent format.
            p.message = 0.ToString("P", CultureInfo.InvariantCulture);
            p.progressCallback = (GaugePopup pop) => {
                gaugePopup.MessageText = downloadProgress.ToString("P", CultureInfo.InvariantCulture);
                return downloadProgress;
            };
            // The first tip has no delay and no text; each tipLoop run stores the text SetText
            // returns into firstTipText.
            p.firstTipTerm = 0;
            p.firstTipText = null;
            p.isTipGive = true;
            p.tipTerm = ViewControl.LoadingTipTerm;
            p.tipLoop = () => {
                p.firstTipText = gaugePopup.tip.SetText(ViewControl.GetLoadingTip());
            };

            // The close callback cancels the download signal whatever button closed the gauge.
            gaugePopup.Open (p, (pop, btn) => {    
                CancellableSignal.Cancel(signal);
            });
        }
        
        /// <summary>
        /// Loads rank data for the selected song, then takes a ticket through the user panel
        /// animation unless the tutorial is still running, and then moves on to GoToIngameStep2.
        /// </summary>
        private void SetStateGoToIngame()
        {
            SetState((int)STATE.GoToIngame);

            System.DateTime dt = TimeControl.CurrentTime;
            MusicControl.Data music = GameControl.SelectedMusic;
            
            LoadingIndicator.Active();
            // Called with true here and in DoOpenMusicRanking but with false in SelectMusic.
            MusicRankingControl.LoadRankData(music.Code, true, musicRankingData => {
                LoadingIndicator.Complete();
                
                // During the tutorial no ticket is taken; OnNext also skips the ticket check then.
                if (TutorialControl.IsCompleted) {
                    SoundFx.Play(AssetControl.SOUND_START);

                    UserInfo user = GamePanels.Instance.User;
                    // Passes the count after one ticket is used; with Headphone at 3 the value is
                    // 2, and OnNext lets this run after the tutorial only when Headphone is above
                    // 0, so it is never negative.
                    user.PlayConsumeTicket (UserControl.Headphone - 1, () => {     // 포인트 소비 연출
                        GoToIngameStep2();
                    }); 
                }
                else {
                    GoToIngameStep2();
                }
            });
        }
        
        /// <summary>
        /// Sets the static in-game options for a normal play, starts the preview fade and switches
        /// scenes when the screen fade ends.
        /// </summary>
        private void GoToIngameStep2()
        {
            // These flags are static, so every value is written here rather than relying on what
            // an earlier play left behind.
            IngameView.EnableHud = true;
            IngameView.EnableMiss = true;
            IngameView.EnableJudgement = true;
            IngameView.EnableCoolbomb = true;
            IngameView.EnableCoolbombLong = true;
            IngameView.EnableNoteGuide = true;
            IngameView.EnableCardData = true;
            IngameView.EnableCardBonus = true;
            IngameView.EnableCardAction = true;
            IngameView.EnableCardChange = true;
            IngameView.EnableTopScore = true;
            IngameView.EnableMission = true;
            IngameView.EnableRaveAndGauge = true;
            IngameView.EnableRaveFx = true;
            IngameView.EnableRaveParticle = true;
            IngameView.EnableThemeBonus = true;
            IngameView.EnableAnalytics = true;
            IngameView.EnableNetwork = true;
            IngameView.IsSyncMode = false;
            // Until the tutorial is completed the play is both invincible and in tutorial mode.
            IngameView.IsInvincible = !TutorialControl.IsCompleted;
            IngameView.IsTutorialPlay = !TutorialControl.IsCompleted;
            IngameView.IsCustomMode = false;
            IngameView.IsLogin = LoginControl.IsLogined;
            
            GameControl.PlayMode = GameControl.PLAYMODE_TYPE.Game;

            // The 0.7 second preview fade runs longer than the 0.5 second screen fade, so the
            // scene switch happens first and OnClose then stops whatever is left.
            StopPreviewWithFadeOut (0.7f);

            Fade.Out (Color.black, 0.5f, () => {
                // The movie panel is closed only if it exists.
                if (OutGameMovie.Instance) {
                    OutGameMovie.Instance.Close();
                }

                SetStateOpenScene (SceneControl.SCENE_TYPE.IngameLoading);
            });
        }
        
        /// <summary>
        /// Stores the difficulty and lights button i when (int)difficulty equals i, so the button
        /// order must match the integer values of Difficult.
        /// </summary>
        private void SetDifficult(Difficult difficult)
        {
            GameControl.SelectedDifficult = difficult;
            for (int i = 0; i < MainView.Difficult.Length; i++) {
                MainView.Difficult[i].Refresh((int)GameControl.SelectedDifficult == i);
            }

            // Reopens the background movie when it is not the one this scene needs.
            UpdateMovie();
        }

        /// <summary>
        /// Rebuilds SelectMusicControl.DisplayList for the chapter view at the current difficulty
        /// with every chapter folder in ChapterFoldersAll.
        /// </summary>
        private void UpdateSlots(bool isAutoOpenSelectedMusicFolder = true)
        {
            int[] folders = null;
            folders = ChapterFoldersAll;

            SelectMusicControl.Open (SelectMusicControl.OPTION.Chapter, GameControl.SelectedDifficult, folders);
        }

        /// <summary>
        /// A negative lastPosition, the default -1, keeps the panel's current scroll; the panel is
        /// then resized to the DisplayList count and redrawn.
        /// </summary>
        private void UpdateMusicList(float lastPosition = -1, bool isAnimation = false)
        {
            if (0 > lastPosition) {
                lastPosition = MainView.MusicListPanel.CurrentScrollPosition;
            }
            
            // The list algorithm is set before SetItemCount, which lays out the items.
            MainView.MusicListPanel.ListAlgorithm = UIDraggableCircularPanel.LIST_ALGORITHM.RECOMMEND_NEARBY;
            MainView.MusicListPanel.SetItemCount(SelectMusicControl.DisplayList.Count, lastPosition, isAnimation);
            MainView.Refresh();
        }
        
        /// <summary>
        /// Observer callback; it returns early when the view or its panel is already gone, which
        /// Unity's object test also catches for destroyed components.
        /// </summary>
        private void UpdateMusicListExternal(int evt, object obj)
        {
            if (!MainView || !MainView.MusicListPanel) {
                return;
            }
            UpdateSlots();
            UpdateMusicList();
        }
        
        /// <summary>
        /// offsetIndex points into DisplayList while controlOriginalArrayIndex picks the pooled
        /// slot control; the slot's shared Params objects are filled in place instead of newly
        /// made.
        /// </summary>
        private void MusicListUpdate(UIDraggableCircularPanel.OnEventUpdateDataParam e)
        {
            SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[e.offsetIndex];
            SelectMusicSlot msSlot = MainView.Slots[e.controlOriginalArrayIndex];
            SelectMusicSlot.Params param = msSlot.GetSharedParam();
            SelectMusicHeader.Params headerParam = msSlot.Header.GetSharedParam();
            SelectMusicReward.Params rewardParam = msSlot.Reward.GetSharedParam();
            SelectMusicObject.Params musicParam = msSlot.Music.GetSharedParam();
            msSlot.Refresh(GetSlotViewData(e.offsetIndex, slot, param, headerParam, rewardParam, musicParam));
        }
        
        /// <summary>
        /// A code of -1 or below means no selection, so the record and info panels are cleared
        /// instead.
        /// </summary>
        private void UpdateAndScrollToSelectedMusic(bool scrollAnim)
        {
            if (-1 < GameControl.SelectedMusicCode) {
                SelectMusic(GameControl.SelectedMusicCode, true, true, scrollAnim);
            }
            else {
                DeselectMusic(false);
            }
        }

        /// <summary>
        /// Keeps the current song if it exists; otherwise, with no code set, scans DisplayList for
        /// the first unlocked song without a grade at this difficulty, and failing that picks a
        /// random unlocked one. For example, with A locked, B graded and C ungraded, C is chosen;
        /// with only B and D graded, one of them is chosen at random; with none, the code stays -1.
        /// </summary>
        private short AutoSelectMusic()
        {
            MusicControl.Data md = GameControl.SelectedMusic;
            if (null != md) {
                return md.Code;
            } else {
                if (0 > GameControl.SelectedMusicCode) {
                    // MusicControl.Map.Count is only used as a starting capacity for the list.
                    List<MusicControl.Data> save = new List<MusicControl.Data>(MusicControl.Map.Count);
                    for (int i = 0; i < SelectMusicControl.DisplayList.Count; i++) {
                        SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[i];
                        md = slot.Music;
                        if (null != md) {
                            if (!GameControl.IsUnlock (md)) {
                                continue;
                            }

                            if (!GameControl.ContainsGradeByDifficult (md.Code, GameControl.SelectedDifficult)) {
                                GameControl.SelectedMusicCode = md.Code;
                                break;
                            }
                            else {
                                save.Add(md);
                            }
                        }
                    }

                    if ((0 > GameControl.SelectedMusicCode) && (0 < save.Count)) {
                        // The integer Random.Range excludes its upper bound, so the index is
                        // between 0 and Count - 1.
                        int index = UnityEngine.Random.Range(0, save.Count);
                        GameControl.SelectedMusicCode = save[index].Code;
                    }
                }
                // A code of 0 or more whose song lookup returned null is returned unchanged.
                return GameControl.SelectedMusicCode;
            }
        }
        
        /// <summary>
        /// Unless force is set, choosing the song already selected does nothing; otherwise it
        /// stores the code, plays the preview, redraws the slot, loads records, refreshes the team
        /// panel, scrolls and updates the buttons.
        /// </summary>
        private void SelectMusic(short musicCode, bool force, bool scroll, bool scrollAnim)
        {   
            if (force || (musicCode != GameControl.SelectedMusicCode)) {
                GameControl.SelectedMusicCode = musicCode;
                if (-1 < GameControl.SelectedMusicCode) {
                    // A song missing from the list makes the slots and the panel rebuild, so the
                    // display index lookup below works on the new list.
                    int index = SelectMusicControl.FindMusicIndex(GameControl.SelectedMusicCode);
                    if (-1 == index) {
                        UpdateSlots();
                        UpdateMusicList();
                    }
                    
                    index = SelectMusicControl.MusicCodeToDisplayIndex(musicCode);
                    SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[index];
                    MusicControl.Data md = slot.Music;
                    
                    // PlayPreview does nothing if this song is already previewing.
                    PlayPreview (md);
                    
                    // GetSlot returns null when the slot is off screen; the panel fills it later
                    // through MusicListUpdate.
                    SelectMusicSlot msSlot = MainView.GetSlot(index);
                    if (null != msSlot) {
                        SelectMusicSlot.Params param = GetSlotViewData(index, slot, msSlot.GetSharedParam());
                        msSlot.Refresh(param);
                    }

                    // The record panels are filled only when the rank data callback runs, using
                    // the song captured in md.
                    MusicRankingControl.LoadRankData(md.Code, false, musicRankingData => {
                        Record curRecord = GameControl.GetRecord(md.Code);

                        MusicRankingControl.Ranking wr = musicRankingData.CalcWorldRanker (UserControl.Me, curRecord);
                        MainView.MusicRecord.UpdateWorldRecord(GetSelectMusicRecordViewData_WorldRecord (wr, MainView.MusicRecord.GetSharedParam()));
                        MainView.MusicRecord.UpdateMyRecord(GetSelectMusicRecordViewData_MyRecord(curRecord, MainView.MusicRecord.GetSharedParam()));
                    });

                    UpdateTeam();
                    
                    // With scroll the panel moves to the song, animated or not; otherwise the view
                    // is only redrawn.
                    if (scroll) {
                        MainView.ScrollTo(index, scrollAnim);
                    }
                    else {
                        MainView.Refresh();
                    }
                    
                    SetButton(slot);
                }
                else {
                    DeselectMusic(false);
                }
            }
        }
        
        /// <summary>
        /// Hides all three action buttons and then shows at most one. A locked chapter or a locked
        /// FREE song shows a disabled Next, an unlocked song shows an enabled Next, and other
        /// locked songs show Unlock with a price or Shop depending on the player's access.
        /// </summary>
        private void SetButton(SelectMusicControl.Slot slot)
        {
            MainView.BtnUnlock.gameObject.SetActive(false);
            MainView.BtnShop.gameObject.SetActive(false);
            MainView.BtnNext.gameObject.SetActive(false);

            // The time taken here is used by the one-day lock check below.
            DateTime dt = TimeControl.CurrentTime;

            bool isOpenedChapterReward = GameControl.IsUnlock_Chapter(slot.Chapter);
            if (isOpenedChapterReward) {
                bool isOpen = GameControl.IsUnlock(slot.Music);
                if (isOpen) {
                    MainView.BtnNext.gameObject.SetActive(true);
                    MainView.BtnNext.IsEnable = true;
                }
                else {
                    switch (slot.Music.MusicType) {
                    case MusicType.FREE:
                        MainView.BtnNext.gameObject.SetActive(true);
                        MainView.BtnNext.IsEnable = false;
                        break;

                    case MusicType.ONE_DAY_LOCK:
                        // Shop appears only for a player with neither special nor super access
                        // while the song is locked at this moment; everyone else gets Unlock with
                        // the price.
                        if (!UserControl.IsSpecial && !UserControl.IsSuper && slot.Music.IsOneDayLocked (dt)) {
                            MainView.BtnShop.gameObject.SetActive(true);
                        }
                        else {
                            MainView.BtnUnlock.gameObject.SetActive(true);
                            // The price is shown with thousands separators, for example 1500 as
                            // "1,500".
                            MainView.BtnUnlock.PriceLabel.text = slot.Music.UnlockPrice.ToCommaSeparatedString();
                        }
                        break;

                    // Special or super access lets the player buy the song; others are sent to the
                    // shop.
                    case MusicType.SPECIAL_ACCESS:
                        if (UserControl.IsSpecial || UserControl.IsSuper) {
                            MainView.BtnUnlock.gameObject.SetActive(true);
                            MainView.BtnUnlock.PriceLabel.text = slot.Music.UnlockPrice.ToCommaSeparatedString();
                        }
                        else {
                            MainView.BtnShop.gameObject.SetActive(true);
                        }
                        break;

                    // Only super access unlocks here; special access alone still leads to the
                    // shop.
                    case MusicType.SUPER_ACCESS:
                        if (UserControl.IsSuper) {
                            MainView.BtnUnlock.gameObject.SetActive(true);
                            MainView.BtnUnlock.PriceLabel.text = slot.Music.UnlockPrice.ToCommaSeparatedString();
                        }
                        else {
                            MainView.BtnShop.gameObject.SetActive(true);
                        }
                        break;
                    }
                }
            }
            else {
                MainView.BtnNext.gameObject.SetActive(true);
                MainView.BtnNext.IsEnable = false;
            }
        }
        
        /// <summary>
        /// Clears the selection and shows placeholders: the null world and own records make the
        /// record panels show default text, and the start button is disabled.
        /// </summary>
        private void DeselectMusic(bool stopMusic)
        {
            if (stopMusic) {
                StopPreviewWithFadeOut(0.7f);
            }
            
            // Cleared before the panels are redrawn, so views that test the selected code see no
            // selection.
            GameControl.SelectedMusicCode = -1;
            
            MainView.MusicRecord.UpdateWorldRecord(GetSelectMusicRecordViewData_WorldRecord (null, MainView.MusicRecord.GetSharedParam()));
            MainView.MusicRecord.UpdateMyRecord(GetSelectMusicRecordViewData_MyRecord(null, MainView.MusicRecord.GetSharedParam()));
            
            MainView.MusicInfo.UpdateInfo(null);
            MainView.EnableStartButton (false);
            MainView.Refresh();
        }
        
        /// <summary>
        /// Static, so it is shared across instances; it holds the tag of the last opened folder and
        /// is read after the list rebuild to find that folder's header.
        /// </summary>
        private static int finalFolderTag = -1;
        /// <summary>
        /// Opens or closes a folder, keeping the scroll position steady, and afterwards selects the
        /// first song under an opened folder or drops a selection that is no longer listed.
        /// </summary>
        private void SelectFolder(int slotIndex, SelectMusicControl.Slot slot, bool open)
        {
            SelectMusicControl.FoldableData data = (SelectMusicControl.FoldableData)slot.Data;
            // Cached before the rebuild so the list can be put back at the same place.
            float cachedCurrentScrollPosition = MainView.MusicListPanel.CurrentScrollPosition;
            int[] folders = null;
            if (open) {
                finalFolderTag = data.FolderTag;
                folders = new int[] { finalFolderTag };

                // 앞에 열려있는 놈이 있으면, 위치를 잡기 위해서 스크롤 보정
                int firstOpenedHeaderSlotIndex = SelectMusicControl.FindFirstOpenedHeaderIndex (0, SelectMusicControl.DisplayList.Count);
                // If a folder above the clicked slot is already open, its header plus its
                // sub-slots are removed from the scroll offset; for example 4 sub-slots and an
                // item size of 120 subtract (4 + 1) * 120 = 600.
                if ((-1 != firstOpenedHeaderSlotIndex) && (firstOpenedHeaderSlotIndex < slotIndex)) {
                    SelectMusicControl.Slot firstOpenedHeaderSlot = SelectMusicControl.DisplayList [firstOpenedHeaderSlotIndex];
                    SelectMusicControl.FoldableData firstOpenedHeaderData = (SelectMusicControl.FoldableData)firstOpenedHeaderSlot.Data;

                    int totalSubSlotCount = firstOpenedHeaderData.SubSlotCount + 1;
                    cachedCurrentScrollPosition -= totalSubSlotCount * MainView.MusicListPanel.ItemSize;
                }
            }
            
            // The rebuild is animated and starts from the corrected position.
            UpdateMusicList(cachedCurrentScrollPosition, true);
            
            if (open) {
                // The header index is looked up again after the rebuild; the slot just after it is
                // the folder's first entry, and a non-song entry there clears the selection.
                slotIndex = SelectMusicControl.FindHeaderIndex (finalFolderTag);
                SelectMusicControl.Slot firstSubSlot = SelectMusicControl.DisplayList [slotIndex + 1];
                MusicControl.Data md = firstSubSlot.Music;
                if (null != md) {
                    SelectMusic(md.Code, true, true, true);
                }
                else {
                    DeselectMusic(false);
                }
            }
            else {
                // On close, a selected song that no longer appears in the list is deselected.
                short selectedMusicCode = GameControl.SelectedMusicCode;
                if (-1 < selectedMusicCode) {
                    int index = SelectMusicControl.FindMusicIndex(selectedMusicCode);
                    if (-1 == index) {
                        DeselectMusic(false);
                    }
                }
            }
        }
       
        /// <summary>
        /// Starts the preview only for a song not already previewing: the old one is stopped, the
        /// installed file URI is resolved from the song's preview path and played through
        /// BgmPlayer, and any pending fade flag is cleared so it cannot lower the new track.
        /// </summary>
        private void PlayPreview(MusicControl.Data md)
        {
            if (!IsPlayingPreview(md)) {
                StopPreview();

                previewMusicCode = md.Code;
                previewPath = WWWFile.DownloadPath.GetFileInstalledUri(md.SoundPreviewDownloadPath);
                previewHandle = BgmPlayer.Play(previewPath, true, 1.0f, true);
                isStopPreviewWithFadeOut = false;
            }
        }
        
        /// <summary>
        /// Only the music code is compared, so this is true for the song even while it is fading
        /// out.
        /// </summary>
        private bool IsPlayingPreview(MusicControl.Data md)
        {
            return (previewMusicCode == md.Code);
        }
        
        /// <summary>
        /// Pause and resume act on the raw handle and do nothing when no preview exists.
        /// </summary>
        private void PausePreview()
        {
            if (null != previewHandle) {
                MiniAudioCS.Pause(previewHandle.Handle);
            }
        }
        
        private void ResumePreview()
        {
            if (null != previewHandle) {
                MiniAudioCS.Resume(previewHandle.Handle);
            }
        }
        
        /// <summary>
        /// Stops the track by its path and resets every preview field; with no handle it does
        /// nothing.
        /// </summary>
        private void StopPreview()
        {
            if (null != previewHandle) {
                BgmPlayer.Stop (previewPath);
                previewHandle = null;
                previewPath = string.Empty;
                previewMusicCode = -1;
                isStopPreviewWithFadeOut = false;
            }
        }
        
        /// <summary>
        /// Records the fade start time, its length and the current volume for
        /// UpdateStopPreviewVolume; a volume of 0 or less stops the preview at once instead.
        /// </summary>
        private void StopPreviewWithFadeOut(float length)
        {
            if (null != previewHandle) {
                isStopPreviewWithFadeOut = true;
                stopPreviewWithFadeOutStartSec = Time.time;
                stopPreviewWithFadeOutLengthSec = length;
                stopPreviewWithFadeOutStartVolume = MiniAudioCS.GetVolume (previewHandle.Handle);
                if (0f >= stopPreviewWithFadeOutStartVolume) {
                    StopPreview();
                }
            }
        }
        
        /// <summary>
        /// Volume falls linearly with game time: ratio = elapsed / length and volume = start * (1 -
        /// ratio). For example, a start of 0.8, length 0.7 and 0.35 seconds elapsed gives a ratio
        /// of 0.5 and a volume of 0.4; at a ratio of 1 or more the preview stops.
        /// </summary>
        private void UpdateStopPreviewVolume()
        {
            if (isStopPreviewWithFadeOut) {
                float deltaSec = Time.time - stopPreviewWithFadeOutStartSec;
                float ratio = deltaSec / stopPreviewWithFadeOutLengthSec;
                if (1.0f <= ratio) {
                    StopPreview();
                    return;
                }
                float invRatio = 1f - ratio;
                float curVolume = stopPreviewWithFadeOutStartVolume * invRatio;
                MiniAudioCS.SetVolume (previewHandle.Handle, curVolume);
            }
        }
        
        /// <summary>
        /// Opens the movie type this scene needs only when it differs from the one the movie panel
        /// has focused.
        /// </summary>
        private void UpdateMovie()
        {
            OutGameMovie mh = GamePanels.Instance.Movie;
            ViewControl.MOVIE_TYPE mt = ViewControl.GetMovieType(SceneControl.SCENE_TYPE.SelectMusic);
            if (( int)mt != mh.Focused) {
                mh.Open((int)mt, true);
            }
        }
        
        /// <summary>
        /// Parameters are ignored and defaulted, so the same method works for the observer and for
        /// direct calls; it is skipped once the view or its info panel is gone.
        /// </summary>
        private void UpdateTeam(int evt = 0, object obj = null)
        {
            if (MainView && MainView.MusicInfo) {
                // GetInfoViewData returns null with no song selected, and that null is passed to
                // UpdateInfo.
                MainView.MusicInfo.UpdateInfo(GetInfoViewData(GameControl.SelectedMusic, MainView.MusicInfo.GetSharedParam()));
            }
        }
        
        /// <summary>
        /// Loads rank data, updates both record panels, preloads the profile images of every
        /// ranker, and only then opens the record popup; nothing happens with no song selected.
        /// </summary>
        private void DoOpenMusicRanking()
        {
            MusicControl.Data md = GameControl.SelectedMusic;
            if (null != md) {
                LoadingIndicator.Active();
                MusicRankingControl.LoadRankData(md.Code, true, musicRankingData => {
                    LoadingIndicator.Complete();
                
                    Record curRecord = GameControl.GetRecord(md.Code);

                    MusicRankingControl.Ranking wr = musicRankingData.CalcWorldRanker (UserControl.Me, curRecord);
                    MainView.MusicRecord.UpdateWorldRecord(GetSelectMusicRecordViewData_WorldRecord (wr, MainView.MusicRecord.GetSharedParam()));
                    MainView.MusicRecord.UpdateMyRecord(GetSelectMusicRecordViewData_MyRecord(curRecord, MainView.MusicRecord.GetSharedParam()));

                    List<WWWFile.DownloadPath> paths = new List<WWWFile.DownloadPath>();
                    // Rankers without a profile artist add no image path.
                    foreach (MusicRankingControl.Ranking ranking in musicRankingData.List) {
                        ArtistControl.Data ad = ranking.ProfileArtist;
                        if (null != ad) {
                            AssetControl.AddPathSafe (paths, ad.ProfileImageDownloadPath);
                        }
                    }

                    AssetControl.PreloadTexture (paths, () => {
                        LoadingIndicator.Complete();

                        MusicRecordPopup.Params popParam = new MusicRecordPopup.Params();
                        // With a world ranker and a record, BrokenRecord is set when the player's
                        // high score beats the ranker, for example 950,000 against 900,000; with
                        // no world ranker, any positive high score counts; with no record it stays
                        // false.
                        Record record = GameControl.GetRecord (md.Code);
                        popParam.BrokenRecord = false;
                        if ((null != musicRankingData.WorldRanker) && (null != record)) {
                            if (musicRankingData.WorldRanker.Score < record.highscore) {
                                popParam.BrokenRecord = true;
                            }
                        }
                        else if ((null != record) && (0 < record.highscore)) {
                            popParam.BrokenRecord = true;
                        }
                        popParam.icon = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_80401001);
                        popParam.title = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_80402001);
                        popParam.btnOkText = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_80404001);
                        popParam.useBtnX = true;
                        popParam.musicData = musicRankingData.Music;
                        popParam.rankingData = musicRankingData;
                        Popup.OpenByScene("Popup_Music_Record", popParam);
                    });

                });
            }
        }

        //============================================================================

        private void OnDifficult(int index)
        {
            // Buttons 0 to 2 give EASY, NORMAL and HARD with their own sounds; any other index
            // falls back to EASY with no sound.
            Difficult diff = Difficult.EASY;
            switch (index) {
            case 0:     // 쉬움
                SoundFx.Play(AssetControl.SOUND_EASY);
                diff = Difficult.EASY;
                break;
            case 1:     // 보통
                SoundFx.Play(AssetControl.SOUND_NORMAL);
                diff = Difficult.NORMAL;
                break;
            case 2:     // 어려움
                SoundFx.Play(AssetControl.SOUND_HARD);
                diff = Difficult.HARD;
                break;                
            }            
            // The difficulty must be set before UpdateSlots so the list is built for it; the list
            // is then resized and the current song found again without animation.
            SetDifficult(diff);
            
            UpdateSlots();
            UpdateMusicList();
            UpdateAndScrollToSelectedMusic(false);
        }

        /// <summary>
        /// A song slot selects its song without force, so tapping the current song changes nothing;
        /// a reward slot claims the chapter reward only when its chapter is unlocked, and other
        /// slots are ignored.
        /// </summary>
        private void OnSelect(int slotIndex)
        {            
            SelectMusicControl.Slot slot = SelectMusicControl.DisplayList[slotIndex];
            if (slot.Type == SelectMusicControl.TYPE.Music) {
                SFXSelectFastest.Play(1f, 0.5f, 0f);
                SelectMusic(slot.Music.Code, false, true, true);
            }
            else if ((slot.Type == SelectMusicControl.TYPE.Reward) && GameControl.IsUnlock_Chapter (slot.Chapter)) {
                SFXSelectFastest.Play(1f, 0.5f, 0f);
                LoadingIndicator.Active();
                // Rebuilds the list and shows the reward popup only on Ok; any other result is
                // passed to ApiExceptControl.
                GameControl.GetChapterReward(slot.Chapter.Code, (result, list) => {
                    LoadingIndicator.Complete();

                    switch (result) {
                    case GameControl.CHAPTER_REWARD_RESULT.Ok:
                        
                        // The slots are rebuilt so the claimed reward shows its new state, and the
                        // panel is resized at the current scroll with animation.
                        UpdateSlots();
                            
                        MainView.MusicListPanel.ListAlgorithm = UIDraggableCircularPanel.LIST_ALGORITHM.RECOMMEND_NEARBY;
                        MainView.MusicListPanel.SetItemCount(SelectMusicControl.DisplayList.Count, MainView.MusicListPanel.CurrentScrollPosition, true);

                        // Cleared first so only this claim's rewards are shown.
                        ProvideControl.Clear();
                        ProvideControl.AddRewards(list);
                            
                        string msg = LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_60201001);
                        string title = LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_60202001);
                        string btnOkText = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_60204001);
                        ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, msg, title, btnOkText, null));

                        ProvideControl.Open(() => {
                        });
                            
                        break;

                    case GameControl.CHAPTER_REWARD_RESULT.Except:
                    default:
                        ApiExceptControl.Except(0);
                        break;
                    }
                });
            }
        }
        
        private void OnMusicRank()
        {
            SoundFx.Play (AssetControl.SOUND_SELECT);

            DoOpenMusicRanking();
        }

        private void OnInfo()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            // Requires a selected song; its group code tells the inventory scene which group to
            // show.
            InventoryControl.SelectedGroupCode = GameControl.SelectedMusic.GroupCode;

            LoadingIndicator.Active();
            SetStateOpenScene(SceneControl.SCENE_TYPE.Inventory);
        }
        
        private void OnNext()
        {
            SoundFx.Play (AssetControl.SOUND_SELECT);
            
            // After the tutorial an empty ticket count, Headphone at 0 or below, opens the ticket
            // popup instead of the install check.
            if (TutorialControl.IsCompleted && (0 >= UserControl.Headphone)) {
                OpenTicketEmptyPopup();
            }
            else {
                SetStateInstallCheck();
            }
        }

        /// <summary>
        /// Preloads every monthly product image and opens the shop on the MonthlyFree tab only
        /// after they finish.
        /// </summary>
        private void OnShop()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            List<WWWFile.DownloadPath> paths = new List<WWWFile.DownloadPath>();
            for (int i = 0; i < MonthlyFeeStoreControl.DisplayList.Count; i++) {
                MonthlyFeeStoreControl.Data md = MonthlyFeeStoreControl.DisplayList[i];
                AssetControl.AddPathSafe(paths, md.ProductImageDownloadPath);
            }

            LoadingIndicator.Active();
            AssetControl.PreloadTexture(paths, () => {
                LoadingIndicator.Complete();

                ShopPopup.Params popParam = new ShopPopup.Params();
                popParam.icon = LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_60101001);      // 상점
                popParam.title = LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_60102001);     // 상점
                popParam.type = ShopPopup.TYPE.MonthlyFree;
                Popup.OpenByScene("Popup_Shop", popParam);
            });
        }

        /// <summary>
        /// Preloads the item image, asks the player to confirm the forced unlock at the song's
        /// price, and on success rebuilds the list and selects the song again by force.
        /// </summary>
        private void OnUnlock()
        {
            SoundFx.Play (AssetControl.SOUND_SELECT);

            WWWFile.DownloadPath itemPath = null;

            // If no entry is found, itemPath stays null.
            ExtraResourceControl.Data md = ExtraResourceControl.Find(1002);
            if (null != md) {
                itemPath = md.DownloadPath;
            }


            List<WWWFile.DownloadPath> paths = new List<WWWFile.DownloadPath>();
            AssetControl.AddPathSafe(paths, itemPath);

            LoadingIndicator.Active();
            AssetControl.PreloadTexture(paths, () => {
                LoadingIndicator.Complete();

                ConfirmPurchasePopup.Params popParam = new ConfirmPurchasePopup.Params();
                popParam.icon = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_62701001);       // 강제 구입
                popParam.title = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_62702001);      // 강제 구입
                popParam.message = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_62703001);    // 강제 구입
                popParam.btnOkText = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_62704001);  //확인
                popParam.btnCancelText = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_62704002); //취소
                // A new TexturePath is built from itemPath cast to TexturePath.
                popParam.itemPath = new TexturePath((TexturePath)itemPath);

                MusicControl.Data musicData = GameControl.SelectedMusic;
                // The price is set only when it is positive.
                if (0 < musicData.UnlockPrice) {
                    popParam.price = musicData.UnlockPrice;
                }

                Popup.Open("Popup_Confirm_Purchase", popParam, (pop, btn) => {
                    if (btn.isOk) {
                        LoadingIndicator.Active();
                        StoreControl.BuyForceUnlock(GameControl.SelectedMusic, result => {
                            LoadingIndicator.Complete();

                            switch (result) {
                            case StoreControl.FORCEUNLOCK_RESULT.Ok:

                                // After a forced unlock the slots are rebuilt and the song
                                // selected again by force, so its slot, records and buttons show
                                // it as unlocked.
                                UpdateSlots();

                                MainView.MusicListPanel.Refresh();
                                SelectMusic(GameControl.SelectedMusicCode, true, true, true);
                                break;



                            // A cash shortage shows its popup, and closing that popup opens the
                            // shop on the cash tab.
                            case StoreControl.FORCEUNLOCK_RESULT.CashShortage:
                                ViewControl.OpenCashShortagePopup(() => {
                                    ShopPopup.Params p = new ShopPopup.Params();
                                    p.icon = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_60101001);          // 상점
                                    p.title = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_60102001);         // 상점
                                    p.type = ShopPopup.TYPE.Cash;
                                    Popup.OpenByScene("Popup_Shop", p, (pop2, btn2) => {

                                    });
                                });
                                break;

                            case StoreControl.FORCEUNLOCK_RESULT.Except:
                            default:
                                ApiExceptControl.Except(0);
                                break;
                            }
                        });
                    }
                });
            });
        }

        //============================================================================

        //
        // Slot Data
        //
        private SelectMusicSlot.Params GetSlotViewData(int slotIndex, SelectMusicControl.Slot slot, SelectMusicSlot.Params shared = null
            , SelectMusicHeader.Params headerShared = null, SelectMusicReward.Params rewardShared = null, SelectMusicObject.Params musicShared = null)
        {
            // Reuses the caller's Params when given; only the sub-params matching the slot type
            // are filled, and the others keep whatever the shared object held before.
            SelectMusicSlot.Params ret = (null != shared) ? shared : new SelectMusicSlot.Params();            
            ret.type = (int)slot.Type;
            switch (slot.Type) {
            case SelectMusicControl.TYPE.Header:
                ret.headerParam = GetHeaderViewData(slot, headerShared);
                break;
            case SelectMusicControl.TYPE.Reward:
                ret.rewardParam = GetRewardViewData(slot, rewardShared);
                break;
            case SelectMusicControl.TYPE.Music:
                ret.musicParam = GetMusicViewData(slotIndex, slot, musicShared);
                break;
            }
            return ret;
        }

        //
        // Header Data
        //
        private SelectMusicHeader.Params GetHeaderViewData(SelectMusicControl.Slot slot, SelectMusicHeader.Params shared = null)
        {
            SelectMusicHeader.Params ret = (null != shared) ? shared : new SelectMusicHeader.Params();

            ChapterControl.Data cd = slot.Chapter;
            // Chapter numbers shown are one-based: Index 0 displays as 1 after the localized
            // label.
            ret.chapterText = string.Format ("{0} {1}", LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_80703003), cd.Index + 1);
            ret.isOpened = GameControl.IsUnlock_Chapter(cd);

            SelectMusicControl.FoldableChapterData data = (SelectMusicControl.FoldableChapterData)slot.Data;
            // The part after the current count is wrapped in a color tag closed by "[-]"; for
            // example 12 of 30 stars gives "12[B4B4B4] / 30[-]".
            ret.openText = string.Format ("{0}[B4B4B4] / {1}[-]", data.StarCurrent, data.StarMax);
            // A locked header shows the number of stars needed to unlock the chapter.
            ret.closeText = cd.UnlockStars.ToString();

            return ret;
        }

        //
        // Reward Data
        //
        private SelectMusicReward.Params GetRewardViewData(SelectMusicControl.Slot slot, SelectMusicReward.Params shared = null)
        {
            SelectMusicReward.Params ret = (null != shared) ? shared : new SelectMusicReward.Params();
            
            SelectMusicControl.FoldableRewardData data = (SelectMusicControl.FoldableRewardData)slot.Data;
            ret.type = data.RewardType;
            // A new two-item array is made on every call, even when the Params object is shared.
            ret.headersText = new string[2];
            ret.headersText[0] = LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_80703004);
            ret.headersText[1] = LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_80703005);
            ret.barText = LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_80703006);

            // Gold, cash and tickets all show the quantity with separators; any other reward type
            // leaves text as it was.
            switch (ret.type) {
            case SelectMusicReward.TYPE.Gold:
                ret.text = data.Quantity.ToCommaSeparatedString();
                break;
            case SelectMusicReward.TYPE.Cash:
                ret.text = data.Quantity.ToCommaSeparatedString();
                break;
            case SelectMusicReward.TYPE.Ticket:
                ret.text = data.Quantity.ToCommaSeparatedString();
                break;
            }

            // isReceipt follows the chapter's unlock state.
            ret.isReceipt = GameControl.IsUnlock_Chapter (slot.Chapter);
            
            return ret;
        }

        //
        // Music Data
        //
        private SelectMusicObject.Params GetMusicViewData(int slotIndex, SelectMusicControl.Slot slot, SelectMusicObject.Params shared = null)
        {
            SelectMusicObject.Params ret = (null != shared) ? shared : new SelectMusicObject.Params();            

            MusicControl.Data md = slot.Music;
            // Marks this song as the current selection.
            ret.isSelected = GameControl.SelectedMusicCode == md.Code;
            ret.isLocked = !GameControl.IsUnlock (md);
            // memberGrade carries the integer value of MusicType.
            ret.memberGrade = (int)md.MusicType;
            switch (md.MusicType) {
            case MusicType.FREE:
            {}
                break;
                
            case MusicType.ONE_DAY_LOCK:
            {
                // For one-day locked songs the timer runs from now to the lock term's end and
                // reads the clock through timerFunc; the remaining time is shown only to players
                // without special or super access while now falls inside the term.
                Term term = md.OneDayLockTerm;
                ret.generalStartTime = TimeControl.CurrentTime;
                ret.generalEndTime = term.EndAt;
                ret.timerFunc = () => {
                    return TimeControl.CurrentTime;
                };

                if (UserControl.IsSpecial || UserControl.IsSuper) {
                    ret.isRemainingTime = false;
                }
                else {
                    ret.isRemainingTime = term.Contains(ret.generalStartTime);
                }
            }
                break;
                
            case MusicType.SPECIAL_ACCESS:
                ret.spectialText = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_41403002);
                break;
                
            case MusicType.SUPER_ACCESS:
                ret.superText = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_41403003);
                break;
            }
            
            // The inner music view data is built by ViewControl with no shared object.
            ret.musicParam = ViewControl.GetMusicObjectViewData (md, null);
            
            return ret;
        }

        //
        // Info Data
        //
        private SelectMusicInfo.Param GetInfoViewData (MusicControl.Data musicData, SelectMusicInfo.Param shared = null)
        {
            // Returns null when no song is given; otherwise one small card is made per group
            // artist, the grade bonus is shown only when positive, and theme levels 1 to 3 get
            // their text.
            if (null != musicData) {
                SelectMusicInfo.Param ret = (null != shared) ? shared : new SelectMusicInfo.Param();

                InventoryControl.GroupItem item = InventoryControl.FindToGroupItem (musicData.GroupCode);
                FastArray<InventoryControl.CardItem> cardItemList = item.CardItemList;
                GroupControl.Data groupData = item.Group;
                FastArray<ArtistControl.Data> artistList = groupData.ArtistList;
                ret.MemberCount = artistList.Count;
                ret.MemberDatas = new CardObject.Params[ret.MemberCount];
                for (int i = 0; i < artistList.Count; i++) {
                    // Card items are read by the same index as the artists.
                    ret.MemberDatas[i] = ViewControl.GetCardViewData(CardControl.SIZE.Small, cardItemList[i], artistList[i]);
                }

                ret.isGrade = (0 < item.GradeBonusValue);
                if (ret.isGrade) {
                    ret.isGrade = true;
                    ret.gradeBonusSign = "+";
                    ret.gradeBonusValue = item.GradeBonusValue;
                }

                // Levels outside 1 to 3 leave themeText as it was on a shared object.
                switch (item.ThemeLevel) {
                case 1:
                    ret.themeText = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_10600101);
                    break;
                case 2:
                    ret.themeText = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_10600102);
                    break;
                case 3:
                    ret.themeText = LocaleControl.GetString(LocaleControl.LANGUAGE_KEY.SET_10600103);
                    break;                    
                }

                return ret;
            }

            return null;
        }
        
        //
        // Music Detail Data
        //
        private SelectMusicRecord.Param GetSelectMusicRecordViewData_WorldRecord(MusicRankingControl.Ranking wr, SelectMusicRecord.Param shared = null)
        {
            // With no ranker the nickname shows a placeholder; the score is a number only when
            // above 0, and without a ranking user the face path uses code -1 and no mark.
            SelectMusicRecord.Param ret = (null != shared) ? shared : new SelectMusicRecord.Param();
            
            bool isNumberScore = (null != wr) && (0 < wr.Score);
            ret.nickname = (null == wr) ? LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_80303001) : wr.Name;
            ret.isNumberScore = isNumberScore;
            ret.score = (isNumberScore) ? wr.Score.ToCommaSeparatedString() : LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_80303002);
            // Code -1 is passed to ToProfilePath when there is no ranking user.
            ret.facePath = ViewControl.ToProfilePath((null == wr) || (null == wr.User) ? (short)-1 : wr.ProfileArtistCode);
            ret.isMark = (null == wr) || (null == wr.User) ? false : wr.IsSuper;

            return ret;
        }

        /// <summary>
        /// The nickname, face and mark come from the player's account only when
        /// UserControl.IsOpened; the record button is enabled only when a record exists.
        /// </summary>
        private SelectMusicRecord.Param GetSelectMusicRecordViewData_MyRecord(Record record, SelectMusicRecord.Param shared = null)
        {
            SelectMusicRecord.Param ret = (null != shared) ? shared : new SelectMusicRecord.Param();

            bool isNumberScore = (null != record) && (0 < record.highscore);
            ret.nickname = (!UserControl.IsOpened) ? LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_80303001) : UserControl.Nickname;
            ret.isNumberScore = isNumberScore;
            ret.score = (isNumberScore) ? record.highscore.ToCommaSeparatedString() : LocaleControl.GetString (LocaleControl.LANGUAGE_KEY.SET_80303002);
            ret.facePath = ViewControl.ToProfilePath((!UserControl.IsOpened) || (null == UserControl.ProfileArtist) ? (short)-1 : UserControl.ProfileArtist.Code);
            ret.isMark = (!UserControl.IsOpened) ? false : UserControl.IsSuper;
            ret.btnEnabled = (null != record) ? true : false;

            return ret;
        }

        /// <summary>
        /// Observer callback; with a song selected it reads the record again and refreshes only the
        /// player's own record panel.
        /// </summary>
        private void UpdateSelectMusicRecordViewData_MyRecord(int type, object arg)
        {
            if (GameControl.SelectedMusicCode != -1) {
                MainView.MusicRecord.UpdateMyRecord(GetSelectMusicRecordViewData_MyRecord(GameControl.GetRecord(GameControl.SelectedMusicCode), MainView.MusicRecord.GetSharedParam()));
            }
        }
    }
}
