/*
 * Runs the lobby screen as a chain of states. OnOpen wires the view's buttons and observers,
 * starts loading news and enters the first state. Each SetState method records its STATE value and
 * then moves on, either from a polled StateTask or from the callback of a server request or popup.
 * The chain goes from star selection (only at the start of the tutorial) and waiting for the view
 * and news, through building the news panels and fetching messages, to the weekly and daily league
 * popups, and on success ends in LeagueDone, which adds the ranking panels and initialises the
 * view. MainView.groupView.ParamsList is created in SetStateWaitDone and appended to in
 * SetStateLeagueDone, while OnUpdate keeps the new-message mark and the league countdowns current.
 */
using sdkplugin;
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.app.control.external;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.app.control.based;

namespace com.quaretra.superstar.app.scene
{
	/// <summary>
	/// 게임구동 메인 화면
	/// </summary>
	public class LobbyScene : Scene
	{
		/// <summary>
		/// The lobby's states, passed to SetState as ints, so their values follow this declaration
		/// order.
		/// </summary>
		public enum STATE : int
		{
			WaitForSelectStar = 0,
			Wait,
			WaitDone,
			Message,

			League_Weekly_Reward,
			League_Weekly_Reward_Ranking,
			League_Weekly_Reward_Result,
			League_Weekly_Reward_Receipt,
			League_Weekly_Rank,

			League_Daily_Reward,
			League_Daily_Reward_Result,
			League_Daily_Reward_Receipt,
			League_Daily_Rank,

			DailyMission,

			PurchasePopup,

			LeagueDone,

		}

		/// <summary>
		/// Cleared when the news check starts and set only when PreloadNewsPage calls back;
		/// SetStateWait polls it.
		/// </summary>
		private bool isDoneNews = false;
		/// <summary>
		/// Starts true so the chain moves on at once when no star selection is needed; it is false
		/// only while the tutorial's select-star popup is open.
		/// </summary>
		private bool isSelectStarDone = true;
		static System.Action newsChargeCB = null;
		static System.Action<UriExecuteControl.URI_RESULT> newsUriCB = null;
		static Popup.OnResultCallback newsPopupCallback = null;

		/// <summary>
		/// Set in OnOpen from MainViewComponent; every later state and handler reads the view
		/// through it.
		/// </summary>
		public LobbyView MainView { get; private set; } 

		/// <summary>
		/// Everything below runs once per scene open, and the state chain only begins at the last
		/// call.
		/// </summary>
		protected override void OnOpen()
		{
			BgmPlayer.PlaySingle(AssetControl.BGM_MAIN, true, 1f, true, true);
			
			// UserInfo Popup 시 버튼 추가
			Capabilities.Add("user-info", string.Empty);
			// Capability entries use an empty string as their value.
			Capabilities.Add("floating-btn",string.Empty);
			// The cast gives null if the main view component is not a LobbyView, and the calls
			// below would then throw.
			MainView = MainViewComponent as LobbyView;
			// Each handler ignores the event id and passes on the clicked GameObject only where
			// the target needs it (news, rank items, event button).
			MainView.AddEvent((int)GameButton.EventType.Inventory, (evt, go) => OnInventory());
			MainView.AddEvent((int)GameButton.EventType.Shop, (evt, go) => OnShop());
			MainView.AddEvent((int)GameButton.EventType.Message, (evt, go) => OnMessage());
			MainView.AddEvent((int)GameButton.EventType.Fandom, (evt, go) => OnFandom());
			MainView.AddEvent((int)GameButton.EventType.DailyMission, (evt, go) => OnMission());
			MainView.AddEvent((int)GameButton.EventType.Next, (evt, go) => OnNext());
			MainView.AddEvent((int)GameButton.EventType.GameNews, (evt, go) => OnGameNews(go));
			MainView.AddEvent((int)GameButton.EventType.RankItem, (evt, go) => OnRankItem(go));

			MainView.AddEvent((int)GameButton.EventType.CKEventIn, (evt, go) => OnEvent(go));
			
			MainView.MessageNewMark.gameObject.SetActive(MessageControl.IsNewMark);
			
			// Both events call the same ranking-panel refresh. OnClose removes these
			// registrations.
			ObserverMap.Regist((int)ObserverTable.Event.user_info_update, OnUpdateUserInfo);
			ObserverMap.Regist((int)ObserverTable.Event.user_inventory_update, OnUpdateUserInfo);

			// The post-login button is always hidden in the lobby.
			MainView.PostLoginButtonBase.gameObject.SetActive(false);
			
			// 안드로이드 운영툴 - 면책조항
			string str = PluginBridge.getOpType();
			// The operator menu and its four buttons are only wired when AnySdkControl.IsOperator
			// is true; otherwise the menu is just hidden.
			if (AnySdkControl.IsOperator)
			{
				MainView.OpMenu.SetActive(true);
				MainView.AddEvent((int)GameButton.EventType.DeclareExemption, (evt, go) => OnAbout());
				MainView.AddEvent((int)GameButton.EventType.ExitGame, (evt, go) => OnExitGame());
				MainView.AddEvent((int)GameButton.EventType.MoreGame, (evt, go) => OnMoreGame());
				MainView.AddEvent((int)GameButton.EventType.Help, (evt, go) => OnHelp());
			}
			else
			{
				MainView.OpMenu.SetActive(false);
			}
			
			// The main button opens music selection through OnNext.
			MainView.BtnNext.Text = LocaleControl.GetString(LocaleCodes.LOBBY_BTN_READY);
			
			// 이벤트 버튼 활성화 여부
			if (PromotionControl.IsEvent)
				MainView.EventBtn.SetActive(true);
			
			// The indicator stays up through the waiting states and is cleared when the
			// select-star popup opens or in SetStateWaitDone.
			LoadingIndicator.Active();
			Fade.Close();
			
			// News 확인.
			CheckNewsStep1();
			
			// News loading, started above, runs at the same time as these states; SetStateWait
			// cannot finish until isDoneNews is set.
			SetStateWaitForSelectStar();
		}

		/// <summary>
		/// First step of the news load: downloads the news asset for the current channel only when
		/// NewsControl reports it is due, and in both cases goes on to step two.
		/// </summary>
		void CheckNewsStep1()
		{
			isDoneNews = false;
			
			// Both format strings are filled with the channel id number, and the URL also with the
			// CDN address.
			string pathUrl = string.Format(AssetControl.PATH_URL_ASSET_NEWS, AssetControl.CdnAddress, LoginControl.ChannelIdNumber);
			string pathFile = string.Format(AssetControl.PATH_FILE_ASSET_NEWS, LoginControl.ChannelIdNumber);
			DateTime nowTime = TimeControl.CurrentTime;
			
			// CheckForUpdate decides from the current server-side time whether the cached news
			// file is stale.
			if (NewsControl.CheckForUpdate(nowTime))
			{
				NewsControl.Update(pathUrl, pathFile, false, false, () => {
					CheckNewsStep2();
				});
			}
			else
			{
				CheckNewsStep2();
			}
		}
		
