/*
 * Runs one play of a music stage. OnOpen saves and changes device, popup and input settings, hands
 * the loading data to the view, maps the view's numbered events to state changes, and then starts
 * the view loading. OnClose puts the saved settings back. Clear outcomes go through
 * WriteResultData, which fills the GameControl results, updates records and rankings, and only
 * then moves on to the Result scene. Leave, lobby and retry outcomes fade out through FireLeave
 * first. Every transition shown ends in NextScene, which unloads the view and opens the target
 * scene, or quits when the user is not logged in.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.ingame;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.scene
{
    public class IngameScene : Scene
    {
        /// <summary>
        /// Each SetState* method passes one of these to SetState as an int before it starts its
        /// transition, so the numeric values are what the base Scene receives.
        /// </summary>
        public enum STATE
        {
            Ingame = 0,
            StageClear = 1,
            ForceClear = 2,
            Leave = 3,
            Lobby = 4,
            Retry = 5,

            DeprecatedInterface_TutorialClear = 6,
        }

        /// <summary>
        /// Static scene type that event 6 goes to directly. It starts as Lobby, and because it is
        /// static, a value assigned to it lasts across scene instances.
        /// </summary>
        public static SceneControl.SCENE_TYPE DeprecatedInterface_AutoSyncPrevScene = SceneControl.SCENE_TYPE.Lobby;

        private IngameView MainView;

        public static SceneControl.SCENE_TYPE NoneNetworkNextScene;
        /// <summary>
        /// FireLeave waits until this flag is true as well as until its fade ends. OnOpen sets it
        /// true on every open, but it is static, so code elsewhere that clears it holds every leave
        /// path until it is set again.
        /// </summary>
        public static bool IsDoneGiveUpChallenge;

        /// <summary>
        /// OnOpen captures these values and OnClose writes them back, so OnClose relies on OnOpen
        /// having run first; otherwise it would restore the default false values.
        /// </summary>
        private bool oldAutorotateToLandscapeLeft, oldAutorotateToLandscapeRight, oldAutorotateToPortrait, oldAutorotateToPortraitUpsideDown, oldDefaultInvisibleScene, oldUpdateClientDispose;


        protected override void OnOpen()
        {

            // If MainViewComponent is not an IngameView, the cast yields null and the next call
            // throws. The loading data must be handed over here, because NextScene clears
            // IngameLoadingScene.Datas after the next scene opens.
            MainView = MainViewComponent as IngameView;
            MainView.SetLoadingDatas(IngameLoadingScene.Datas);

            // Only these three difficulties are mapped; any other value leaves the view's
            // difficulty mode as it was.
            switch (GameControl.SelectedDifficult)
            {
                case Difficult.EASY: MainView.SetDifficult(IngameView.DIFFICULT_MODE.Easy); break;
                case Difficult.NORMAL: MainView.SetDifficult(IngameView.DIFFICULT_MODE.Normal); break;
                case Difficult.HARD: MainView.SetDifficult(IngameView.DIFFICULT_MODE.Hard); break;
            }
            // Before play, keeps the screen awake, closes the video texture, stops pending
            // downloads and all BGM, and resets the resolution to the quality setting.
            SleepTimeoutWrapper.SetNeverSleep();
            VideoTexCS.Close();
            WWWFile.StopTasks();
            BgmPlayer.StopAll();
            
            ScreenReducer.ResetResolution(Setting.Quality);

            // Multitouch is needed only during play; OnClose and NextScene turn it off again.
            Input.multiTouchEnabled = true;
            if (Startup.Instance)
            {
                Startup.Instance.MainUICamera.allowMultiTouch = true;
            }

            // UI camera input is off during play. Only the logged-in path of NextScene turns it
            // back on.
            UICamera.EnableProcessTouch = false;
            UICamera.EnableProcessOthers = false;
            
            // boomlagoon android bug - phone screen rotation.
            oldAutorotateToLandscapeLeft = Screen.autorotateToLandscapeLeft;
            oldAutorotateToLandscapeRight = Screen.autorotateToLandscapeRight;
            oldAutorotateToPortrait = Screen.autorotateToPortrait;
            oldAutorotateToPortraitUpsideDown = Screen.autorotateToPortraitUpsideDown;
            
            // The popup scene default and the network dispose flag are saved here and cleared
            // below with the rotation flags; OnClose restores all of them.
            oldDefaultInvisibleScene = Popup.DefaultInsivibleScene;
            oldUpdateClientDispose = Client.NetworkHandler.updateDisposeEnabled;
            
            // All four autorotate flags are cleared after their values are saved, so the
            // orientation stays fixed during play.
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            
            Popup.DefaultInsivibleScene = false;
            Client.NetworkHandler.updateDisposeEnabled = false;

            // Pres-requisite
            MusicControl.Data music = GameControl.SelectedMusic;
            // Popups are suppressed while logged in. Event 2, the purchase callback and NextScene
            // turn them back on.
            if (LoginControl.IsLogined)
            {
                Popup.Active = false;
            }

            // Both branches set IsDoneGiveUpChallenge to true, so right after OnOpen only the fade
            // holds FireLeave. The mission branch also repeats the popup suppression.
            if (IngameView.EnableMission && LoginControl.IsLogined)
            {
                // 켜져있는 상태에서 팝업이 올라오는 경우가 있으므로...
                Popup.Active = false;
                IsDoneGiveUpChallenge = true;
            }
            else
            {
                IsDoneGiveUpChallenge = true;
            }

            MainView.BtnGameOverLobby.Text = LocaleControl.GetString(LocaleCodes.INGAME_BTN_LOBBY);//로비
            MainView.BtnGameOverSelectMusic.Text = LocaleControl.GetString(LocaleCodes.INGAME_BTN_SELECT_MUSIC);//다시하기
            MainView.BtnGameOverForceClear.Text = LocaleControl.GetString(LocaleCodes.INGAME_BTN_FORCE_CLEAR);//강제클리어
            
            // Setup force clear item
            
            ForceClearControl.Data forceClearItem = ForceClearControl.FindToChannel(LoginControl.ChannelIdNumber);

            // forceClearItem can be null for this channel, and then the price label keeps its
            // existing text. The event 7 handler below captures the same reference.
            if (forceClearItem != null)
            {
                MainView.BtnGameOverForceClear.PriceLabel.text = forceClearItem.Price.ToCommaSeparatedString();
            }

            MainView.BtnPauseText.text = LocaleControl.GetString(LocaleCodes.INGAME_BTN_PAUSED);//01. PAUSE
            MainView.BtnLeaveText.text = LocaleControl.GetString(LocaleCodes.INGAME_BTN_MENU);//02. LOBBY
            MainView.BtnResumeText.text = LocaleControl.GetString(LocaleCodes.INGAME_BTN_RESUME);//03. CONTINUE

            // The codes must match what IngameView raises: 0 clear, 1 leave, 2 game over, 7
            // force-clear purchase, 3 lobby, 4 retry, 5 tutorial next, 6 tutorial clear.
            MainView.AddEvent(0, (int evt, GameObject go) =>
            {
                SetStateStageClear();
            });

            MainView.AddEvent(1, (int evt, GameObject go) =>
            {
                SetStateLeave();
            });

            // On game over, popups are re-enabled and the failure is recorded. Then the view shows
            // either the force-clear button or the lobby button, depending on whether a force
            // clear is available for this music and difficulty.
            MainView.AddEvent(2, (int evt, GameObject go) =>
            {
                Popup.Active = true;
                GameControl.StageFailed(GameControl.SelectedMusicCode, GameControl.SelectedDifficult);

                if (GameControl.IsAvailableForceClear(GameControl.SelectedMusicCode, GameControl.SelectedDifficult))
                {
                    MainView.ShowForceClearButton();
                }
                else
                {
                    MainView.ShowLobbyButton();
                }

                if (IngameView.EnableNetwork && LoginControl.IsLogined)
                {
                    SendOver();
                }
            });

            // On a force-clear purchase, the product image is preloaded first so the confirm popup
            // can show it. The loading indicator stays up until the preload callback runs.
            MainView.AddEvent(7, (int evt, GameObject go) =>
            {
                List<WWWFile.DownloadPath> pathList = new List<WWWFile.DownloadPath>();
                if (forceClearItem != null)
                {
                    AssetControl.AddPathSafe(pathList, forceClearItem.ProductImageDownloadPath);
                }

                // 다운로드 하고 있다는 UI..
                LoadingIndicator.Active();

                // 대표 이미지 다운로드!
                AssetControl.PreloadTexture(pathList, delegate()
                {
                    // 다운로드 하고 있다는 UI 가려줘 주시고..
                    LoadingIndicator.Complete();
                    Popup.Active = true;

                    // 팝업을 열자..
                    ConfirmPurchasePopup.Params param = new ConfirmPurchasePopup.Params();
                    param.icon = LocaleControl.GetString(LocaleCodes.ITEM_BUY_CONFIRM_POP_ICON);
                    param.title = LocaleControl.GetString(LocaleCodes.ITEM_BUY_CONFIRM_POP_TITLE);
                    param.message = LocaleControl.GetString(LocaleCodes.ITEM_BUY_CONFIRM_POP_MSG);
                    param.btnOkText = LocaleControl.GetString(LocaleCodes.ITEM_BUY_CONFIRM_POP_BTN1);
                    param.btnCancelText = LocaleControl.GetString(LocaleCodes.ITEM_BUY_CONFIRM_POP_BTN2);
                    param.itemPath = new TexturePath(forceClearItem.ProductImageDownloadPath);
                    Popup.Open("Popup_Confirm_Purchase", param, delegate(Popup pop, Popup.Result btn)
                    {
                        if (btn.isOk)
                        {
                            LoadingIndicator.Active();
                            // Ok leads into SetStateForceClear, which writes the results and opens
                            // Result. Cancel and the two failure results show a popup and leave
                            // the game-over popup in place. Skip does nothing. Already, and any
                            // result not listed, set isAlready.
                            StoreControl.BuyForceClear(forceClearItem, GameControl.SelectedMusic, GameControl.SelectedDifficult, delegate(StoreControl.IAP_RESULT result, List<ProvideControl.Provide> list)
                            {
                                LoadingIndicator.Complete();

                                bool isAlready = false;

                                switch (result)
                                {
                                    case StoreControl.IAP_RESULT.Ok:
                                        SetStateForceClear();
                                        break;
                                    case StoreControl.IAP_RESULT.Cancel:
                                        ViewControl.OpenBuyFailedByCanceledPopup(null);
                                        break;
                                    case StoreControl.IAP_RESULT.Fail:
                                        ViewControl.OpenBuyFailedByIAPMarketPopup(null);
                                        break;
                                    case StoreControl.IAP_RESULT.FailFromChannel:
                                        ViewControl.OpenBuyFailedByIAPMarketPopup(null);
                                        break;
                                    case StoreControl.IAP_RESULT.Skip:
                                        break;
                                    case StoreControl.IAP_RESULT.Already:
                                        isAlready = true;
                                        ViewControl.OpenRestartWithAlreadyPurchase();
                                        break;
                                    default:
                                        isAlready = true;
                                        ViewControl.OpenBuyFailedByExceptPopup(delegate() { SystemControl.Reset(); });
                                        break;
                                }

                                // For Already and unexpected results, all three game-over buttons
                                // are hidden. The restart or reset popup opened above is then the
                                // only way on.
                                if(isAlready == true)
                                {
                                    GameObject gc = MainView.PopupGameOver.transform.FindChild("btn_gameover_clear").gameObject;
                                    if (gc != null)
                                    {
                                        gc.SetActive(false);
                                    }
                                    gc = MainView.PopupGameOver.transform.FindChild("btn_gameover_lobby").gameObject;
                                    if (gc != null)
                                    {
                                        gc.SetActive(false);
                                    }
                                    gc = MainView.PopupGameOver.transform.FindChild("btn_gameover_selectmusic").gameObject;
                                    if (gc != null)
                                    {
                                        gc.SetActive(false);
                                    }
                                }
                            });
                        }
                    });
                });
            });

            MainView.AddEvent(3, (int evt, GameObject go) =>
            {
                SetStateLobby();
            });

            MainView.AddEvent(4, (int evt, GameObject go) =>
            {
                SetStateRetry();
            });

            MainView.AddEvent(5 , (int evt , GameObject go) => {
                IngameView.IsTutorialNext = true;

            });

            // Tutorial clear sets its state and jumps straight to
            // DeprecatedInterface_AutoSyncPrevScene without FireLeave, so there is no fade and no
            // wait.
            MainView.AddEvent(6, (int evt, GameObject go) =>
            {
                SetState((int)STATE.DeprecatedInterface_TutorialClear);
                NextScene(DeprecatedInterface_AutoSyncPrevScene);
            });

            // Called last, after every handler is registered, so events the view raises once
            // loading starts already have a handler.
            SetStateIngame();
        }

        /// <summary>
        /// Runs the base close first, then undoes the changes OnOpen made, and finally sets the
        /// scene control's GC update flag.
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();

            Input.multiTouchEnabled = false;
            // Checks both the Startup instance and its camera through Unity's object truth test
            // before touching the camera.
            if (Startup.Instance && Startup.Instance.MainUICamera)
            {
              Startup.Instance.MainUICamera.allowMultiTouch = false;
            }

            // boomlagoon android bug - phone screen rotation.
            Screen.autorotateToLandscapeLeft = oldAutorotateToLandscapeLeft;
            Screen.autorotateToLandscapeRight = oldAutorotateToLandscapeRight;
            Screen.autorotateToPortrait = oldAutorotateToPortrait;
            Screen.autorotateToPortraitUpsideDown = oldAutorotateToPortraitUpsideDown;
            
            Popup.DefaultInsivibleScene = oldDefaultInvisibleScene;
            Client.NetworkHandler.updateDisposeEnabled = oldUpdateClientDispose;
            
            MiniAudioCS.Reset();

            SceneControl.IsUpdateGC = true;
        }

        /// <summary>
        /// The back key does nothing in sync mode. With no popup panel active, it pauses. With the
        /// pause popup showing, it continues. With any other popup up, such as game over, it is
        /// ignored.
        /// </summary>
        protected override void OnBack()
        {
            if (!IngameView.IsSyncMode)
            {
                if (!MainView.PopupPanel.gameObject.activeSelf)
                {
                    MainView.OnPauseButton();
                }
                else if (MainView.PopupPause.gameObject.activeSelf)
                {
                    MainView.OnClickContinue();
                }
            }
        }

        /// <summary>
        /// App suspend and resume are forwarded to the view unchanged.
        /// </summary>
        protected override void OnAppSuspend()
        {
            MainView.AppSuspend();
        }

        protected override void OnAppResume()
        {
            MainView.AppResume();
        }

        /// <summary>
        /// Per-instance one-shot guard. SendOver can be reached from both the game-over event and
        /// SetStateLeave, and the guard makes the second call return at once.
        /// </summary>
        private bool isAlreadySendOver;

        /// <summary>
        /// Builds the shared results object from the view's counters. It computes the score, card
        /// rankings, leader card, stars, experience and grade, then stores the record. The callback
        /// runs after the ranking cache save on a new record, or otherwise before the method
        /// returns.
        /// </summary>
        void WriteResultData(bool isCleared, bool isForceClear, System.Action callback)
        {
            IngameView view = MainView;
            MusicControl.Data music = GameControl.SelectedMusic;
            GroupControl.Data group = music.Group;
            InventoryControl.GroupItem groupItem = InventoryControl.FindToGroupItem(music.GroupCode);
            Record record = GameControl.GetRecord(music.Code);
            GameControl.Results results = GameControl.OpenResults();
            results.IsStageClear = isCleared;
            results.IsForceClear = isForceClear;
            // Judgement indices 0 to 3 are miss, good, perfect and super perfect, and NoneCount is
            // what is left. For example, 500 notes with 10, 40, 200 and 230 give 480 judged and a
            // NoneCount of 20.
            results.MissCount = view.JudgementCount[0];
            results.GoodCount = view.JudgementCount[1];
            results.PerfectCount = view.JudgementCount[2];
            results.SPerfectCount = view.JudgementCount[3];
            results.NoteCount = view.PlayNoteCount;
            results.NoneCount = view.PlayNoteCount - (results.MissCount + results.GoodCount + results.PerfectCount + results.SPerfectCount);
            results.MaxCombo = (int)view.ComboCountMax;
            results.LongExceptCount = view.LongExceptCount;
            results.GemNormal = view.GemNormalTouch;
            results.GemSpecial = view.GemSpecialTouch;
            results.GemEvent1 = view.GemEve1Touch;
            results.GemEvent2 = view.GemEve2Touch;

            // An item in slot 2 supplies the event 1 gem code, and an item in slot 3 the event 2
            // code, but only when that gem was touched at least once. If several items share a
            // slot, the last one wins.
            for (int i = 0, n = view.LoadingDatas.LoadedGemData.Items.Length; i < n; i++)
            {
                IngameLoadingGemData.Item item = view.LoadingDatas.LoadedGemData.Items[i];

                if (0 < results.GemEvent1 && item.slot == 2)
                {
                    results.GemEvent1Code = item.code;
                }
                else if (0 < results.GemEvent2 && item.slot == 3)
                {
                    results.GemEvent2Code = item.code;
                }
            }

            int bonusScore, totalScore, selectedScore;
            // Of the three outputs, only totalScore is used below.
            view.Score.CalcIngameScore(out bonusScore, out totalScore, out selectedScore);

            List<double> memberScores = new List<double>(view.Score.MemberScores.Count);

            for (int i = 0; i < view.Score.MemberScores.Count; i++)
            {
                memberScores.Add(view.Score.MemberScores[i]);
            }

            int _charmBonus = 0;
            int gemStatBonus = 0;

            // Without a stored record the gem stat bonus stays 0. For example, a GemGradeBonus of
            // 50 and a gemStat of 3 would add 150 to the total score.
            if (record != null)
            {
                gemStatBonus = IngameView.GemGradeBonus * record.gemStat;
            }

            results.TotalScore = totalScore + _charmBonus + gemStatBonus;

            // Member score i is paired with ArtistList[i] and CardItemList[i], so both lists must
            // be at least as long as MemberScores, and groupItem must be non-null. The int cast
            // truncates, so 1234.9 becomes 1234.
            for (int i = 0; i < memberScores.Count; i++)
            {
                ArtistControl.Data artist = group.ArtistList[i];
                InventoryControl.CardItem card = groupItem.CardItemList[i];

                results.CardScoresWithScore.Add(new GameControl.CardScore((int)memberScores[i], music, artist, card));

                if (card != null)
                {
                    results.CardScoresWithExistsCard.Add(new GameControl.CardScore((int)memberScores[i], music, artist, card));
                }
            }

            // Orders by score descending, then members with a card before those without, then card
            // grade descending, then level descending, and finally artist name ascending. Two
            // members scoring 900 with grade 3 and grade 2 cards put the grade 3 card first.
            results.CardScoresWithScore.Sort(delegate(GameControl.CardScore l, GameControl.CardScore r)
            {
                if (l.Score > r.Score) return -1;
                if (l.Score < r.Score) return +1;

                if (l.CardItem != null && r.CardItem == null) return -1;
                if (l.CardItem == null && r.CardItem != null) return +1;
                if (l.CardItem != null && r.CardItem != null)
                {
                    if (l.CardItem.Grade > r.CardItem.Grade) return -1;
                    if (l.CardItem.Grade < r.CardItem.Grade) return +1;

                    if (l.CardItem.Level > r.CardItem.Level) return -1;
                    if (l.CardItem.Level < r.CardItem.Level) return +1;
                }

                return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
            });

            // This list holds only members with a card, so the same ordering runs without null
            // checks on CardItem.
            results.CardScoresWithExistsCard.Sort(delegate(GameControl.CardScore l, GameControl.CardScore r)
            {
                if (l.Score > r.Score) return -1;
                if (l.Score < r.Score) return +1;

                if (l.CardItem.Grade > r.CardItem.Grade) return -1;
                if (l.CardItem.Grade < r.CardItem.Grade) return +1;

                if (l.CardItem.Level > r.CardItem.Level) return -1;
                if (l.CardItem.Level < r.CardItem.Level) return +1;

                return l.ArtistData.Name.CompareTo(r.ArtistData.Name);
            });

            // The top member with a card is the candidate leader. When no member has a card it is
            // null, and CalcLeaderCard decides from the total score.
            InventoryControl.CardItem selectLeaderCard = 0 < results.CardScoresWithExistsCard.Count ? results.CardScoresWithExistsCard[0].CardItem : null;

            results.LeaderCard = GameControl.CalcLeaderCard(results.TotalScore, selectLeaderCard);

            // The user's leader card changes only when UserControl is opened. A null leader card
            // clears it.
            if (UserControl.IsOpened)
            {
                if (results.LeaderCard != null)
                {
                    UserControl.Me.leaderCard = GameControl.ToLeaderCard(results.LeaderCard.Raw);
                }
                else
                {
                    UserControl.Me.leaderCard = null;
                }
            }

            results.GameMoney = 0;
            results.GameMoneyLevelBonus = 0;

            // A force clear always counts as one star, whatever was played.
            if (results.IsForceClear)
            {
                results.StarCount = 1;
            }
            else
            {
                results.StarCount = GameControl.CalcMusicStarCount(music, results, GameControl.SelectedDifficult);
            }

            // The experience rating uses the star count of this play, set just above.
            int addExpRating = results.StarCount == 1 ? GameControl.Star1_Exp : results.StarCount == 2 ? GameControl.Star2_Exp : GameControl.Star3_Exp;
            // Any star count other than 1 or 2 takes Star3_Exp. The base value is multiplied by
            // the difficulty bonus, indexed by the difficulty's int value, and truncated; for
            // example, 100 times 1.5 gives 150.
            results.AddExp = (int)(float)(addExpRating * IngameView.ScoreData.DifficultyBonus[(int)GameControl.SelectedDifficult]);
            // The event ratio scales the experience, and the predicted level comes from the
            // current experience plus that total.
            results.AddExpTotal = results.AddExp * GameControl.ExpEventRatio;
            results.LevelNext = LevelControl.GetLevel(UserControl.Exp + results.AddExpTotal);

            ScoreGrade? tutorialGrade = null;
            ScoreGrade? normalGrade = null;
            ScoreGrade? hardGrade = null;

            // ToScoreGrade returns a nullable value, and .Value throws unless a grade exists for
            // this star count and difficulty.
            ScoreGrade selectedGrade = GameControl.ToScoreGrade(results.StarCount, GameControl.SelectedDifficult).Value;

            // Only one of the three grades is filled, so SetRecord_ForClient gets null for the
            // difficulties not played.
            if (GameControl.SelectedDifficult == Difficult.EASY)
            {
                tutorialGrade = selectedGrade;
            }
            else if (GameControl.SelectedDifficult == Difficult.NORMAL)
            {
                normalGrade = selectedGrade;
            }
            else if (GameControl.SelectedDifficult == Difficult.HARD)
            {
                hardGrade = selectedGrade;
            }

            // Play time stays 0 when TimeControl is not opened.
            long playTime = 0;

            if (TimeControl.IsOpened)
            {
                playTime = TimeControl.RealTimeMs;
            }

            results.IsNewRecord = GameControl.SetRecord_ForClient(music.Code, results.TotalScore, playTime, tutorialGrade, normalGrade, hardGrade);

            // On a new record that has ranking data, the record is copied into the ranking data
            // and the cache is saved asynchronously. The callback waits for that save, and the
            // early return stops it from also running below. The signal reports a cancel once
            // MusicRankingControl is closed.
            if (results.IsNewRecord)
            {
                MusicRankingControl.Data data = MusicRankingControl.Get(music.Code);

                if (data != null)
                {
                    data.UpdateMyRecord_ForClient(GameControl.GetRecord(music.Code));

                    data.SaveCacheAsync(new CancellableSignal(delegate()
                    {
                        return !MusicRankingControl.IsOpened;
                    }, null, 1), delegate()
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    });

                    return;
                }
            }

            // Reached when there is no new record or no ranking data for this music, so the
            // callback runs right away.
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Sets the state before the view starts loading.
        /// </summary>
        void SetStateIngame()
        {
            SetState((int)STATE.Ingame);
            MainView.Load();
        }

        /// <summary>
        /// The state is set first; the scene changes only in WriteResultData's callback, which may
        /// come after an asynchronous cache save.
        /// </summary>
        void SetStateStageClear()
        {
            SetState((int)STATE.StageClear);
            WriteResultData(true, false, delegate()
            {
                NextScene(SceneControl.SCENE_TYPE.Result);
            });
        }

        /// <summary>
        /// Same as a stage clear, but the results are marked as a force clear, which fixes the star
        /// count at one.
        /// </summary>
        void SetStateForceClear()
        {
            SetState((int)STATE.ForceClear);

            WriteResultData(true, true, delegate()
            {
                NextScene(SceneControl.SCENE_TYPE.Result);
            });
        }

        /// <summary>
        /// Leave sends the game-over notice when networked and logged in, fades out over 0.6
        /// seconds, then waits one more second before opening the lobby.
        /// </summary>
        void SetStateLeave()
        {
            SetState((int)STATE.Leave);

            if (IngameView.EnableNetwork && LoginControl.IsLogined)
            {
                SendOver();
            }

            FireLeave(delegate()
            {
                Wait.Active(1f, true, delegate(Wait.Data data)
                {
                    NextScene(SceneControl.SCENE_TYPE.Lobby);
                });
                
            }, 0.6f);
        }

        /// <summary>
        /// Lobby and retry use a shorter 0.4-second fade and differ only in the destination scene.
        /// </summary>
        void SetStateLobby()
        {
            SetState((int)STATE.Lobby);

            FireLeave(delegate()
            {
                NextScene(SceneControl.SCENE_TYPE.Lobby);
            }, 0.4f);
        }

        void SetStateRetry()
        {
            SetState((int)STATE.Retry);

            FireLeave(delegate()
            {
                NextScene(SceneControl.SCENE_TYPE.SelectMusic);
            }, 0.4f);
        }

        /// <summary>
        /// Starts a fade, or marks it done at once when the time is 0 or less, then runs a wait
        /// whose delegate checks both the fade flag and IsDoneGiveUpChallenge. When both are true
        /// it stops the wait and runs the callback, so the very long duration never ends the wait
        /// by itself. With a fade time of 0, only IsDoneGiveUpChallenge holds it.
        /// </summary>
        void FireLeave(System.Action callback, float fadeOutTime )
        {
            bool isFadeOut = false;

            // Fade Out...
            if (0f < fadeOutTime)
            {
                
                Fade.Out(Color.black, fadeOutTime, delegate()
                {
                    isFadeOut = true;
                });
            }
            else
            {
                isFadeOut = true;
            }


            // 데이터가 끝났으면 넘어가주어야 함...
            Wait.ActiveWithProgress(999999f, false, delegate(Wait.Data data)
            {

                if (IsDoneGiveUpChallenge && isFadeOut)
                {
                    Wait.Stop(data);

                    if (callback != null)
                    {
                        callback();
                    }
                }
            });
        }

        /// <summary>
        /// The guard is set before any other check, so even an early return below counts as the
        /// single send.
        /// </summary>
        void SendOver()
        {
            if (isAlreadySendOver)
            {
                return;
            }

            isAlreadySendOver = true;

            if (IngameView.EnableNetwork && IngameView.EnableAnalytics)
            {
                MusicControl.Data music = GameControl.SelectedMusic;

                if (music == null)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Hides the base NextScene with new, so calls from inside this class land here. Multitouch
        /// is turned off and the view unloaded before either branch runs.
        /// </summary>
        private new void NextScene(SceneControl.SCENE_TYPE scene)
        {
            Input.multiTouchEnabled = false;
            Startup.Instance.MainUICamera.allowMultiTouch = false;

            MainView.Unload();
            

            // [USLP-547] 팝업이 닫히진 빤짝하고 쇼트컷키가 눌러지는 경우 방지
            if (LoginControl.IsLogined)
            {
                // Popups and UI camera input come back on before the target scene opens, and the
                // video texture and opening movie are started for the destination's movie type.
                Popup.Active = true;

                UICamera.EnableProcessTouch = true;
                UICamera.EnableProcessOthers = true;

                VideoTexCS.Open(2);
                VideoTexCS.Update(0.03333333507180214);

                OutGameMovie opening = OutGameMovie.Instance;

                if (null != opening)
                    opening.Open((int)ViewControl.GetMovieType(scene), true);

                // The selected hidden game is kept only when the destination is Result.
                if (scene != SceneControl.SCENE_TYPE.Result)
                {
                    GameControl.SelectedHiddenGame = null;
                }

                // The loading data is cleared and the resolution reset to -1 only once the new
                // scene has opened, after the view has already been unloaded above.
                SetStateOpenScene(scene, null, delegate()
                {
                    IngameLoadingScene.Datas.Clear();
                    ScreenReducer.ResetResolution(-1);
                });
            }
            else
            {
                // Without a login there is no scene to move to, so the application quits.
                SystemControl.Quit();
            }
        }
    }
}