		/// <summary>
		/// Second step: builds the display list from the loaded news and preloads pages, then sets
		/// isDoneNews, which lets SetStateWait move on.
		/// </summary>
		void CheckNewsStep2()
		{
			// 리스트 업.
			NewsControl.UpdateDisplayList();

			NewsControl.PreloadNewsPage(2, () => {
				isDoneNews = true;
			});
		}
		
		/// <summary>
		/// Entry state. Star selection is shown only when the tutorial is not completed and its
		/// step is None or 0; in every other case the chain goes straight to SetStateWait.
		/// </summary>
		void SetStateWaitForSelectStar()
		{
			SetState((int)STATE.WaitForSelectStar);

			// 튜토리얼이 완료되지 않은 경우
			if (!TutorialControl.IsCompleted)
			{
				// Back is disabled for the whole time the tutorial is unfinished, not only while
				// this popup is open.
				SceneControl.IsEnableBackButton = false;

				// The second test also catches a step value whose int is 0 without being None.
				if (TutorialControl.Step == TutorialStep.None || (int)TutorialControl.Step == 0)
				{
					// The indicator from OnOpen is cleared here so the player can use the popup.
					LoadingIndicator.Complete();

					isSelectStarDone = false;
					if(TutorialControl.Step == TutorialStep.None)
						TutorialControl.Synchronize();
					EditPopup.OpenSelectStarPopup(
						false,
						null,
						(pop, btn) => {
							// Closing the popup releases the StateTask below.
							isSelectStarDone = true;

							// After selection the tutorial mask is shown again and unpaused if it
							// had been paused; a missing GamePanels instance or mask is skipped.
							GamePanels gamePanel = GamePanels.Instance;
							if (gamePanel){
                                CKTutorialMask tutorialMask = gamePanel.tutorialMask;
								if (tutorialMask){
                                    tutorialMask.gameObject.SetActive(true);
									if(tutorialMask.pause)
										tutorialMask.setPauseState(false);
								}
							}
						});

					// The task only advances to SetStateWait once the popup callback has set
					// isSelectStarDone.
					StateTask(()=>{
						if (isSelectStarDone){
							SetStateWait();
						}
					});
				}
				else
					SetStateWait();
			}
			else
				SetStateWait();
		}

		/// <summary>
		/// Waits until both the view hierarchy is built and the news preload has finished, in
		/// either order.
		/// </summary>
		void SetStateWait()
		{
			SetState((int)STATE.Wait);

			StateTask(()=>{
				if(MainView.IsDoneHierarchy && isDoneNews)
				{
					SetStateWaitDone();
				}
			});
		}

		/// <summary>
		/// Builds the news part of the group view: a fresh ParamsList gets one ImageNews entry per
		/// news display item, in display order.
		/// </summary>
		void SetStateWaitDone()
		{
			SetState((int)STATE.WaitDone);

			// A new list replaces any earlier one, so entries appended by an earlier
			// SetStateLeagueDone do not remain.
			MainView.groupView.ParamsList = new List<GroupPanelView.Params>();
			for (int i = 0; i < NewsControl.DisplayList.Count; ++i)
			{
				var element = NewsControl.DisplayList[i];

				GroupPanelView.Params param = new GroupPanelView.Params();
				param.newsType = InfoDisplayObject.NewsType.ImageNews;
				param.newsParams = new GameNewsObject.Params();
				// The news id is the index in NewsControl.DisplayList; OnGameNews uses it to find
				// the entry again, so the display list must keep this order while the lobby is
				// open.
				param.newsParams.ids = i;
				param.newsParams.path = element.ImageDownloadPath;
				param.newsParams.loadingText = LocaleControl.GetString(LocaleCodes.NEWS_LOADING);

				MainView.groupView.ParamsList.Add(param);
			}

			// This clears the loading indicator started in OnOpen.
			LoadingIndicator.Complete();

			SetStateMessage();
		}

		/// <summary>
		/// Fetches the message list, then picks the first league step. Only an Ok result moves on;
		/// any other result leaves the scene in the Message state with the indicator cleared.
		/// </summary>
		void SetStateMessage()
		{
			SetState((int)STATE.Message);

			LoadingIndicator.Active();

			// 일반 메시지
			MessageControl.GetMessageList(true, (result) =>
			{
				LoadingIndicator.Complete();

				switch (result)
				{
				case MessageControl.GET_MESSAGE_LIST_RESULT.Ok:
					// League reward popups are only offered after the tutorial; during it the
					// chain jumps to LeagueDone. A pending weekly reward is handled before the
					// daily one, and the weekly path later reaches the daily reward on its own.
					if (TutorialControl.IsCompleted)
					{
						if (LeagueWeeklyControl.IsReward)
							SetStateLeagueWeeklyReward();
						else if (LeagueDailyControl.IsReward)
							SetStateLeagueDailyReward();
						else
                            SetStateLeagueDone();
					}
					else
                        SetStateLeagueDone();
					break;
				default:
					break;
				}
			});
		}

		/// <summary>
		/// Requests the weekly reward. Ok shows the ranking popup; the three known refusals each
		/// show a notice and then move on to the daily reward. A result not listed here does not
		/// move the chain on.
		/// </summary>
		void SetStateLeagueWeeklyReward()
		{
			SetState((int)STATE.League_Weekly_Reward);

			LoadingIndicator.Active();
			LeagueWeeklyControl.GetReward((result, reward) =>
			{
				LoadingIndicator.Complete();

				switch (result)
				{
				case LeagueWeeklyControl.LEAGUE_GET_REWARD_RESULT.Ok:
					SetStateLeagueWeeklyRewardRanking(reward);
					break;
				case LeagueWeeklyControl.LEAGUE_GET_REWARD_RESULT.NotRewardTiming:
					Except_NotRewardTiming(() => {
						SetStateLeagueDailyReward();
					});
					break;
				case LeagueWeeklyControl.LEAGUE_GET_REWARD_RESULT.RewardPeriodOver:
					Except_RewardPeriodOver(() => {
						SetStateLeagueDailyReward();
					});
					break;
				case LeagueWeeklyControl.LEAGUE_GET_REWARD_RESULT.HaveReward:
					{
						Except_HaveReward(() => {
                            SetStateLeagueDailyReward();
						});
					}
					break;
				}
			});
		}

		/// <summary>
		/// Gathers texture paths from every ranking entry, preloads them, and then opens the weekly
		/// ranking popup with one RankingObject entry per ranking, in list order.
		/// </summary>
		void SetStateLeagueWeeklyRewardRanking(LeagueWeeklyControl.Reward reward)
		{
			SetState((int)STATE.League_Weekly_Reward_Ranking);

			List<WWWFile.DownloadPath> list = new List<WWWFile.DownloadPath>();

			for (int i = 0; i < reward.RankingList.Count; ++i)
			{
				var r = reward.RankingList[i];
				// ExtractPath adds this entry's download paths into the shared list.
				r.ExtractPath(list);
			}

			LoadingIndicator.Active();
			AssetControl.PreloadTexture(list, () => {
				LoadingIndicator.Complete();

				WeeklyLeagueRankingPopup.Params param = new WeeklyLeagueRankingPopup.Params();

				#region default popup params

				param.icon = LocaleControl.GetString(LocaleCodes.RESULT_WEEKLY_REWARD_POP_ICON);
				param.title = LocaleControl.GetString(LocaleCodes.TEMP_TITLE_30112001);
				param.btnOkText = LocaleControl.GetString(LocaleCodes.RESULT_WEEKLY_REWARD_POP_BTN1);
				param.useBtnX = true;

				#endregion

				// Trophy, class name and promote/degrade values come from LeagueWeeklyControl, not
				// from the reward.
				param.leagueTrophy = LeagueWeeklyControl.LargeTrophy;
				param.leagueClass = LeagueWeeklyControl.ClassName;
				param.promote = LeagueWeeklyControl.Promote;
				param.degrade = LeagueWeeklyControl.Degrade;

				int count = reward.RankingList.Count;
				param.rankingParams = new RankingObject.Params[count];
				for (int i = 0; i < count; ++i)
				{
					var r = reward.RankingList[i];
					param.rankingParams[i] = ViewControl.GetLeagueRankingObjectViewData(r);
				}

				// Any button that closes the popup goes on to the result step.
				Popup.Open("Popup_Weekly_League_Ranking", param, (pop, btn) => {
					SetStateLeagueWeeklyRewardResult(reward);
				});
			});
		}

		/// <summary>
		/// Preloads the player's profile texture, then shows the promotion or demotion popup only
		/// when the league class changed. Otherwise it goes straight to the receipt.
		/// </summary>
		void SetStateLeagueWeeklyRewardResult(LeagueWeeklyControl.Reward reward)
		{
			SetState((int)STATE.League_Weekly_Reward_Result);

			ArtistControl.Data artist = UserControl.ProfileArtist;
            // With no profile artist the code -1 is passed, so ToProfilePath still gets a value.
            TexturePath profilePath = ViewControl.ToProfilePath(artist != null ? artist.Code : (short)-1);
			List<WWWFile.DownloadPath> list = new List<WWWFile.DownloadPath>();

			list.Add(profilePath);

			LoadingIndicator.Active();
			AssetControl.PreloadTexture(list, () => {
				LoadingIndicator.Complete();

				if (reward.LeagueClass != reward.UpdateClass)
				{
					CKLeagueResultPopup.Params param = new CKLeagueResultPopup.Params();
					// This default is overwritten below in both branches.
					param.State = CKLeagueResultPopup.Params.STATE.PROMOTE;

					#region default popup params

					param.icon = LocaleControl.GetString(LocaleCodes.RESULT_WEEKLY_REWARD_POP_ICON);
					param.title = LocaleControl.GetString(LocaleCodes.TEMP_TITLE_30112001);
					param.btnOkText = LocaleControl.GetString(LocaleCodes.RESULT_WEEKLY_REWARD_POP_BTN1);

					#endregion

					param.profilePath = profilePath;

					var r = reward.MyRanking;
					param.isMark = r.IsSuper;
					param.nickname = r.Name;
					// MyRanking.Rank is shown plus one, so a Rank of 0 appears as 1. The daily
					// popup passes its Rank unchanged.
					param.rank = r.Rank + 1;

					// The league info for the current class supplies its localized name.
					var league = Storage<short, LeagueWeeklyInfoData>.Find((short)reward.LeagueClass);
					param.currentPath = LeagueWeeklyControl.FindTrophy(true, (short)reward.LeagueClass);
					param.currentText = LocaleControl.GetString(league.className);

					var update = Storage<short, LeagueWeeklyInfoData>.Find((short)reward.UpdateClass);
					// Classes are compared as ints: a higher new class means promotion, anything
					// else (only reached when they differ) means demotion. For example, class 2 to
					// 3 promotes and 3 to 2 demotes.
					if ((int)reward.LeagueClass < (int)reward.UpdateClass)
					{
						param.State = CKLeagueResultPopup.Params.STATE.PROMOTE;
						param.promotePath = LeagueWeeklyControl.FindTrophy(true, (short)reward.UpdateClass);
						param.promoteText = LocaleControl.GetString(update.className);
					}
					else
					{
						param.State = CKLeagueResultPopup.Params.STATE.DEGRADE;
						param.degradePath = LeagueWeeklyControl.FindTrophy(true, (short)reward.UpdateClass);
						param.degradeText = LocaleControl.GetString(update.className);
					}

					Popup.Open("CKPopupLeagueResult", param, (pop, btn) => {
                        League_Weekly_Reward_Receipt(reward);
                    });
				}
				else
				{
					League_Weekly_Reward_Receipt(reward);
				}
			});
		}

        /// <summary>
        /// Hands the weekly rewards to ProvideControl and opens its popup, then continues with the
        /// daily reward. It sets no state of its own, so the state stays
        /// League_Weekly_Reward_Result until then.
        /// </summary>
        void League_Weekly_Reward_Receipt(LeagueWeeklyControl.Reward reward)
        {
            // Clearing first keeps rewards queued by an earlier call from being shown again.
            ProvideControl.Clear();
            ProvideControl.AddRewards(reward.ProvideList);

			string title = LocaleControl.GetString(LocaleCodes.RESULT_GAME_REWARDS_POP_ICON);
			string desc = LocaleControl.GetString(LocaleCodes.RESULT_GAME_REWARDS_POP_TITLE);
			string btn = LocaleControl.GetString(LocaleCodes.RESULT_GAME_REWARDS_POP_BTN1);
			// TYPE.All with these localized texts controls how the reward popup is presented.
			ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, desc, btn));

            ProvideControl.Open(() => {
                SetStateLeagueDailyReward();
            });
        }

		/// <summary>
		/// Requests the daily reward. Ok leads to the result popup; each known refusal shows its
		/// notice and then the final routing. A result not listed here does not move the chain on.
		/// </summary>
		void SetStateLeagueDailyReward()
		{
			SetState((int)STATE.League_Daily_Reward);

			LoadingIndicator.Active();
			LeagueDailyControl.GetReward((result, reward) =>
			{
				LoadingIndicator.Complete();

				switch (result)
				{
				case LeagueDailyControl.LEAGUE_GET_REWARD_RESULT.Ok:
					SetStateLeagueDailyRewardResult(reward);
					break;
				case LeagueDailyControl.LEAGUE_GET_REWARD_RESULT.NotRewardTiming:
					Except_NotRewardTiming(() => {
						SetStateLeagueDailyReward_Final();
					});
					break;
				case LeagueDailyControl.LEAGUE_GET_REWARD_RESULT.RewardPeriodOver:
					Except_RewardPeriodOver(() => {
						SetStateLeagueDailyReward_Final();
					});
					break;
				case LeagueDailyControl.LEAGUE_GET_REWARD_RESULT.HaveReward:
					{
						Except_HaveReward(()=>{
							SetStateLeagueDailyReward_Final();
						});
					}
					break;
				}
			});
		}

		/// <summary>
		/// Shows the daily result popup only when the reward's Rank is below 3 (0, 1 or 2); other
		/// ranks go straight to the receipt.
		/// </summary>
		void SetStateLeagueDailyRewardResult(LeagueDailyControl.Reward reward)
		{
			SetState((int)STATE.League_Daily_Reward_Result);

			ArtistControl.Data artist = UserControl.ProfileArtist;
            TexturePath profilePath = ViewControl.ToProfilePath(artist != null ? artist.Code : (short)-1);

			if (reward.Rank < 3)
			{
				DailyLeagueResultPopup.Params param = new DailyLeagueResultPopup.Params();

				#region default popup params

				param.icon = LocaleControl.GetString(LocaleCodes.RESULT_WEEKLY_REWARD_POP_ICON);
				param.title = LocaleControl.GetString(LocaleCodes.TEMP_TITLE_30112002);
				param.btnOkText = LocaleControl.GetString(LocaleCodes.RESULT_WEEKLY_REWARD_POP_BTN1);

				#endregion

				param.profilePath = profilePath;
				param.isMark = UserControl.IsSuper;
				// Nickname and super mark come from the current user, not from the reward.
				param.nickname = UserControl.Nickname;
				param.rank = reward.Rank ;

				Popup.Open("Popup_Daily_League_Result", param, (pop, btn) => {
					SetStateLeagueDailyRewardReceipt(reward);
				});
			}
			else
				SetStateLeagueDailyRewardReceipt(reward);
		}

		/// <summary>
		/// Same reward handoff as the weekly receipt, but this one records its own state.
		/// </summary>
		void SetStateLeagueDailyRewardReceipt(LeagueDailyControl.Reward reward)
		{
			SetState((int)STATE.League_Daily_Reward_Receipt);

            // Clearing first keeps weekly rewards that were already shown out of this popup.
            ProvideControl.Clear();
            ProvideControl.AddRewards(reward.ProvideList);

			string title = LocaleControl.GetString(LocaleCodes.RESULT_GAME_REWARDS_POP_ICON);
			string desc = LocaleControl.GetString(LocaleCodes.RESULT_GAME_REWARDS_POP_TITLE);
			string btn = LocaleControl.GetString(LocaleCodes.RESULT_GAME_REWARDS_POP_BTN1);
			ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, desc,btn));

			// After the rewards, fetches the weekly rank if a weekly reward is still flagged,
			// otherwise the daily rank. If neither flag is set, the flow goes straight to
			// LeagueDone.
			ProvideControl.Open(() => {
				if(LeagueWeeklyControl.IsReward)
					SetStateLeagueWeeklyRank();
				else if (LeagueDailyControl.IsReward)
					SetStateLeagueDailyRank();
				else
					SetStateLeagueDone();
			});
		}

		/// <summary>
		/// Same routing as the end of the daily receipt, used after a daily reward notice. It also
		/// goes straight to LeagueDone when neither reward flag is set.
		/// </summary>
		void SetStateLeagueDailyReward_Final()
		{
			// LeagueWeeklyControl.IsReward is checked again here, so the weekly rank is fetched
			// (and then the daily rank) whenever the flag is still set.
			if(LeagueWeeklyControl.IsReward)
				SetStateLeagueWeeklyRank();
			else if (LeagueDailyControl.IsReward)
				SetStateLeagueDailyRank();
			else
				SetStateLeagueDone();
		}

		/// <summary>
		/// Shows the one-button notice that it is not yet reward time and runs the callback when
		/// the popup closes. A null callback only closes the popup.
		/// </summary>
		void Except_NotRewardTiming(Action callback)
		{
			Popup.Params param = new Popup.Params();

			#region default popup params

			param.icon = LocaleControl.GetString(LocaleCodes.LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_TITLE);
			param.message = LocaleControl.GetString(LocaleCodes.LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_MSG);
			param.btnOkText = LocaleControl.GetString(LocaleCodes.LEAGUE_EXCEPT_NOT_REWARD_TIMING_POP_BTN1);

			#endregion

			Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null)
					callback();
			});
		}

		/// <summary>
		/// Same pattern as Except_NotRewardTiming, with the texts for a reward period that is over.
		/// </summary>
		void Except_RewardPeriodOver(Action callback)
		{
			Popup.Params param = new Popup.Params();

			#region default popup params

			param.icon = LocaleControl.GetString(LocaleCodes.LEAGUE_EXCEPT_REWARD_PERIOD_OVER_POP_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.LEAGUE_EXCEPT_REWARD_PERIOD_OVER_POP_TITLE);
			param.message = LocaleControl.GetString(LocaleCodes.LEAGUE_EXCEPT_REWARD_PERIOD_OVER_POP_MSG);
			param.btnOkText = LocaleControl.GetString(LocaleCodes.LEAGUE_EXCEPT_REWARD_PERIOD_OVER_POP_BTN1);

			#endregion

			Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null)
					callback();
			});
		}

		/// <summary>
		/// Same pattern, with the texts for a reward that is already held.
		/// </summary>
		void Except_HaveReward(Action callback)
		{
			Popup.Params param = new Popup.Params();

			#region default popup params

			param.icon = LocaleControl.GetString(LocaleCodes.LEAGUE_EXCEPT_HAVE_REWARD_POP_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.LEAGUE_EXCEPT_HAVE_REWARD_POP_TITLE);
			param.message = LocaleControl.GetString(LocaleCodes.LEAGUE_EXCEPT_HAVE_REWARD_POP_MSG);
			param.btnOkText = LocaleControl.GetString(LocaleCodes.LEAGUE_EXCEPT_HAVE_REWARD_POP_BTN1);

			#endregion

			Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => {
				if (callback != null)
					callback();
			});
		}

		/// <summary>
		/// Fetches weekly ranks and on Ok goes on to fetch daily ranks; any other result leaves the
		/// chain here with the indicator cleared.
		/// </summary>
		void SetStateLeagueWeeklyRank()
		{
			SetState((int)STATE.League_Weekly_Rank);

			LoadingIndicator.Active();
			LeagueWeeklyControl.GetRank(result =>
			{
				LoadingIndicator.Complete();

				switch (result)
				{
				case LeagueWeeklyControl.LEAGUE_GET_RANK_RESULT.Ok:
					SetStateLeagueDailyRank();
					break;
				default:
					break;
				}
			});
		}

		/// <summary>
		/// Fetches daily ranks and on Ok finishes the chain in LeagueDone; any other result stops
		/// here.
		/// </summary>
		void SetStateLeagueDailyRank()
		{
			SetState((int)STATE.League_Daily_Rank);

			LoadingIndicator.Active();
			LeagueDailyControl.GetRank(result =>
			{
				LoadingIndicator.Complete();

				switch (result)
				{
				case LeagueDailyControl.LEAGUE_GET_RANK_RESULT.Ok:
					SetStateLeagueDone();
					break;
				default:
					break;
				}
			});
		}

		/// <summary>
		/// Looks up a purchase prompt for the lobby. With none, it finishes at once. Otherwise it
		/// shows the prompt and stores the confirm time in milliseconds when the popup closes,
		/// whatever the button.
		/// </summary>
		void SetStatePurchasePopup()
		{
			SetState((int)STATE.PurchasePopup);

			PurchasePopupControl.Data data = PurchasePopupControl.FindBySceneType(PurchasePopupControl.UseSceneType.LOBBY);
			if (data == null)
			{
				LoadingIndicator.Complete();

				SetStateLeagueDone();
			}
			else
			{
				PurchaseInductionPopup.Params param = new PurchaseInductionPopup.Params();
				param.data = data;

				Popup.Open("Popup_PurchaseInduction", param, (pop, res) => {
					PurchasePopupControl.SetPurchasePopupConfirmTimeMs(PurchasePopupControl.UseSceneType.LOBBY, TimeControl.CurrentTimeMs);

					SetStateLeagueDone();
				});
			}
		}

		/// <summary>
		/// Final state: appends a daily and a weekly ranking panel after the news entries from
		/// SetStateWaitDone, then initialises the view and hooks up the ranking panels.
		/// </summary>
		void SetStateLeagueDone()
		{
			SetState((int)STATE.LeagueDone);

			LoadingIndicator.Active();

			// Daily
			GroupPanelView.Params dailyGroupParams = new GroupPanelView.Params();
			dailyGroupParams.newsType = InfoDisplayObject.NewsType.DailyRank;
			dailyGroupParams.rankParams = new RankingPanel.Params();
			dailyGroupParams.rankParams.rankingType = RankingPanel.RANKING_TYPE.Daily;
			dailyGroupParams.rankParams.titleText = LeagueDailyControl.TitleText;
			// Both reward arrays always have three slots. Missing rewards are null, so two daily
			// rewards give [r0, r1, null] and more than three are cut to the first three.
			dailyGroupParams.rankParams.rewardData = new RankingPanel.RewardData[3];

			var dailyRewardArray = LeagueDailyControl.GetRewardDatas();
			for (int i = 0; i < 3; ++i)
			{
				if (i < dailyRewardArray.Count)
				{
					var element = dailyRewardArray[i];

					dailyGroupParams.rankParams.rewardData[i] = ViewControl.GetDailyRankReward(element);
				}
				else
				{
					dailyGroupParams.rankParams.rewardData[i] = null;
				}
			}
			MainView.groupView.ParamsList.Add(dailyGroupParams);
			// Weekly
			GroupPanelView.Params weeklyGroupParams = new GroupPanelView.Params();
			weeklyGroupParams.newsType = InfoDisplayObject.NewsType.WeeklyRank;

			weeklyGroupParams.rankParams = new RankingPanel.Params();
			weeklyGroupParams.rankParams.rankingType = RankingPanel.RANKING_TYPE.Weekly;
			weeklyGroupParams.rankParams.titleText = LeagueWeeklyControl.TitleText;
			weeklyGroupParams.rankParams.leagueColor = LeagueWeeklyControl.ClassColor;
			weeklyGroupParams.rankParams.leagueTexture = LeagueWeeklyControl.LargeTrophy;
			weeklyGroupParams.rankParams.rewardData = new RankingPanel.RewardData[3];

			var weeklyRewardArray = LeagueWeeklyControl.GetRewardDatas();
			for (int i = 0; i < 3; ++i)
			{
				if (i < weeklyRewardArray.Count)
				{
					var element = weeklyRewardArray[i];

					weeklyGroupParams.rankParams.rewardData[i] = ViewControl.GetWeeklyRankReward(element);
				}
				else
				{
					weeklyGroupParams.rankParams.rewardData[i] = null;
				}
			}

			MainView.groupView.ParamsList.Add(weeklyGroupParams);

			// Initialise runs only after ParamsList holds every entry, and the ranking panels are
			// only used after it.
			MainView.Initialise();
			// The same OnRankItem handler also serves the RankItem button event registered in
			// OnOpen.
			MainView.groupView.WeeklyRankingPanel.rankCallBack += OnRankItem;
			MainView.groupView.DailyRankingPanel.rankCallBack += OnRankItem;

			// These are set with =, so each panel has a single update handler that fills recycled
			// rows.
			MainView.groupView.WeeklyRankingPanel.Panel.OnEventUpdateData = OnWeeklyRankingrUpdateData;
			MainView.groupView.DailyRankingPanel.Panel.OnEventUpdateData = OnDailyRankingrUpdateData;

			LoadingIndicator.Complete();
		}

		/// <summary>
		/// Removes the two observer registrations added in OnOpen and asks SceneControl to collect
		/// garbage.
		/// </summary>
		protected override void OnClose()
		{
			ObserverMap.Unregist((int)ObserverTable.Event.user_info_update, OnUpdateUserInfo);
			ObserverMap.Unregist((int)ObserverTable.Event.user_inventory_update, OnUpdateUserInfo);

			SceneControl.IsUpdateGC = true;
		}

		/// <summary>
		/// Runs every frame. The new-message mark is only switched on here; OnMessage switches it
		/// off.
		/// </summary>
		protected override void OnUpdate()
		{
			if (MessageControl.IsNewMark && !MainView.MessageNewMark.gameObject.activeSelf)
				MainView.MessageNewMark.gameObject.SetActive(true);

			// The countdowns wait for IsReady because they write into the group view built by
			// SetStateLeagueDone.
			if (MainView.IsReady)
			{
				DateTime currentTime = TimeControl.CurrentTime;
				// A league whose end time has passed is not updated, so its label keeps the last
				// value shown.
				if (currentTime < LeagueDailyControl.EndTime)
				{
					long t = LeagueDailyControl.EndTime.Ticks - currentTime.Ticks;
					TimeSpan ts = new TimeSpan(t);
					// Each field is at least two digits: 1 day 2 h 3 min 4 s left gives
					// "01:02:03:04". Days above 99 take more digits.
					string timeString = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);

					MainView.groupView.UpdateDailyTime(timeString);
				}

				if (currentTime < LeagueWeeklyControl.EndTime)
				{
					long t = LeagueWeeklyControl.EndTime.Ticks - currentTime.Ticks;
					TimeSpan ts = new TimeSpan(t);
					string timeString = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);

					MainView.groupView.UpdateWeeklyTime(timeString);
				}
			}
		}

		/// <summary>
		/// Back in the lobby always asks whether to exit, the same as the operator exit button.
		/// </summary>
		protected override void OnBack()
		{
			ViewControl.OpenExitPopup();
		}

		/// <summary>
		/// The indicator is left on for the Inventory scene that is opened next.
		/// </summary>
		private void OnInventory()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			LoadingIndicator.Active();

			SceneControl.OpenScene(SceneControl.SCENE_TYPE.Inventory);
		}

		/// <summary>
		/// Preloads every store product image, then opens the shop popup on the MonthlyFree tab.
		/// </summary>
		private void OnShop()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			List<WWWFile.DownloadPath> images = new List<WWWFile.DownloadPath>();
			for (int i = 0; i < DiamondStoreControl.DisplayList.Count; ++i)
			{
				DiamondStoreControl.Data item = DiamondStoreControl.DisplayList[i];
				// AddPathSafe is used for each product image path instead of a plain Add.
				AssetControl.AddPathSafe(images, item.ProductImageDownloadPath);
			}

			LoadingIndicator.Active();
			AssetControl.PreloadTexture(images, () => {
				LoadingIndicator.Complete();

				ShopPopup.Params param = new ShopPopup.Params();
				param.icon = LocaleControl.GetString(LocaleCodes.SHOP_POP_ICON);
				param.title = LocaleControl.GetString(LocaleCodes.SHOP_POP_TITLE);
				param.type = ShopPopup.TYPE.MonthlyFree;

				Popup.OpenByScene("Popup_Shop", param);
			});
		}

		/// <summary>
		/// Reloads messages and opens the message list. The result is not checked, so the popup
		/// opens and the new mark is cleared even when the fetch fails.
		/// </summary>
		private void OnMessage()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			LoadingIndicator.ActiveWithSmooth();

			MessageControl.GetMessageList(true, result =>
			{
				LoadingIndicator.Complete();

				MainView.MessageNewMark.gameObject.SetActive(false);
				MessageControl.UpdateDisplayList();
				// The list is saved on the client before IsNewMark is reset.
				MessageControl.MessageListSaveForClient();
				MessageControl.IsNewMark = false;

				MessageListPopup.Params param = new MessageListPopup.Params();

				param.icon = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_ICON);
				param.title = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TITLE);
				param.emptyText = LocaleControl.GetString(LocaleCodes.MESSAGE_NOT);
				param.notifyText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_NOTIFY);
				param.receiptText = LocaleControl.GetString(LocaleCodes.MESSAGE_CONTENTS_POP_BTN_GET_REWARD_ALL);
				param.daysText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_REMAINING_D);
				param.hoursText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_REMAINING_H);
				param.minutesText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_REMAINING_M);
				param.secondsText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_REMAINING_S);
				param.expiredText = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_EXPIRED);

				Popup.Open("Popup_Message_List", param, null);

			});
		}

		/// <summary>
		/// Ok, EmptyFandom and I_Was_Kicked_Out all go on to the fandom check. Any other result
		/// only clears the loading indicator.
		/// </summary>
		public void OnFandom()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			LoadingIndicator.Active();
            FandomControl.GetMyFandom(result => {

				switch (result)
				{
                    case FandomControl.GET_MY_FANDOM_RESULT.Ok:
                    case FandomControl.GET_MY_FANDOM_RESULT.EmptyFandom:
                    case FandomControl.GET_MY_FANDOM_RESULT.I_Was_Kicked_Out:
						LoadingIndicator.Complete();
                        FandomControl.MemberInfo myFandom = FandomControl.MyFandom;
						// A fandom that exists but is not valid is treated like no fandom and goes
						// to the list.
						if (myFandom != null && myFandom.IsValid)
						{
							OpenFandomInfo(true);	// 가입된 팬덤이 있다.
						}
						else
						{
							OpenFandomList();
						}
						break;
					default:
						LoadingIndicator.Complete();
						break;
				}
			});
		}

		/// <summary>
		/// With isForce, refetches information for the user's fandom before opening it, and a
		/// fandom that no longer exists gets a notice and then the list. Without isForce it opens
		/// the fandom popup directly.
		/// </summary>
		private void OpenFandomInfo(bool isForce)
		{
			if (isForce)
			{
				LoadingIndicator.Active();
                // MyFandomId is read through Value, so it has to hold a value whenever isForce is
                // true.
                FandomControl.GetInformation(FandomControl.MyFandomId.Value, (result, list) => {
					LoadingIndicator.Complete();

					switch (result)
					{
                        case FandomControl.GET_INFORMATION_RESULT.Ok:
							OpenFandomInfo_Final();
							break;
                        case FandomControl.GET_INFORMATION_RESULT.NotExistFandom:
							OpenFandomInfo_Except();
							break;
					}
				});
			}
			else
			{
				OpenFandomInfo_Final();
			}
		}

		/// <summary>
		/// Opens the fandom popup for the current scene; the back button counts as OK.
		/// </summary>
		private void OpenFandomInfo_Final()
		{
			Popup.Params param = new Popup.Params();

			#region default popup params

			param.icon = LocaleControl.GetString(LocaleCodes.FANDOM_POP_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.FANDOM_POP_TITLE);
			param.backBtnIsOk = true;

			#endregion

			Popup.OpenByScene("Popup_Fandom", param);
		}

		/// <summary>
		/// Tells the player their fandom no longer exists and then leads into the fandom list.
		/// </summary>
		private void OpenFandomInfo_Except()
		{
			Popup.Params param = new Popup.Params();

			#region default popup params

			param.icon = LocaleControl.GetString(LocaleCodes.FANDOM_POP_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.FANDOM_POP_TITLE);
			param.message = LocaleControl.GetString(LocaleCodes.FANDOM_EXCEPT_NOT_EXIST_FANDOM_POP_MSG);
			param.btnOkText = LocaleControl.GetString(LocaleCodes.FANDOM_EXCEPT_NOT_EXIST_FANDOM_POP_BTN1);

			#endregion

			Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
			{
				OpenFandomList();
			});
		}

		/// <summary>
		/// Loads the user's join queue, then lets them pick an artist group. Only OK with a
		/// selection goes on; Except or any other result goes to ApiExceptControl.
		/// </summary>
		private void OpenFandomList()
		{
			LoadingIndicator.Active();
            FandomControl.GetMyJoinQueueList(result => {
				LoadingIndicator.Complete();

				switch (result)
				{
                    case FandomControl.GET_MY_JOIN_QUEUE_LIST_RESULT.Ok:
						{
							FandomArtistPopup.Params param = new FandomArtistPopup.Params();

							#region default popup params

							param.icon = LocaleControl.GetString(LocaleCodes.FANDOM_POP_ICON);
							param.title = LocaleControl.GetString(LocaleCodes.FANDOM_POP_TITLE);
                            param.message = LocaleControl.GetString(LocaleCodes.FANDOM_ARTIST_GROUP_LIST_POP_MSG);
							param.btnOkText = LocaleControl.GetString(LocaleCodes.FANDOM_ARTIST_GROUP_LIST_POP_OK);
							param.btnCancelText = LocaleControl.GetString(LocaleCodes.FANDOM_ARTIST_GROUP_LIST_POP_CANCEL);

							#endregion

							param.Ex.type = FandomArtistPopup.TYPE.Select;

							Popup.Open("Popup_Fandom_Artist", param, (pop, btn) =>
							{
								if (btn.isOk)
								{
									var popupToState = (pop as FandomArtistPopup).State;
									// The chosen group is kept in FandomControl.SelectGroupID,
									// which OpenFandomList_Step1 reads.
									FandomControl.SelectGroupID = popupToState.selectGroupID;
										
									OpenFandomList_Step1();
								}
							});
						}break;

                    case FandomControl.GET_MY_JOIN_QUEUE_LIST_RESULT.Except:
					default:
						ApiExceptControl.Except(0);
						break;
				}
			});
		}

		/// <summary>
		/// Loads fandoms of the selected group. Ok and OkEnd open the list popup; other results
		/// stop with the indicator cleared.
		/// </summary>
		private void OpenFandomList_Step1()
		{
			LoadingIndicator.Active();
            FandomControl.GetList(false, FandomControl.SelectGroupID, result => {
				LoadingIndicator.Complete();

				switch (result)
				{
				case FandomControl.GET_LIST_RESULT.Ok:
				case FandomControl.GET_LIST_RESULT.OkEnd:
					OpenFandomList_Final();
					break;
				case FandomControl.GET_LIST_RESULT.Empty:
                    // An empty result clears the map, so fandoms from an earlier group are not
                    // shown.
                    FandomControl.Map.Clear();
					OpenFandomList_Final();
					break;
				default:
					break;
				}
			});
		}

		/// <summary>
		/// Opens the fandom search popup across all targets. Only a result with isCreate goes on,
		/// to the fandom info, refetched when the result asks for it.
		/// </summary>
		private void OpenFandomList_Final()
		{
			FandomFirstPopup.Params param = new FandomFirstPopup.Params();

			#region default popup params

			param.icon = LocaleControl.GetString(LocaleCodes.FANDOM_POP_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.FANDOM_POP_TITLE);


			#endregion

			param.Ex.find = FandomFirstPopup.FIND_TARGET.All;

			Popup.Open("Popup_Fandom_First", param, (pop, btn1) =>
			{
				// The popup's result is cast to FandomFirstPopup.Result before its fields are
				// read.
				var btn = btn1 as FandomFirstPopup.Result;
				if (btn.isCreate)
				{
					OpenFandomInfo(btn.isForce);
				}
			});
		}

		private void OnMission()
		{
		}

		/// <summary>
		/// Music selection opens with no preset song (-1) after the tutorial, or with the tutorial
		/// song during it, and any hidden game choice is cleared.
		/// </summary>
		private void OnNext()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			// 악곡 선택창 진입, 악곡 게임 연출 전.
			LoadingIndicator.Active();

			if (TutorialControl.IsCompleted)
			{
				GameControl.SelectedMusicCode = -1;
			}
			else
			{
				GameControl.SelectedMusicCode = TutorialControl.TutorialMusicCode;
			}
			GameControl.SelectedHiddenGame = null;

			SceneControl.OpenScene(SceneControl.SCENE_TYPE.SelectMusic);
		}

		#region 运营接口
		
		//关于
		private void OnAbout()
		{
			// The EDITON_EGAME operator type gets a disclaimer text; every other type gets a
			// shorter about text. Both add the plugin's version and use fixed Chinese strings.
			if (PluginBridge.getOpType().Equals(PluginBridge.EDITON_EGAME))
			{
				Popup.Params param = new Popup.Params();
				param.title = "免责声明";
				param.message = "全民天团" + PluginBridge.getVersion() + "\n本游戏版权归属示例游戏工作室，游戏中的文字、图片等内容\n均为游戏版权所有者的个人态度或立场，中国电信对此不承担任何法律责任。\n示例游戏工作室\n客服电话：400-000-0000\n  邮  箱：  gm@support.example";
				param.btnOkText = "确 定";
				
				Popup.Open("Popup_Notice_1Btn", param);
			}
			else
			{
				Popup.Params param = new Popup.Params();
				param.title = "关于";
				param.message = "全民天团" + PluginBridge.getVersion() + "\n示例游戏工作室\n客服电话：400-000-0000";
				param.btnOkText = "确 定";

				Popup.Open("Popup_Notice_1Btn", param);
			}
		}
		
		//更多游戏
		private void OnMoreGame()
		{
			// The more-games list is handled entirely by the SDK plugin.
			PluginUser.getInstance().getMoreGame();
		}
		
		//帮助
		private void OnHelp()
		{
			// Fixed Chinese help text on how to play, shown in the long single-button popup.
			Popup.Params param = new Popup.Params();
			param.title = "帮助";
			param.message = "弹奏歌曲：\n" +
				"·单键音符：手指点击一下屏幕完成单键音符演奏\n" +
				"·单滑键音符：手指顺着音符箭头指向滑动完成演奏\n" +
				"·长键音符：手指按中音符区域 直到长键走完再松手\n" +
				"·长滑键音符：手指顺着长音符曲折的方向左右滑动演奏\n" +
				"明星卡牌的获得：\n" +
				"·完成歌曲任务可免费获得明星卡牌\n" +
				"·可在商城直接购买明星卡牌\n" +
				"明星卡牌作用：\n" +
				"·每个组合的明星都有相应的卡牌，装备明星卡牌后可提升能力值\n" +
				"·每个卡牌都有相应的等级，等级越高能力越强\n" +
				"耳麦：\n" +
				"·每开始一次游戏，均会消耗耳麦，耳麦会固定时间进行恢复\n" +
				"如有任何问题欢迎联系我们：4000000000";
			param.btnOkText = "确 定";
			Popup.Open("Popup_Long_1Btn", param);
		}
		
		//退出游戏
		private void OnExitGame()
		{
			ViewControl.OpenExitPopup();
		}

		#endregion
		
		/// <summary>
		/// Opens the link of the clicked news item. The news id is the DisplayList index given in
		/// SetStateWaitDone, and the open result is ignored.
		/// </summary>
		private void OnGameNews(UnityEngine.GameObject go)
		{
			if (null != go)
			{
				GameNewsObject q = go.GetComponent<GameNewsObject>();
				if (null != q)
				{
					int id = q.GetNewsId();
					NewsControl.Data data = NewsControl.DisplayList[id];
					
					// A news entry whose uri did not parse has no link to open.
					if (null != data.Uri) {
						UriExecuteControl.OpenUri(data.Uri, result => {
						});
					}
				}
			}
		}

		/// <summary>
		/// Called when the circular weekly panel reuses a row: the row at controlOriginalArrayIndex
		/// is refilled with the view data for offsetIndex.
		/// </summary>
		void OnWeeklyRankingrUpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e)
		{
			int sign = e.offsetIndex;

			var panel = MainView.groupView.WeeklyRankingPanel.WorldRankingObjects[e.controlOriginalArrayIndex];
			panel.Refresh(ViewControl.GetLeagueRankingObjectViewData(RankingPanel.RANKING_TYPE.Weekly, sign, panel.GetSharedParam()), RankingObject.BOX_TYPE.None);
		}

		/// <summary>
		/// Same as the weekly handler, for the daily panel.
		/// </summary>
		void OnDailyRankingrUpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e)
		{
			int sign = e.offsetIndex;

			var panel = MainView.groupView.DailyRankingPanel.WorldRankingObjects[e.controlOriginalArrayIndex];
			panel.Refresh(ViewControl.GetLeagueRankingObjectViewData(RankingPanel.RANKING_TYPE.Daily, sign, panel.GetSharedParam()), RankingObject.BOX_TYPE.None);
		}

		/// <summary>
		/// item click - midle ranking
		/// </summary>
		/// <param name="go">Clicked ranking item.</param>
		void OnRankItem(UnityEngine.GameObject go)
		{
			// Any exception here, such as a name that is not a number or a missing CkSwipeDetect,
			// is only logged, and no popup opens.
			try
			{
				SoundFx.Play(AssetControl.SOUND_SELECT);

				CkSwipeDetect detect = go.GetComponent<CkSwipeDetect>();

				LeagueDailyControl.Ranking dailyRank = null;
				LeagueWeeklyControl.Ranking weekly_rank = null;

				int offset = 0;
				if(detect.DailyRank)
				{
					offset = MainView.groupView.DailyRankingPanel.Panel.ItemOffsetCount;
					// Item names are numbers, and the panel's offset count turns them into ranking
					// indexes: a name of "7" with an offset of 2 gives index 5.
					int index = int.Parse(go.name) - offset;
					dailyRank = LeagueDailyControl.Find(index);
					
					// The user's entry in the other league is looked up by objectID; -1 is used
					// when no entry was found at this index.
					long userID = dailyRank != null ? dailyRank.User.objectID : -1;
					weekly_rank = LeagueWeeklyControl.GetRanking(userID);
				}
				else
				{
					offset = MainView.groupView.WeeklyRankingPanel.Panel.ItemOffsetCount;
					int index = int.Parse(go.name) - offset;
					weekly_rank = LeagueWeeklyControl.Find(index);

					long userID = weekly_rank != null ? weekly_rank.User.objectID : -1;
					dailyRank = LeagueDailyControl.GetRanking(userID);
				}

				// The info popup gets both rankings, and either may be null.
				Popup.Params popupParam = new UserInfoPopup.Params(weekly_rank, dailyRank);

				Popup.Open("Popup_Info", popupParam, null);
			}
			catch(System.Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}

		/// <summary>
		/// 스탯 관련 정보 갱신 응답
		/// </summary>
		void OnUpdateUserInfo(int evt, object ignore)
		{
			// Before the ranking panels exist (IsReady false) updates are ignored.
			if (MainView.IsReady)
			{
				MainView.groupView.DailyRankingPanel.Panel.Refresh();
				MainView.groupView.WeeklyRankingPanel.Panel.Refresh();
			}
		}

		//CK EVENT IN
		public void OnEvent(UnityEngine.GameObject go)
		{
			// Fetches promotion status for the current language and channel. Only Ok with at least
			// one event opens the popup; otherwise the click just ends with the indicator cleared.
			SoundFx.Play(AssetControl.SOUND_SELECT);
			LoadingIndicator.Active();

			short languageCode = LocaleControl.LanguageCode;
			int channelIdNumber = LoginControl.ChannelIdNumber;
			PromotionControl.GetStatus(languageCode, channelIdNumber, (PromotionControl.GET_STATUS_RESULT result) => {
				LoadingIndicator.Complete();
				switch (result)
				{
				case PromotionControl.GET_STATUS_RESULT.Ok:
					if (PromotionControl.EventList.Count > 0)
					{
						popupEventInLobby();
					}
					break;

				case PromotionControl.GET_STATUS_RESULT.Except:
				default:
					break;
				}
			});
		}

		/// <summary>
		/// One menu tab is built per event, but the description, dates, target text and steps all
		/// come from the first event.
		/// </summary>
		private void popupEventInLobby()
		{
			CKEventPopup.Params param = new CKEventPopup.Params();
			param.icon = LocaleControl.GetString(LocaleCodes.EVENT_ICON);
			param.title = LocaleControl.GetString(LocaleCodes.EVENT_TITLE);
			param.useBtnX = true;
			
			param.menuDatas = new EventMenu.Param[PromotionControl.EventList.Count];
			for (int i = 0; i < PromotionControl.EventList.Count; i++)
			{
				param.menuDatas[i] = new EventMenu.Param();
				// The tab label is the localized text plus Index + 1, so an event with Index 0
				// becomes label + "1".
				param.menuDatas[i].eventName = string.Format(LocaleControl.GetString(LocaleCodes.EVENT_TAB_BTN) + "{0}", (PromotionControl.EventList[i].Data.Index + 1));
                param.menuDatas[i].ing = PromotionControl.EventList[i].isIng;
                param.menuDatas[i].receipt = PromotionControl.EventList[i].IsReceipt;
                param.menuDatas[i].allGet = PromotionControl.EventList[i].isAllGet;
                
            }
			
			PromotionControl.EventItem item = PromotionControl.EventList[0];
			param.desc = item.Data.TitleDesc;
			// The localized time format gets eight values: start month, day, hour and minute, then
			// the same for the end time.
			param.date = string.Format(LocaleControl.GetString(LocaleCodes.EVENT_TIME_TEXT), item.Data.StartTime.Month, item.Data.StartTime.Day, item.Data.StartTime.Hour, item.Data.StartTime.Minute,item.Data.EndTime.Month,item.Data.EndTime.Day,item.Data.EndTime.Hour,item.Data.EndTime.Minute);
			param.state = string.Format(item.Data.TargetText, item.Value);
			param.refresh = item.RefreshTime;
			param.countDown = item.isDailyEvent;
			
			param.stepDatas = new EventStep.Param[item.Step.Count];
			for (int i = 0; i < item.Step.Count; i++)
			{
				param.stepDatas[i] = new EventStep.Param();
				param.stepDatas[i].IsTake = item.Step[i].IsTakeReward;
				param.stepDatas[i].stepDesc = item.Step[i].Data.StepDescription ;
				// RewardStatus and GetProgress are called again for each step, and both must have
				// at least as many entries as item.Step.
				param.stepDatas[i].state = (short)item.RewardStatus()[i];
				param.stepDatas[i].progress = item.GetProgress()[i];
				param.stepDatas[i].giftType = item.Step[i].Data.HeaderIconType;
				param.stepDatas[i].giftCount = string.Format ("{0}", item.Step[i].Data.HeaderQuantity);
				param.stepDatas[i].texturePath = item.Step[i].Data.HeaderIconDownloadPath;
		
			}
			Popup.Open("CKPopupEvent", param, (pop2, btn2) => {
			});
		}
	}
}
