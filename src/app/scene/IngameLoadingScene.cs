/*
 * Runs the loading screen that comes before a music play session. It checks the selection, fetches
 * ranking data and fills the loading layout. It then runs a chain of coroutine steps that fill the
 * static Datas container, while a stage request to the server runs at the same time. States are
 * entered in the order GetMusicRank, Waiting, LoadingAndNetwork, GoToIngame, each from the
 * callback or coroutine that ends the one before. Progress is shared through progressBegin,
 * progressNext and progressSubTask: OnLoading sets each step's band, the step reports 0..1 inside
 * it, and a state task pushes the result to the view.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.scene
{
	public partial class IngameLoadingScene : control.based.Scene
	{
		/// <summary>
		/// Phases in the order they are entered; the int value of each is what gets passed to
		/// SetState.
		/// </summary>
		public enum STATE : int
		{
			GetMusicRank,
			Waiting,
			LoadingAndNetwork,
			GoToIngame,
		}

		/// <summary>
		/// One queued loading step. progressEnd is the step's nominal end on the 0..1 bar and is
		/// fed to CalculateATS in OnLoading. func creates the step's enumerator only when the step
		/// is dequeued, so no step starts early.
		/// </summary>
		struct LoadingData
		{
			public float progressEnd;
			public GetLoading func;

			public LoadingData(float p, GetLoading f)
			{
				progressEnd = p;
				func = f;
			}
		}

		/// <summary>
		/// Factory for a step's coroutine. Each lambda captures its arguments when queued, which is
		/// how step 0 and step 2 share the same loadTextureList.
		/// </summary>
		delegate IEnumerator GetLoading();
		
		// Shared data region begin

		public static view.ingame.IngameLoadingDatas Datas = new view.ingame.IngameLoadingDatas();

		// Shared data region end

		view.main.IngameLoadingView MainView = null;
		
		/// <summary>
		/// Assigned only by the ranking callback in SetStateMusicRanking and read in
		/// SetStateWaiting. It stays null until that callback runs.
		/// </summary>
		control.contents.MusicRankingControl.Data rankData = null;
		
		/// <summary>
		/// Holds Time.time from when the Waiting layout was shown; the Wait poll compares against
		/// it to cap the layout wait at 5 seconds.
		/// </summary>
		float waitTimer = 0; // 최소 대기시간 체크용

		/// <summary>
		/// Start of the current progress band; Progress interpolates from here toward progressNext
		/// by progressSubTask.
		/// </summary>
		float progressBegin = 0;
		float progressNext = 0;
		/// <summary>
		/// Fraction 0..1 of the current step, always written through UpdateSubProgress so it stays
		/// clamped.
		/// </summary>
		float progressSubTask = 0;
		/// <summary>
		/// Set true when the OpenStage callback fires, or at once for AutoSync. The final cleanup
		/// step and the end of OnLoading both wait on it.
		/// </summary>
		bool isNetworkDone = false;
		
		/// <summary>
		/// Keeps the screen awake, frees cached files and memory, stops music and checks the
		/// selection, then starts the state chain. When the chosen music is not installed for the
		/// selected difficulty, it logs and returns before SetStateMusicRanking, so no state is
		/// entered.
		/// </summary>
		protected override void OnOpen ()
		{
			MainView = MainViewComponent as view.main.IngameLoadingView;

			// 화면 꺼짐 방지
			util.SleepTimeoutWrapper.SetNeverSleep();

			// 파일 캐시 정리
			WWWFile.RemoveUnusedRamCacheAll();
			
			// 가비지 컬렉터 강제 실행
			System.GC.Collect();

			// 배경음 정지
			BgmPlayer.StopAll();

			// 선곡된 곡 검증
			if(control.contents.GameControl.PlayMode == control.contents.GameControl.PLAYMODE_TYPE.AutoSync)
			{
				// 동기화 게임 모니터링
				control.contents.GameControl.SelectedMusicCode = 52;
			}
			else
			{
				// 일반적인 음악 선택 모드
				var musicData = control.contents.GameControl.SelectedMusic;
				// The check uses the selected difficulty because the chart file path also depends
				// on it (see OnLoading_7_SeqContext).
				if(!musicData.IsInstalled(control.contents.GameControl.SelectedDifficult))
				{
					Debug.LogError("Resource Not Installed");
					return;
				}
			}
			
			// 상태 전이
			SetStateMusicRanking();
		}
		
		/// <summary>
		/// Runs the base close first, then raises SceneControl.IsUpdateGC.
		/// </summary>
		protected override void OnClose ()
		{
			base.OnClose();

			control.SceneControl.IsUpdateGC = true;
		}
		
		/// <summary>
		/// Per-frame work here lives in the state task from SetStateLoadingAndNetwork and in the
		/// Wait callback from SetStateWaiting.
		/// </summary>
		protected override void OnUpdate ()
		{
		}
		
		/// <summary>
		/// Enters GetMusicRank and requests ranking data for the selected music code. Because the
		/// move to Waiting happens inside the callback, SetStateWaiting runs only after rankData
		/// has been assigned.
		/// </summary>
		void SetStateMusicRanking()
		{
			SetState((int)STATE.GetMusicRank);
			
			control.contents.MusicRankingControl.LoadRankData(control.contents.GameControl.SelectedMusicCode, false, delegate(control.contents.MusicRankingControl.Data rankData) {

				// The parameter shadows the field, so the explicit this. is what stores the
				// result.
				this.rankData = rankData;

				// 상태 전이
				SetStateWaiting();
				
			});
		}
		
		/// <summary>
		/// Fills the layout for the current play mode and marks the game as started. It then polls
		/// on each Wait tick until two things hold: the layout is drawn (or 5 seconds have passed)
		/// and the out-game movie is ready. After that it closes the fade, plays a cheer and starts
		/// loading. Only Game mode reads rankData and the player's record.
		/// </summary>
		void SetStateWaiting()
		{
			SetState((int)STATE.Waiting);
			
			// 이미지 적용
			var musicData = control.contents.GameControl.SelectedMusic;
			if(control.contents.GameControl.PlayMode == control.contents.GameControl.PLAYMODE_TYPE.Game)
			{
				// Stays empty for any difficulty outside the three cases, so the layout then shows
				// an empty difficulty string.
				string difficultRecommandedLevelString = string.Empty;
				switch(control.contents.GameControl.SelectedDifficult)
				{	
				case client.model.type.Difficult.EASY:		difficultRecommandedLevelString = control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_TEXT_DIFFICULT_EASY); break;
				case client.model.type.Difficult.NORMAL:	difficultRecommandedLevelString = control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_TEXT_DIFFICULT_NORMAL); break;
				case client.model.type.Difficult.HARD:		difficultRecommandedLevelString = control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_TEXT_DIFFICULT_HARD); break;
				}
				// The album font color is reused for the name, group and difficulty text.
				Color32 bgColor = musicData.AlbumColorBg;
				Color32 fontColor = musicData.AlbumColorFont;
				MainView.ShowDefaultLayout(bgColor, musicData.AlbumImageDownloadPath, musicData.MusicName, fontColor, musicData.DisplayGroupName, fontColor, difficultRecommandedLevelString, fontColor);

				// 퍼펙트 기록, 달성도, 임무사항 세팅
				var rMe = control.contents.GameControl.GetRecord(control.contents.GameControl.SelectedMusicCode);
				// The world-top result may be null; UpdateWorldRecord shows a no-user placeholder
				// in that case.
				var worldTop = rankData.CalcWorldRanker(control.contents.UserControl.Me, rMe);
				
				// 기록 관련
				UpdateWorldRecord(worldTop);
				UpdateMyRecord(rMe);
				
				// 임무, 달성
				UpdateMission(musicData);
				UpdateAchieve(musicData);
			}
			else if(control.contents.GameControl.PlayMode == control.contents.GameControl.PLAYMODE_TYPE.AutoSync)
			{
				// AutoSync shows the sync layout, passing whether this is a tutorial play.
				MainView.ShowSyncLayout(view.main.IngameView.IsTutorialPlay);
			}
			else if(control.contents.GameControl.PlayMode == control.contents.GameControl.PLAYMODE_TYPE.HiddenGame)
			{
				// Hidden games show only their own loading image.
				TexturePath hiddenImage = control.contents.GameControl.SelectedHiddenGame.LoadingImageDownloadPath;
				MainView.ShowHiddenLayout(hiddenImage);
			}
			
			// 게임 시작 상태 변경
			control.contents.GameControl.OpenResults();
			
			// Start time for the 5 second cap checked inside the Wait callback below.
			waitTimer = Time.time;

			// 혹시 모르니 로딩 레이어를 최대한 끈다.
			view.Wait.ActiveWithProgress(100000000f, true, delegate(view.Wait.Data obj)
			{
				// ok means the layout is drawn or the cap has run out. For example, if
				// IsDoneHierarchy is still false when Time.time - waitTimer reaches 5.2, ok
				// becomes true anyway.
				bool ok = false;
				
				// 로딩 레이아웃이 다 그려졌는지 확인
				if(MainView.IsDoneHierarchy)
				{
					// 레이아웃 완료샷
					ok = true;
				}
				else if(5f < (Time.time - waitTimer))
				{
					// 최대 대기시간 5초 넘김
					ok = true;
				}
				
				// 아웃게임 영상 준비 확인
				if((!view.OutGameMovie.Instance) || view.OutGameMovie.Instance.Tex.mainTexture)
				{
					// AutoSync skips the layout check but still needs the movie condition above:
					// either no OutGameMovie instance exists, or its texture is already set.
					if((control.contents.GameControl.PlayMode == control.contents.GameControl.PLAYMODE_TYPE.AutoSync) || ok)
					{
						// Stops this polling Wait before closing the fade and moving to the next
						// state.
						view.Wait.Stop(obj);
						view.Fade.Close();
						view.LoadingIndicator.Complete();
						SoundFx.Play(control.AssetControl.SOUND_LOADINGCHEER);
						
						// Loading starts only here, after the layout or timeout and the movie
						// condition have both been met.
						SetStateLoadingAndNetwork();
					}
				}
			});
		}
		
		/// <summary>
		/// Builds the world-top panel in a fixed yellow palette. A null ranking falls back to the
		/// no-user name, and the code -1 is used for both profile and emblem.
		/// </summary>
		void UpdateWorldRecord(control.contents.MusicRankingControl.Ranking wr)
		{
			var viewParams = new view.ingame.IngameLoadingRecord.Params();
			viewParams.headerColor = SSColor.RGB_255_241_0;
			viewParams.profileTierColor = SSColor.RGB_255_241_0;
			viewParams.nicknameColor = SSColor.RGB_255_241_0;
			viewParams.scoreColor = SSColor.RGB_255_241_0;
			viewParams.header = control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_TEXT_WORLD_HEADER);
			string zeroString = control.LocaleControl.GetString(LocaleCodes.RECORD_TEXT_NO_RECORD);
			
			// 육성 3D를 위한 카드 아이템 정보는 넣지만 실제 사용하는지는 미지수
			if(wr != null)
			{
				// A score of 0 or less counts as no record. For example, Score = 0 shows
				// zeroString while the ranker's name and profile still show.
				bool isNumberScore = 0 < wr.Score;
				viewParams.profilePath = control.ViewControl.ToProfilePath(wr.ProfileArtistCode);
				viewParams.isMark = wr.IsSuper;
				viewParams.nickname = wr.Name;
				viewParams.isNumberScore = isNumberScore;
				viewParams.score = isNumberScore ? wr.Score.ToCommaSeparatedString() : zeroString;
				viewParams.emblemPath = control.ViewControl.ToEmblemPath(wr.EmblemGroupCode);
				viewParams.cardParams = control.ViewControl.GetCardViewData(control.contents.CardControl.SIZE.Small, wr.CardItem, null, null);
			}
			else
			{
				// With no ranker, -1 is passed as the profile and emblem code, as UpdateMyRecord
				// also does.
				viewParams.profilePath = control.ViewControl.ToProfilePath(-1);
				viewParams.isMark = false;
				viewParams.nickname = control.LocaleControl.GetString(LocaleCodes.RECORD_TEXT_NO_USER);
				viewParams.isNumberScore = false;
				viewParams.score = zeroString;
				viewParams.emblemPath = control.ViewControl.ToEmblemPath(-1);
				viewParams.cardParams = control.ViewControl.GetCardViewData(control.contents.CardControl.SIZE.Small, null, null, null);
			}

			MainView.WorldRecord.Refresh(viewParams);
		}
		
		/// <summary>
		/// Builds the player's own panel in white. The identity comes from UserControl when it is
		/// opened, the score from record, and the emblem and card from the weekly league ranking
		/// when one exists.
		/// </summary>
		void UpdateMyRecord(client.model.account.Record record)
		{
			var viewParams = new view.ingame.IngameLoadingRecord.Params();
			viewParams.headerColor = Color.white;
			viewParams.profileTierColor = Color.white;
			viewParams.nicknameColor = Color.white;
			viewParams.scoreColor = Color.white;
			viewParams.header = control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_TEXT_MY_HEADER);
			
			// ID 정보
			if(control.contents.UserControl.IsOpened)
			{
				// ProfileArtist can be null even for an opened user; -1 is then passed as the
				// profile code.
				viewParams.profilePath = control.ViewControl.ToProfilePath((control.contents.UserControl.ProfileArtist != null) ? control.contents.UserControl.ProfileArtist.Code : (short)(-1));
				viewParams.isMark = control.contents.UserControl.IsSuper;
				viewParams.nickname = control.contents.UserControl.Nickname;
			}
			else
			{
				viewParams.profilePath = control.ViewControl.ToProfilePath(-1);
				viewParams.isMark = false;
				viewParams.nickname = control.LocaleControl.GetString(LocaleCodes.RECORD_TEXT_NO_USER);
			}
			
			// 기록이 있다면
			bool isNumberScore = (record != null);
			viewParams.isNumberScore = (isNumberScore);
			// Unlike the world panel, any non-null record shows its highscore as a number, even
			// when that value is 0.
			viewParams.score = (isNumberScore) ? record.highscore.ToCommaSeparatedString() : control.LocaleControl.GetString(LocaleCodes.RECORD_TEXT_NO_RECORD);
			
			// 육성 3D를 위한 카드 아이템 정보는 넣지만 실제 사용하는지는 미지수
			var rankingWeekly = control.contents.LeagueWeeklyControl.MyRanking;
			// With no weekly ranking, the emblem falls back to code -1 and the card view gets a
			// null card item.
			if(rankingWeekly != null)
			{
				viewParams.emblemPath = control.ViewControl.ToEmblemPath(rankingWeekly.EmblemGroupCode);
				viewParams.cardParams = control.ViewControl.GetCardViewData(control.contents.CardControl.SIZE.Small, rankingWeekly.CardItem, null, null);
			}
			else
			{
				viewParams.emblemPath = control.ViewControl.ToEmblemPath(-1);
				viewParams.cardParams = control.ViewControl.GetCardViewData(control.contents.CardControl.SIZE.Small, null, null, null);
			}
			
			MainView.MyRecord.Refresh(viewParams);
		}
		
		/// <summary>
		/// Writes one localized line per mission label from the star conditions of the selected
		/// difficulty. The title array is sized by the label count, not the data, so labels with no
		/// matching condition get null entries.
		/// </summary>
		void UpdateMission(control.contents.MusicControl.Data musicData)
		{
			// 임무 제목 문자열
			MainView.Mission.Header.text = control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_TEXT_MISSION_HEADER);
			// The header is set even without music data; the mission lines are then left as they
			// were.
			if(musicData == null)
			{
				return;
			}
			int n = MainView.Mission.Labels.Length;
			var conditionTitles = new string[n];
			
			// 임무 내용 문자열 할당
			var gadList = musicData.GetStarDatas(control.contents.GameControl.SelectedDifficult);
			if(gadList != null)
			{
				for(int i = 0; i < n; i++)
				{
					// Guards against a star list shorter than the label count.
					if(i < gadList.Length)
					{
						var gad = gadList[i];
						var condition = gad.Condition;
						var conditionValue = gad.Value;
						// Each condition type picks its own locale format, and the value is
						// inserted into it. A condition type not listed here leaves its entry
						// null.
						switch(condition)
						{
						case client.model.type.StarAchieveType.CLEAR:	conditionTitles[i] = control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_MISSION_TYPE_CLEAR); break;
						case client.model.type.StarAchieveType.COMBO:	conditionTitles[i] = string.Format(control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_MISSION_TYPE_COMBO), conditionValue.ToCommaSeparatedString()); break;
						case client.model.type.StarAchieveType.SCORE:	conditionTitles[i] = string.Format(control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_MISSION_TYPE_SCORE), conditionValue.ToCommaSeparatedString()); break;
						case client.model.type.StarAchieveType.SPERFECT:	conditionTitles[i] = string.Format(control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_MISSION_TYPE_SPERFECT), conditionValue.ToCommaSeparatedString()); break;
						case client.model.type.StarAchieveType.PERFECT:	conditionTitles[i] = string.Format(control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_MISSION_TYPE_PERFECT), conditionValue.ToCommaSeparatedString()); break;
						case client.model.type.StarAchieveType.GOOD:		conditionTitles[i] = string.Format(control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_MISSION_TYPE_GOOD), conditionValue.ToCommaSeparatedString()); break;
						// A MISS condition with a value of 0 or less is shown as the all-combo
						// text instead of a miss count.
						case client.model.type.StarAchieveType.MISS:
							if(0 < conditionValue)
							{
								conditionTitles[i] = string.Format(control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_MISSION_TYPE_MISS), conditionValue.ToCommaSeparatedString());
							}
							else
							{
								conditionTitles[i] = control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_MISSION_TYPE_ALL_COMBO);
							}
							break;
						}
					}
				}
			}
			
			MainView.Mission.Refresh(conditionTitles);
		}
		
		/// <summary>
		/// Sets the header, then passes the earned star count for this music and difficulty, plus
		/// the difficulty's enum value as a color index, to Achieve.Refresh. Without music data
		/// only the header changes.
		/// </summary>
		void UpdateAchieve(control.contents.MusicControl.Data musicData)
		{
			// 달성 제목 문자열
			MainView.Achieve.Header.text = control.LocaleControl.GetString(LocaleCodes.INGAME_LOADING_TEXT_ACHIEVE_HEADER);
			if(musicData == null)
			{
				return;
			}
			int starCount = control.contents.GameControl.GetMusicStarCount(musicData.Code, control.contents.GameControl.SelectedDifficult);

			// 달성 등급 강조 이펙트용 달성 등급
			int colorIndex = (int)control.contents.GameControl.SelectedDifficult;

			// 달성 별 갱신
			int n = MainView.Achieve.Stars.Length;
			// Repeats the refresh once per star widget, each time with the same count and color
			// index.
			for(int i = 0; i < n; i++)
			{
				MainView.Achieve.Refresh(starCount, colorIndex);
			}
		}

		/// <summary>
		/// Starts two tracks that run side by side: the OpenStage server request (skipped for
		/// AutoSync) and the OnLoading coroutine. It also adds a state task that pushes Progress to
		/// the view. Both tracks share isNetworkDone, which is reset here before OpenStage so the
		/// loader waits for this request's result.
		/// </summary>
		void SetStateLoadingAndNetwork()
		{
			SetState((int)STATE.LoadingAndNetwork);
			// Each entry into this state restarts the bar from 0.
			ClearProgress();
			MainView.StartProgress();

			// The delegate given to the signal tests whether the current scene is no longer
			// IngameLoading. Every cancel check in the loader reads this signal, and a Leave
			// result cancels it explicitly.
			CancellableSignal signal = new CancellableSignal(
				delegate {
					return control.SceneControl.SCENE_TYPE.IngameLoading != control.SceneControl.SceneId;
				},
				null, 1
			);

			if(control.contents.GameControl.PlayMode == control.contents.GameControl.PLAYMODE_TYPE.AutoSync)
			{
				// AutoSync makes no server stage request, so the loader never waits on the
				// network.
				isNetworkDone = true;
			}
			else
			{
				isNetworkDone = false;
				control.contents.GameControl.OpenStage(
					delegate(control.contents.GameControl.OPENSTAGE_RESULT evt)
					{
						// Set before the switch so that both Ok and Leave release the loader's
						// network waits.
						isNetworkDone = true;

						switch(evt)
						{
						case control.contents.GameControl.OPENSTAGE_RESULT.Ok:
							break;
						// Cancels the signal before rolling back, so the loader returns at its
						// next check instead of reaching SetStateGoToIngame.
						case control.contents.GameControl.OPENSTAGE_RESULT.Leave:
							CancellableSignal.Cancel(signal);
							Rollback();
							break;
						}
					},
					((control.contents.GameControl.PLAYMODE_TYPE.Game == control.contents.GameControl.PlayMode) && control.contents.TutorialControl.IsCompleted)
				);
			}

			// Queued after the OpenStage request has been sent, so the request and the asset
			// loading overlap.
			CoroutineTaskManager.AddTask(OnLoading(signal));

			// The state task recomputes Progress from the three progress fields on each run and
			// hands it to the view.
			StateTask(
				delegate {
					MainView.UpdateProgress(Progress);
				}
			);
		}

		/// <summary>
		/// Linear interpolation inside the current band. For example, begin 0.2, next 0.35 and sub
		/// 0.5 give 0.2 + 0.5 × 0.15 = 0.275.
		/// </summary>
		float Progress
		{
			get {
				return this.progressBegin + (this.progressSubTask * (this.progressNext - this.progressBegin));
			}
		}

		void ClearProgress()
		{
			// Puts begin, target and sub-progress all back to 0.
			progressBegin = progressNext = progressSubTask = 0;
		}

		/// <summary>
		/// Opens a new band that starts from the bar's current value rather than from the old
		/// target, so the bar continues from where it is. For example, with begin 0.2, next 0.35
		/// and sub 0.4 the bar reads 0.26; SetupProgress(0.5) then makes the band 0.26 to 0.5 with
		/// sub set to 0.
		/// </summary>
		void SetupProgress(float progressNext)
		{
			this.progressBegin = Progress;
			this.progressNext = progressNext;
			this.progressSubTask = 0;
		}

		/// <summary>
		/// The clamp stops ratios above 1, such as elapsed-time ratios, from pushing the bar past
		/// progressNext.
		/// </summary>
		void UpdateSubProgress(float subProgress)
		{
			this.progressSubTask = Mathf.Clamp01(subProgress);
		}
			
		/// <summary>
		/// Main loader. It counts the play and waits out any pause, then queues the steps that fit
		/// the play mode. It runs each step inside itself, passing on the step's yields and
		/// checking cancel and pause after each one. After the queue it waits for isNetworkDone
		/// while moving the bar toward 0.99, shows the full bar for one frame, and enters
		/// GoToIngame.
		/// </summary>
		IEnumerator OnLoading(CancellableSignal signal)
		{
			var wfef = new WaitForEndOfFrame();

			// 플레이 횟수 증가
			if(99999999 > control.contents.GameControl.PlayCount)
			{
				control.contents.GameControl.PlayCount++;
			}

			// Returns before any work if the scene was already left.
			if(CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}
			while(client.Client.instance.isPaused)
			{
				yield return 0;
				if(CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}

			// startProgressTime and the 4 second startProgressDelay feed CalculateATS for every
			// step. The final cleanup also uses them to hold the screen for a minimum time.
			float startProgressTime		= Time.time;
			float startProgressDelay	= 4f;
			float startProgressATS		= 0;

			// 선곡된 곡 정보로부터 그룹, 멤버 데이터 획득
			var md = control.contents.GameControl.SelectedMusic;
			// The group item for the selected music's group; steps 0, 3 and 12 read its members,
			// cards and bonuses.
			var gi = control.contents.InventoryControl.FindToGroupItem(md.GroupCode);

			// 로딩 단계 스텝 정의
			var loadTextureList = new List<WWWFile.Result>(32);

			// Seeds the running ATS input with the first step's end value.
			startProgressATS = 0.025f;
			
			// 로딩 태스크 등록
			LinkedList<LoadingData> tasks = new LinkedList<LoadingData>();
			// Step 0 only issues texture requests into loadTextureList, and step 2 waits on them.
			// Step 1, which loads the atlases that step 2 writes into, must stay between the two.
			tasks.AddLast(new LoadingData(0.025f, delegate { return OnLoading_0_CardTexture_Request(signal, md, gi, loadTextureList); }));
			tasks.AddLast(new LoadingData(0.200f, delegate { return OnLoading_1_LoadScene(signal); }));
			// Needs both step 0's requests and step 1's atlas 4.
			tasks.AddLast(new LoadingData(0.350f, delegate { return OnLoading_2_CardTexture_WaitAndBind(signal, loadTextureList); }));
			// Reads card sprites from atlas 4 after step 2 has written the card pixels into it.
			tasks.AddLast(new LoadingData(0.375f, delegate { return OnLoading_3_CardTexture_RandomSorting(signal, gi); }));
			// Gem notes are skipped in AutoSync, which adds step 13 instead.
			if(control.contents.GameControl.PlayMode != control.contents.GameControl.PLAYMODE_TYPE.AutoSync)
			{
				tasks.AddLast(new LoadingData(0.5f,   delegate { return OnLoading_4_SpecialNotes(signal); }));
			}
			tasks.AddLast(new LoadingData(0.6f,   delegate { return OnLoading_5_SoundFx(signal); }));
			tasks.AddLast(new LoadingData(0.7f,   delegate { return OnLoading_6_Bgm(signal, md); }));
			// Steps 7 to 11 depend on each other in this order: context, sequencer over the
			// context, containers sized from the context info, notes filled in, then long notes
			// linked from those notes.
			tasks.AddLast(new LoadingData(0.725f, delegate { return OnLoading_7_SeqContext(signal, md); }));
			tasks.AddLast(new LoadingData(0.75f,  delegate { return OnLoading_8_SeqSequencer(signal); }));
			tasks.AddLast(new LoadingData(0.76f,  delegate { return OnLoading_9_NoteCapacity(signal); }));
			tasks.AddLast(new LoadingData(0.775f, delegate { return OnLoading_10_PlayNotes(signal); }));
			tasks.AddLast(new LoadingData(0.79f,  delegate { return OnLoading_11_LongNotes(signal); }));
			// Step 12 needs LoadedPlayNoteCount, which step 10 counts.
			tasks.AddLast(new LoadingData(0.800f, delegate { return OnLoading_12_IngameData(signal, gi); }));
			if(control.contents.GameControl.PlayMode == control.contents.GameControl.PLAYMODE_TYPE.AutoSync)
			{
				tasks.AddLast(new LoadingData(0.900f, delegate { return OnLoading_13_AutoSyncObject(signal); }));
			}
			// Final cleanup is always the last queued step, and it also waits for the network.
			tasks.AddLast(new LoadingData(0.95f, delegate { return OnLoading_N_FinalCleanup(signal, startProgressTime, startProgressDelay); }));

			// 실제 작업
			while(0 < tasks.Count)
			{
				// Steps are taken from the front, so they run in the order they were queued.
				var cur = tasks.First;
				tasks.RemoveFirst();
				var d = cur.Value;

				// ATS 계산
				float progressEnd = d.progressEnd;
				float progressBegin = startProgressATS;
				// The last step, final cleanup, always starts its ATS input at 0.95 rather than
				// from the running value.
				if(tasks.Count == 0)
				{
					progressBegin = 0.95f;
				}
				// The value from CalculateATS, not the nominal progressEnd, becomes this step's
				// band target. It is also carried forward as the next step's begin input.
				startProgressATS = util.MathHelper.CalculateATS(startProgressTime, startProgressDelay, progressEnd , progressBegin);
				SetupProgress(startProgressATS);

				{
					// The step's enumerator is advanced by hand and each yielded value is passed
					// up, so the step's frame waits happen inside this coroutine.
					var enumerator = d.func();
					while(enumerator.MoveNext())
					{
						// 1 오류 체크
						yield return enumerator.Current;
						// A cancel seen after any passed-on yield ends the whole loader, not just
						// the current step.
						if(CancellableSignal.IsCanceled(signal))
						{
							yield break;
						}
						
						// 2 일시정지 체크
						while(client.Client.instance.isPaused)
						{
							yield return 0;
							if(CancellableSignal.IsCanceled(signal))
							{
								yield break;
							}
						}
					}
				}
				
				// 오류 체크
				if(CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
				
				// 일시정지 체크
				while(client.Client.instance.isPaused)
				{
					yield return 0;
					if(CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}
			}

			// 네크워크 대기
			SetupProgress(0.95f);
			// Network wait. Each pass moves the band target toward 0.99 through CalculateATS, so
			// the bar keeps moving while the reply is pending. When isNetworkDone is already true,
			// this loop is skipped.
			while(!isNetworkDone)
			{
				yield return 0;
				if(CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
				
				// ATS 계산
				float progressEnd = 0.99f;
				float progressBegin = startProgressATS;
				startProgressATS = util.MathHelper.CalculateATS(startProgressTime, startProgressDelay, progressEnd , startProgressATS);
				SetupProgress(startProgressATS);

				// Yields at least one frame per pass, and more frames while the client is paused.
				do
				{
					yield return 0;
					if(CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}while(client.Client.instance.isPaused);
			}

			// 정상끝
			SetupProgress(1f);
			
			// 대기 끝나면 화면에 100% 를 보이기 위해서 1프레임 슬립
			yield return 0;
			// Checked once more after the frame that shows the full bar, so a late cancel still
			// prevents the scene change.
			if(CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}
			
			// Reached only when no cancel has been seen, so a rollback and a move to the ingame
			// scene never both happen.
			SetStateGoToIngame();
		}

		/// <summary>
		/// Requests one small texture per group member, then the background, in that order. Index i
		/// therefore maps to member i and the last index to the background, which step 2 relies on.
		/// The requests are not awaited here; one frame passes after each.
		/// </summary>
		IEnumerator OnLoading_0_CardTexture_Request(CancellableSignal signal, control.contents.MusicControl.Data md, control.contents.InventoryControl.GroupItem gi, List<WWWFile.Result> loadTextureList)
		{
			var wfef = new WaitForEndOfFrame();

			// 카드 이미지 로딩(비각성)
			for(int i = 0; i < gi.Group.MemberCount; i++)
			{
				var ci = gi.CardItemList[i];
				WWWFile.DownloadPath path;
				// An empty member slot falls back to the artist's empty-card image, so every
				// member index still has a request.
				if(ci != null)
				{
					path = ci.Card.SmallImageDownloadPath;
				}
				else
				{
					var artist = gi.Group.ArtistList[i];
					path = artist.SmallEmptyImageDownloadPath;
				}

				// 카드 이미지 비각성 로딩 -> loadTextureList[i]
				var ret = WWWFile.LoadFrom_File_or_Location(
					WWWFile.TYPE.TEXTURE,
					WWWFile_DownloadPathExternalInterface.FilePath(path), WWWFile_DownloadPathExternalInterface.Version(path), WWWFile_DownloadPathExternalInterface.Locations(path),
					16u, WWWFile.ORDER.NONE, null
				);
				loadTextureList.Add(ret);

				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}
				while(client.Client.instance.isPaused);
			}

			// 배경 이미지 로딩 -> 마지막 항목
			WWWFile.Result retImage;
			// AutoSync uses the built-in sync background instead of the music's image.
			if(control.contents.GameControl.PlayMode == control.contents.GameControl.PLAYMODE_TYPE.AutoSync)
			{
				retImage = WWWFile.LoadFrom_Location(
					WWWFile.TYPE.TEXTURE,
					WWWFile.Location.CreateSimple(MakeFileUrl.Rebuild(control.AssetControl.PATH_BUILTIN_SYNCBG)),
					0u, WWWFile.ORDER.NONE, null
				);
			}
			else
			{
				var path = md.ImageDownloadPath;
				retImage = WWWFile.LoadFrom_File_or_Location(
					WWWFile.TYPE.TEXTURE,
					WWWFile_DownloadPathExternalInterface.FilePath(path), WWWFile_DownloadPathExternalInterface.Version(path), WWWFile_DownloadPathExternalInterface.Locations(path),
					0u, WWWFile.ORDER.NONE, null
				);
			}
			// Added last; step 2 treats the final index as the background.
			loadTextureList.Add(retImage);
		}

		/// <summary>
		/// Loads the resource scene additively and waits until it is done and the client is not
		/// paused. It then finds the object carrying the same name and copies its seven atlases
		/// into Datas for later steps.
		/// </summary>
		IEnumerator OnLoading_1_LoadScene(CancellableSignal signal)
		{
			var wfef = new WaitForEndOfFrame();

			var newGoName = "IngameLoadingAsyncResources";
			var asyncOper = Application.LoadLevelAdditiveAsync(newGoName);
			do
			{
				yield return wfef;
				if(CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			while(client.Client.instance.isPaused || (!asyncOper.isDone));

			// GameObject.Find looks up an active object by name, so the loaded scene must contain
			// one named exactly like the scene.
			var newGo = GameObject.Find(newGoName);

			Datas.LoadedIngameResources = newGo.GetComponent<view.ingame.IngameLoadingAsyncResources>();

			Datas.LoadedIngameAtlas1 = Datas.LoadedIngameResources.IngameAtlas1;
			Datas.LoadedIngameAtlas2 = Datas.LoadedIngameResources.IngameAtlas2;
			Datas.LoadedIngameAtlas3 = Datas.LoadedIngameResources.IngameAtlas3;
			Datas.LoadedIngameAtlas4 = Datas.LoadedIngameResources.IngameAtlas4;
			Datas.LoadedIngameAtlas5 = Datas.LoadedIngameResources.IngameAtlas5;
			Datas.LoadedIngameAtlas6 = Datas.LoadedIngameResources.IngameAtlas6;
			Datas.LoadedIngameAtlas7 = Datas.LoadedIngameResources.IngameAtlas7;
		}

		/// <summary>
		/// Polls step 0's requests until every entry is finished. Each finished card texture is
		/// copied into its 85×120 slot of atlas 4's pixel buffer, and the last entry is kept as the
		/// background. Finished entries are closed and set to null, which later passes count as
		/// done. The atlas is uploaded once, after all entries have arrived.
		/// </summary>
		IEnumerator OnLoading_2_CardTexture_WaitAndBind(CancellableSignal signal, List<WWWFile.Result> loadTextureList)
		{
			var wfef = new WaitForEndOfFrame();

			int curLoadCount = 0;
			
			var atlas = Datas.LoadedIngameAtlas4;
			Texture2D cardAtlasTexture = atlas.texture as Texture2D;
			// Edits go into this pixel copy and are only written back to the texture at the end.
			Color32[] atlasPixels = cardAtlasTexture.GetPixels32();
			int atlasWidth = cardAtlasTexture.width;
			int atlasHeight = cardAtlasTexture.height;
			int x = 0;
			int y = 0;
			int cardW = 85;
			int cardH = 120;
			
			// 카드 이미지, 배경 로딩 대기
			do
			{
				curLoadCount = 0;
				for(int i = 0; i < loadTextureList.Count; i++)
				{
					var ret = loadTextureList[i];
					if(ret == null)
					{
						// A null entry has already been handled in an earlier pass.
						curLoadCount += 1;
					}
					else if(ret.Value.IsDone)
					{
						if(ret.Value.IsSucceed)
						{
							Texture2D texture = ret.Value.Texture;
							// The last index is the background, so it is stored as a texture and
							// not copied into the atlas.
							if((loadTextureList.Count - 1) == i)
							{
								Datas.LoadedBG = texture;
							}
							else
							{
								// The slot key is "c" plus a two-digit index, so index 3 gives
								// "c03". That sprite's outer rect gives the target position.
								var key = string.Format("c{0:D2}", i);
								var spr = atlas.GetSprite(key);
								var rect = spr.outer;
								x = Mathf.RoundToInt(rect.xMin);
								// The row is flipped against the atlas height. For example, height
								// 1024 and yMax 240 give y = 784.
								y = atlasHeight - Mathf.RoundToInt(rect.yMax);
								Color32[] cardPixels = texture.GetPixels32();
								ImageMerger.SetPixels32_src32(atlasPixels, atlasWidth, x, y, cardW, cardH, cardPixels, 0, 0, texture.width);
							}
						}
						else
						{
							// A failed load is logged but still closed and counted, so loading
							// goes on without that image.
							Debug.LogError(string.Format("bad file (or not exists) = {0}, path = {1}", ret.Key, ret.Value.FilePath).ToString());
						}
						ret.Close();
						loadTextureList[i] = null;
						
						curLoadCount += 1;
						// Reports the done count over the list length; for example, 4 of 6 done
						// gives about 0.67.
						UpdateSubProgress((float)curLoadCount / loadTextureList.Count);
						
						do
						{
							yield return wfef;
							if(CancellableSignal.IsCanceled(signal))
							{
								yield break;
							}
						}
						while(client.Client.instance.isPaused);
					}
				}
				
				UpdateSubProgress((float)curLoadCount / loadTextureList.Count);
				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}
				while(client.Client.instance.isPaused);
			}
			while(curLoadCount != loadTextureList.Count);
			// Writes the edited pixels back and uploads the atlas once, after every card is in
			// place.
			cardAtlasTexture.SetPixels32(atlasPixels);
			cardAtlasTexture.Apply();

			loadTextureList.Clear();
			
			// 정리
			UnityExtension.UnloadUnusedAndGC();
		}

		/// <summary>
		/// Builds three things: per-member card data for IngameView, a shuffled order of member
		/// indices, and the per-member atlas sprites. Empty slots get null entries so every list
		/// stays aligned with member indices.
		/// </summary>
		IEnumerator OnLoading_3_CardTexture_RandomSorting(CancellableSignal signal, control.contents.InventoryControl.GroupItem gi)
		{
			var wfef = new WaitForEndOfFrame();
			
			// 이미지 로딩 이후의 목표는 IngameView.Initialize()이다
			Datas.LoadedRaveBonus = gi.ThemeLevel;
			
			Datas.LoadedCardList.Clear();
			int cardCount = gi.Group.MemberCount;
			var cardItems = gi.CardItemList;
			for(int i = 0; i < cardCount; i++)
			{
				var cardItem = cardItems[i];
				if(cardItem != null)
				{
					var ingameCard = new view.main.IngameView.IngameCard();
					ingameCard.Grade = (int)cardItem.Grade;
					ingameCard.Level = cardItem.Level;
					ingameCard.Score = cardItem.Score;
					ingameCard.Energy = cardItem.Energy;
					// A card shows the rave bonus effect when its theme code matches the group's
					// theme code.
					ingameCard.IsRaveBonusEffect = (gi.ThemeCode == cardItem.Card.Theme.Code);
					Datas.LoadedCardList.Add(ingameCard);
				}
				else
				{
					Datas.LoadedCardList.Add(null);
				}
			}
			
			Datas.LoadedCardRandomList.Clear();
			for(int i = 0; i < cardCount; i++)
			{
				Datas.LoadedCardRandomList.Add(i);
			}
			Datas.LoadedCardRandomList.Sort
			(
				delegate(int l, int r) {
					return UnityEngine.Random.Range(-1, 2);
				}
			);
			
			// 카드 이미지 처리
			var sbCard = new StringBuilder(16);
			sbCard.Append('c');
			
			// 스프라이트 재 바인딩
			Datas.LoadedCardAtlasSprites.Clear();
			for(int i = 0; i < cardCount; i++)
			{
				// Trims back to the "c" prefix before adding the index, giving the same keys as
				// step 2 ("c00", "c01", ...).
				sbCard.Length = 1;
				sbCard.Append(i.ToString("D2"));
				var cardSprName = sbCard.ToString();
				var spr = Datas.LoadedIngameAtlas4.GetSprite(cardSprName);
				Datas.LoadedCardAtlasSprites.Add(spr);

				// Reports i over the member count before yielding, so the last report is (n-1)/n,
				// not 1.
				UpdateSubProgress((float)i / cardCount);
				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}
				while(client.Client.instance.isPaused);
			}
		}

		/// <summary>
		/// Loads one gem icon and copies it into its 80×76 slot of the HUD atlas pixel buffer; the
		/// caller uploads the buffer. Returns at once when the item has no resources, the same
		/// check the note subtask makes.
		/// </summary>
		IEnumerator OnLoading_4_SpecialNotes_SubTask_Icon(CancellableSignal signal, UIAtlas atlas, Texture2D hudAtlasTexture, Color32[] atlasPixels, int atlasWidth, int atlasHeight, view.ingame.IngameLoadingGemData.Item gemLoadingInfo)
		{
			var wfef = new WaitForEndOfFrame();
			if(	(gemLoadingInfo.resource == null) ||
				(gemLoadingInfo.resource.Length == 0)
			)
			{
				yield break;
			}
			
			// 아이콘
			string iconUri = gemLoadingInfo.icon;
			var gemIconDownloadPath = control.AssetControl.MakeGemIconPath(gemLoadingInfo.slot);
			var iconUriVersion = UriQuery.ParseSimple(gemLoadingInfo.icon);
			var retIcon = WWWFile.LoadFrom_File_or_Location(
				WWWFile.TYPE.TEXTURE,
				gemIconDownloadPath, iconUriVersion,
				WWWFile.Location.CreateAuto(gemIconDownloadPath, iconUri, iconUriVersion),
				16u, WWWFile.ORDER.NONE, null
			);

			// 아이콘 로딩 대기
			var iconWaitTime = 2f;
			var iconCheckTime = Time.time;
			do
			{
				// Sub-progress rises to 0.75 over 2 seconds of waiting, so 1 second in gives
				// 0.375, then holds until the download finishes.
				UpdateSubProgress(0.75f * Mathf.Clamp01((Time.time - iconCheckTime) / iconWaitTime));
				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}
				while(client.Client.instance.isPaused);
			}
			while(!retIcon.Value.IsDone);

			UpdateSubProgress(0.8f);
			do
			{
				yield return wfef;
				if(CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			while(client.Client.instance.isPaused);
			
			// 로딩 성공 여부
			if(retIcon.Value.IsSucceed)
			{
				int x = 0;
				int y = 0;
				int iconW = 80;
				int iconH = 76;
				
				// 이미지 로딩
				Texture2D iconTexture = retIcon.Value.Texture;

				// 바인딩
				var ikey = string.Format("nsi{0}", gemLoadingInfo.slot + 1);
				var ispr = atlas.GetSprite(ikey);
				var cr = ispr.outer;
				x = Mathf.RoundToInt(cr.xMin);
				y = atlasHeight - Mathf.RoundToInt(cr.yMax);
				Color32[] iconPixels = iconTexture.GetPixels32();
				ImageMerger.SetPixels32_src32(atlasPixels, atlasWidth, x, y, iconW, iconH, iconPixels, 0, 0, iconTexture.width);
			}
			else
			{
				Debug.LogError(string.Format("bad file (or not exists) = {0}, path = {1}", retIcon.Key, retIcon.Value.FilePath).ToString());
			}
			// Closed whether or not the load succeeded.
			retIcon.Close();
			
			// 마무리
			UpdateSubProgress(1f);
			do
			{
				yield return wfef;
				if(CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			while(client.Client.instance.isPaused);
		}
		
		/// <summary>
		/// Splits the caller's band: the first quarter covers sending the requests, and the rest
		/// covers waiting and copying each note image into its 212×116 slot of the note atlas
		/// buffer. For example, with begin 0.4 and next 0.48, requests end at 0.42 and the copies
		/// end at 0.48. Empty URIs get null entries that count as already done.
		/// </summary>
		IEnumerator OnLoading_4_SpecialNotes_SubTask(CancellableSignal signal, UIAtlas atlas, Texture2D noteAtlasTexture, Color32[] atlasPixels, int atlasWidth, int atlasHeight, view.ingame.IngameLoadingGemData.Item gemLoadingInfo)
		{
			var wfef = new WaitForEndOfFrame();
			if(	(gemLoadingInfo.resource == null) ||
				(gemLoadingInfo.resource.Length == 0)
			)
			{
				yield break;
			}
			
			float progressLength = progressNext - progressBegin;
			
			// The caller's target is kept here so it can be restored for the waiting phase.
			float progressNextKeep = progressNext;
			float progressNextSub = progressBegin;
			var loadTextureList = new FastArray<WWWFile.Result>(gemLoadingInfo.resource.Length);
			
			// 보석이 날려 보내는 텍스쳐 로딩 - 요청
			progressNextSub = progressBegin + (progressLength * 0.25f);

			// atlas
			SetupProgress(progressNextSub);
			
			for(int i = 0; i < gemLoadingInfo.resource.Length; i++)
			{
				string uri = gemLoadingInfo.resource[i];
				if(string.IsNullOrEmpty(uri))
				{
					loadTextureList.Add(null);
				}
				else
				{
					// The local download path comes from the slot and the resource index.
					var downloadPath = control.AssetControl.MakeGemNotePath(gemLoadingInfo.slot, i);
					
					// 노트 이미지 로딩
					var uriVersion = UriQuery.ParseSimple(uri);
					var retNote = WWWFile.LoadFrom_File_or_Location(
						WWWFile.TYPE.TEXTURE,
						downloadPath, uriVersion,
						WWWFile.Location.CreateAuto(downloadPath, uri, uriVersion),
						16u, WWWFile.ORDER.NONE, null
					);
					loadTextureList.Add(retNote);
					
					// Per-request progress; for example, the 2nd of 4 requests gives 0.5. Empty
					// URIs skip both this update and the yield.
					UpdateSubProgress((i + 1f) / gemLoadingInfo.resource.Length);
					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal))
						{
							yield break;
						}
					}
					while(client.Client.instance.isPaused);
				}
			}

			// atlas
			progressNextSub = progressNextKeep;
			// Gives the remaining three quarters of the band to waiting and copying.
			SetupProgress(progressNextSub);

			// 노트 크기
			int x = 0;
			int y = 0;
			int noteW = 212;
			int noteH = 116;
			
			// 이펙트 텍스쳐 다운 대기
			int curLoadCount = 0;
			do
			{
				curLoadCount = 0;
				for(int i = 0; i < loadTextureList.Count; i++)
				{
					var ret = loadTextureList[i];
					if(ret == null)
					{
						curLoadCount += 1;
					}
					else if(ret.Value.IsDone)
					{
						// 로딩 성공 여부
						if(ret.Value.IsSucceed)
						{
							Texture2D noteTexture = ret.Value.Texture;

							// 바인딩
							var nkey = string.Format("ns{0}{1}", gemLoadingInfo.slot + 1, i + 1);
							var nspr = atlas.GetSprite(nkey);
							var cr = nspr.outer;
							x = Mathf.RoundToInt(cr.xMin);
							y = atlasHeight - Mathf.RoundToInt(cr.yMax);
							Color32[] notePixels = noteTexture.GetPixels32();
							ImageMerger.SetPixels32_src32(atlasPixels, atlasWidth, x, y, noteW, noteH, notePixels, 0, 0, noteTexture.width);
						}
						else
						{
							Debug.LogError(string.Format("bad file (or not exists) = {0}, path = {1}", ret.Key, ret.Value.FilePath).ToString());
						}
						ret.Close();
						loadTextureList[i] = null;
						
						curLoadCount += 1;
						// The done count over the total; null entries from empty URIs count from
						// the first pass.
						UpdateSubProgress((float)curLoadCount / loadTextureList.Count);
						
						do
						{
							yield return wfef;
							if(CancellableSignal.IsCanceled(signal))
							{
								yield break;
							}
						}
						while(client.Client.instance.isPaused);
					}
				}
				
				UpdateSubProgress((float)curLoadCount / loadTextureList.Count);
				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}
				while(client.Client.instance.isPaused);
			}
			while(curLoadCount != loadTextureList.Count);

			// 정리
			loadTextureList.Clear();
		}

		/// <summary>
		/// Resets the gem counters and counts the active gem slots. For each active slot it runs
		/// the note subtask and, when the slot has an icon, the icon subtask, passing on their
		/// yields. Both atlases are edited as pixel buffers and uploaded at the end, each only if
		/// some slot touched it.
		/// </summary>
		IEnumerator OnLoading_4_SpecialNotes(CancellableSignal signal)
		{
			var wfef = new WaitForEndOfFrame();

			Datas.LoadedGemData = view.ingame.IngameLoadingGemData.Instance;
			Datas.LoadedGemData.Clear();

			// 이벤트1, 이벤트2 진행 판정 정보
			{
				int InGameNoteCurrentActValue = 0;
				view.main.IngameView.GemEvent2Count = InGameNoteCurrentActValue;
				view.main.IngameView.GemEvent1Count = InGameNoteCurrentActValue;
				view.main.IngameView.GemSpecialCount = InGameNoteCurrentActValue;
				view.main.IngameView.GemNormalCount = InGameNoteCurrentActValue;
			}
			
			// 활성 슬롯 수 확인
			int activeSlotCount = 0;
			var now = control.TimeControl.RealTime;
			// Reseeds UnityEngine.Random from the platform millisecond clock, which affects Random
			// calls made after this point.
			UnityEngine.Random.seed = (int)(SEQ.seq.seq_platform_time_ms());
			for(int i = 0; i < Datas.LoadedGemData.Items.Length; i++)
			{
				view.ingame.IngameLoadingGemData.Item gemLoadingInfo = Datas.LoadedGemData.Items[i];
				if(gemLoadingInfo.isActive)
				{
					activeSlotCount++;
				}
			}

			// 노트 아틀라스
			UIAtlas noteAtlas = Datas.LoadedIngameAtlas1;
			Texture2D noteAtlasTexture = noteAtlas.texture as Texture2D;
			Color32[] noteAtlasPixels = noteAtlasTexture.GetPixels32();
			int noteAtlasWidth = noteAtlasTexture.width;
			int noteAtlasHeight = noteAtlasTexture.height;
			bool noteAtlasChanged = false;

			// HUD 아틀라스
			UIAtlas hudAtlas = Datas.LoadedIngameAtlas5;
			Texture2D hudAtlasTexture = hudAtlas.texture as Texture2D;
			Color32[] hudAtlasPixels = hudAtlasTexture.GetPixels32();
			int hudAtlasWidth = hudAtlasTexture.width;
			int hudAtlasHeight = hudAtlasTexture.height;
			bool hudAtlasChanged = false;

			float progressLength = progressNext - progressBegin;
			// Each active slot gets an equal share of this step's band; for example, a band of
			// 0.375 to 0.5 with 2 active slots gives 0.0625 each. With no active slots the share
			// is never used, because the loop skips every item.
			float progressLengthSliced = progressLength / activeSlotCount;
			float progressNextSub = progressBegin;

			// 노트 로딩
			for(int i = 0; i < Datas.LoadedGemData.Items.Length; i++)
			{
				// 슬롯 활성화 여부가 판단되지 않았으면 시도 자체를 하지 않는다
				view.ingame.IngameLoadingGemData.Item gemLoadingInfo = Datas.LoadedGemData.Items[i];
				if(!gemLoadingInfo.isActive)
				{
					continue;
				}

				IEnumerator lut;
				// Without an icon, the slot's whole share goes to its notes.
				if(string.IsNullOrEmpty(gemLoadingInfo.icon))
				{
					// 아이콘이 없으면 노트만 로딩한다
					progressNextSub = progressNextSub + progressLengthSliced;
					SetupProgress(progressNextSub);
					lut = OnLoading_4_SpecialNotes_SubTask(signal, noteAtlas, noteAtlasTexture, noteAtlasPixels, noteAtlasWidth, noteAtlasHeight, gemLoadingInfo);
					while(lut.MoveNext())
					{
						do
						{
							yield return lut.Current;
							if(CancellableSignal.IsCanceled(signal))
							{
								yield break;
							}
						}
						while(client.Client.instance.isPaused);
					}
					noteAtlasChanged = true;
				}
				else
				{
					// 노트 80%
					progressNextSub = progressNextSub + progressLengthSliced * 0.8f;
					// With an icon, the share is split 80% for notes and 20% for the icon; a
					// 0.0625 share becomes 0.05 and 0.0125.
					SetupProgress(progressNextSub);
					lut = OnLoading_4_SpecialNotes_SubTask(signal, noteAtlas, noteAtlasTexture, noteAtlasPixels, noteAtlasWidth, noteAtlasHeight, gemLoadingInfo);
					while(lut.MoveNext())
					{
						do
						{
							yield return lut.Current;
							if(CancellableSignal.IsCanceled(signal))
							{
								yield break;
							}
						}
						while(client.Client.instance.isPaused);
					}
					noteAtlasChanged = true;

					// 아이콘 20%
					progressNextSub = progressNextSub + progressLengthSliced * 0.2f;
					SetupProgress(progressNextSub);
					lut = OnLoading_4_SpecialNotes_SubTask_Icon(signal, hudAtlas, hudAtlasTexture, hudAtlasPixels, hudAtlasWidth, hudAtlasHeight, gemLoadingInfo);
					while(lut.MoveNext())
					{
						do
						{
							yield return lut.Current;
							if(CancellableSignal.IsCanceled(signal))
							{
								yield break;
							}
						}
						while(client.Client.instance.isPaused);
					}
					hudAtlasChanged = true;
				}
			}

			// Uploads each atlas at most once, however many slots wrote into it.
			if(noteAtlasChanged)
			{
				noteAtlasTexture.SetPixels32(noteAtlasPixels);
				noteAtlasTexture.Apply();
			}
			if(hudAtlasChanged)
			{
				hudAtlasTexture.SetPixels32(hudAtlasPixels);
				hudAtlasTexture.Apply();
			}
			UnityExtension.UnloadUnusedAndGC();
		}

		/// <summary>
		/// Opens a built-in one-shot sound, plays it once right away, then keeps it in
		/// LoadedIngameSfxs.
		/// </summary>
		void OnLoading_5_SoundFx_Func(string soundId)
		{
			MiniAudioCS audio = MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(control.AssetControl.PATH_BUILTIN_SOUNDFX + soundId), false);
			audio.Play(0f, 0.5f, 0f, false);
			Datas.LoadedIngameSfxs.Add(audio);
		}

		/// <summary>
		/// Creates the effect list sized for the eleven sounds below. It loads one per frame and
		/// reports (i+1)/11, so the last report is 1.
		/// </summary>
		IEnumerator OnLoading_5_SoundFx(CancellableSignal signal, params object[] param)
		{
			var wfef = new WaitForEndOfFrame();

			Datas.LoadedIngameSfxs = new FastArray<MiniAudioCS>(11);

			var funcs = new System.Action[]
			{
				delegate { OnLoading_5_SoundFx_Func(control.AssetControl.SOUND_RAVE1); },
				delegate { OnLoading_5_SoundFx_Func(control.AssetControl.SOUND_RAVE2); },
				delegate { OnLoading_5_SoundFx_Func(control.AssetControl.SOUND_RAVE3); },
				delegate { OnLoading_5_SoundFx_Func(control.AssetControl.SOUND_RAVE4); },
				delegate { OnLoading_5_SoundFx_Func(control.AssetControl.SOUND_RAVEFAIL); },
				delegate { OnLoading_5_SoundFx_Func(control.AssetControl.SOUND_PAUSE); },
				delegate { OnLoading_5_SoundFx_Func(control.AssetControl.SOUND_RESUMEBEEP); },
				delegate { OnLoading_5_SoundFx_Func(control.AssetControl.SOUND_SELECT); },
				delegate { OnLoading_5_SoundFx_Func(control.AssetControl.SOUND_CANCEL); },
				delegate { OnLoading_5_SoundFx_Func(control.AssetControl.SOUND_GAMEOVER); },
				delegate { OnLoading_5_SoundFx_Func(control.AssetControl.SOUND_GEM_INGAME_OBTAIN); }
			};
			
			for(int i = 0; i < funcs.Length; i++)
			{
				funcs[i].Invoke();
				
				UpdateSubProgress((1f + i) / funcs.Length);
				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}
				while(client.Client.instance.isPaused);
			}
		}

		/// <summary>
		/// Opens the music audio on a worker thread while the main thread keeps yielding frames.
		/// AutoSync uses the bundled sync audio from streaming assets instead of the installed
		/// music file. Any exception from the thread is logged after the wait.
		/// </summary>
		IEnumerator OnLoading_6_Bgm(CancellableSignal signal, control.contents.MusicControl.Data md)
		{
			// 동시에 작업
			var wfef = new WaitForEndOfFrame();
			
			// 로딩
			string audioUri;
			if(control.contents.GameControl.PlayMode == control.contents.GameControl.PLAYMODE_TYPE.AutoSync)
			{
				audioUri = MakeFileUrl.Rebuild(string.Format("{0}/sync/sync.a.bytes", Application.streamingAssetsPath));
			}
			else
			{
				audioUri = WWWFile.DownloadPath.GetFileInstalledUri(md.SoundDownloadPath);
			}
			bool isAudioLoadCompleted = false;
			Exception audioLoadingException = null;
			var audioLoadingThread = new Thread(
				delegate()
				{
					try
					{
						Datas.LoadedAudio = MiniAudioCS.OpenOneshot(audioUri, false);
					}
					catch(Exception e)
					{
						audioLoadingException = e;
					}
					// Set after the try/catch, so the wait loop ends on both success and failure.
					isAudioLoadCompleted = true;
				}
			);
			audioLoadingThread.Start();

			// 진행도 표현을 위해 기본 시간 3초는 보장해준다
			var dummyAudioLoadingStartTime = Time.time;
			// Sub-progress is elapsed time over 3 seconds, so 1.5 s gives 0.5, and it stays at 1
			// past that. The loop ends when the thread reports completion, whatever the elapsed
			// time.
			var dummyAudioLoadingTime = 3f;
			while(!isAudioLoadCompleted)
			{
				UpdateSubProgress(Mathf.Clamp01((Time.time - dummyAudioLoadingStartTime) / dummyAudioLoadingTime));
				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}
				while(client.Client.instance.isPaused);
			}
			if(null != audioLoadingException)
			{
				Debug.LogError(audioLoadingException);
			}
		}

		/// <summary>
		/// Creates the sequence context and opens the chart for the selected difficulty, or the
		/// bundled sync chart in AutoSync. Errors are logged and the step still finishes.
		/// </summary>
		IEnumerator OnLoading_7_SeqContext(CancellableSignal signal, control.contents.MusicControl.Data md)
		{
			try
			{
				Datas.LoadedContext = new SEQ.SeqContext();
				string seqUri;
				if(control.contents.GameControl.PlayMode == control.contents.GameControl.PLAYMODE_TYPE.AutoSync)
				{
					seqUri = MakeFileUrl.Rebuild(string.Format("{0}/sync/sync.seq", Application.streamingAssetsPath));
				}
				else
				{
					seqUri = WWWFile.DownloadPath.GetFileInstalledUri(md.SeqDownloadPath(control.contents.GameControl.SelectedDifficult));
				}
				Datas.LoadedContext.OpenFromUri(seqUri);
			}
			catch(Exception e)
			{
				Debug.LogError(e);
			}
			yield break;
		}
		
		/// <summary>
		/// Opens a sequencer over step 7's context. Errors are logged rather than stopping the
		/// loader.
		/// </summary>
		IEnumerator OnLoading_8_SeqSequencer(CancellableSignal signal)
		{
			// Seq 시퀀서
			try
			{
				Datas.LoadedSequencer = new SEQ.SeqSequencer();
				Datas.LoadedSequencer.Open(Datas.LoadedContext, 0, 256);
			}
			catch(Exception e)
			{
				Debug.LogError(e);
			}
			yield break;
		}

		/// <summary>
		/// Copies the context's info and first tempo out of native memory through pointers, then
		/// sizes the note containers from eventCount. The long-note capacity is max(4,
		/// eventCount/2): 10 events give 5, 3 events give 4. LoadedNotes is resized so step 10 can
		/// assign by index.
		/// </summary>
		unsafe void OnLoading_9_NoteCapacity_UnsafeCode()
		{
			Datas.LoadedSequenceInfo = *(Datas.LoadedContext.Info);
			Datas.LoadedTempo = *(Datas.LoadedContext.GetTempo(0));

			Datas.LoadedNotes = new FastArray<view.main.IngameView.Note>(Datas.LoadedSequenceInfo.eventCount);
			Datas.LoadedBottomNotes = new CachedList<view.main.IngameView.Note>(Datas.LoadedSequenceInfo.eventCount);
			Datas.LoadedLongNotes = new CachedList<view.main.IngameView.LongNoteInfo>(Mathf.Max(4, Datas.LoadedSequenceInfo.eventCount / 2));
			Datas.LoadedSingleNotes = new FastArray<view.main.IngameView.Note>(Datas.LoadedSequenceInfo.eventCount);

			Datas.LoadedNotes.Resize(Datas.LoadedSequenceInfo.eventCount);
		}

		/// <summary>
		/// Resets the played-note count before step 10 counts it; errors in the pointer copy are
		/// logged, not thrown.
		/// </summary>
		IEnumerator OnLoading_9_NoteCapacity(CancellableSignal signal)
		{
			// 판 갯수 초기화
			Datas.LoadedPlayNoteCount = 0;
			
			// 예외 처리
			try
			{
				OnLoading_9_NoteCapacity_UnsafeCode();
			}
			catch(Exception e)
			{
				Debug.LogError(e);
			}
			yield break;
		}

		/// <summary>
		/// Marks which of channels 0 to 12 are played, by chart type. The array must have at least
		/// 13 entries, since index 12 is always set.
		/// </summary>
		void OnLoading_10_PlayNotes_UnsafeCode_Step1(bool[] usedChannels)
		{
			// 모든 채널
			// 어지간하면 연주해야될 마디가 채널별로 섞여 있을 수 있기 때문에
			if(Datas.LoadedSequenceInfo.type == 113)	// 'q'
			{
				usedChannels[0] = usedChannels[1] = usedChannels[2] = usedChannels[3] = usedChannels[4] = usedChannels[5] = usedChannels[6] = usedChannels[7] = usedChannels[8] = usedChannels[9] = usedChannels[10] = usedChannels[11] = usedChannels[12] = true;
			}
			// 레인 단위 4채널
			else if(Datas.LoadedSequenceInfo.type == 107)	// 'k'
			{
				usedChannels[0] = usedChannels[2] = usedChannels[4] = usedChannels[6] = usedChannels[8] = usedChannels[10] = usedChannels[12] = true;
			}
			else	// 't'
			{
				usedChannels[0] = usedChannels[4] = usedChannels[8] = usedChannels[12] = true;
			}
		}

		unsafe void OnLoading_10_PlayNotes_UnsafeCode_Step2(bool[] usedChannels, int index, float noteSync, float cali)
		{
			// Notes on the channels Step1 marked are played; the others only keep their timing.
			SEQ.SEQEvent* raw = Datas.LoadedContext.GetEvent(index);
			// A channel id at or past the array length counts as not played, so out-of-range
			// channels cannot index past usedChannels.
			bool isPlayNote = raw->channelId < usedChannels.Length && usedChannels[raw->channelId];
			var note = new view.main.IngameView.Note(Datas.LoadedContext, raw, isPlayNote, noteSync, cali);
			Datas.LoadedNotes[index] = note;
			if(isPlayNote)
			{
				++Datas.LoadedPlayNoteCount;
				// Only played notes of the Default type also go into the single-note list.
				if(view.main.IngameView.Note.NOTE_TYPE.Default == note.NoteType)
				{
					Datas.LoadedSingleNotes.Add(note);
				}
			}
		}

		/// <summary>
		/// Builds a Note for every event in order and yields every 20 events. For example, 1000
		/// events report progress at i = 0, 20, ..., 980.
		/// </summary>
		IEnumerator OnLoading_10_PlayNotes(CancellableSignal signal)
		{
			var wfef = new WaitForEndOfFrame();
			
			// One flag per track, filled by Step1 according to the chart type.
			bool[] usedChannels = new bool[view.main.IngameView.TRACK_MAX_NUM];
			OnLoading_10_PlayNotes_UnsafeCode_Step1(usedChannels);
			
			// 노트 구분
			float noteSync = view.main.IngameView.NoteSyncSec;
			float cali = view.main.IngameView.CalibrationSec;
			for(int i = 0, nMax = Datas.LoadedSequenceInfo.eventCount; i < nMax; i++)
			{
				OnLoading_10_PlayNotes_UnsafeCode_Step2(usedChannels, i, noteSync, cali);

				// 20 노트마다 확인
				if(0 == (i % 20))
				{
					UpdateSubProgress((float)i / nMax);
					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal))
						{
							yield break;
						}
					}
					while(client.Client.instance.isPaused);
				}
			}
		}

		/// <summary>
		/// Scans the notes from step 10 and passes each long-note start to LongNoteInfo.Create
		/// together with the full note list. Yields every 10 notes.
		/// </summary>
		IEnumerator OnLoading_11_LongNotes(CancellableSignal signal)
		{
			var wfef = new WaitForEndOfFrame();

			// 롱 노트 찾기, 정보 기입
			for(int i = 0, nMax = Datas.LoadedNotes.Count; i < nMax; i++)
			{
				var note = Datas.LoadedNotes[i];
				if(note.IsLongStart)
				{
					view.main.IngameView.LongNoteInfo.Create(note, Datas.LoadedNotes);
				}

				// 10 노트마다 확인
				if(0 == (i % 10))
				{
					UpdateSubProgress((float)i / nMax);
					do
					{
						yield return wfef;
						if(CancellableSignal.IsCanceled(signal))
						{
							yield break;
						}
					}
					while(client.Client.instance.isPaused);
				}
			}
		}
		
		/// <summary>
		/// Builds score data from the played-note count, the member count, the mapped difficulty
		/// and the grade bonus, then builds the fever table from the same played-note count.
		/// </summary>
		IEnumerator OnLoading_12_IngameData(CancellableSignal signal, control.contents.InventoryControl.GroupItem gi)
		{
			var wfef = new WaitForEndOfFrame();

			// 각성별 시작 점수
			int startGradeValue = 0;
			// A bonus of 0 or less leaves the starting value at 0.
			if(0 < gi.GradeBonusValue)
			{
				startGradeValue = gi.GradeBonusValue;
			}
			// Any difficulty other than NORMAL or HARD maps to Easy.
			view.main.IngameView.DIFFICULT_MODE ingameDifficult = view.main.IngameView.DIFFICULT_MODE.Easy;
			if(control.contents.GameControl.SelectedDifficult == client.model.type.Difficult.NORMAL)
			{
				ingameDifficult = view.main.IngameView.DIFFICULT_MODE.Normal;
			}
			else if(control.contents.GameControl.SelectedDifficult == client.model.type.Difficult.HARD)
			{
				ingameDifficult = view.main.IngameView.DIFFICULT_MODE.Hard;
			}
			Datas.LoadedScore = new view.main.IngameView.ScoreData(Datas.LoadedPlayNoteCount, gi.Group.MemberCount, ingameDifficult, startGradeValue);
			UpdateSubProgress(0.45f);
			do
			{
				yield return wfef;
				if(CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			while(client.Client.instance.isPaused);
			
			// 피버 게이지
			Datas.LoadedFeverTable = new view.main.IngameView.FeverTableData(Datas.LoadedPlayNoteCount);
			UpdateSubProgress(0.9f);
			do
			{
				yield return wfef;
				if(CancellableSignal.IsCanceled(signal))
				{
					yield break;
				}
			}
			while(client.Client.instance.isPaused);
		}
		
		/// <summary>
		/// Only does work in AutoSync, where it additively loads the sync object scene, reporting
		/// the load operation's own progress.
		/// </summary>
		IEnumerator OnLoading_13_AutoSyncObject(CancellableSignal signal)
		{
			var wfef = new WaitForEndOfFrame();

			// 동기화 게임 모니터링
			if(control.contents.GameControl.PlayMode == control.contents.GameControl.PLAYMODE_TYPE.AutoSync)
			{
				// 동기화 측정 모델
				{
					var newGoName = "IngameLoadingAsyncAutoSyncObj";
					var asyncOper = Application.LoadLevelAdditiveAsync(newGoName);
					do
					{
						UpdateSubProgress(asyncOper.progress);
						do
						{
							yield return wfef;
							if(CancellableSignal.IsCanceled(signal))
							{
								yield break;
							}
						}
						while(client.Client.instance.isPaused);
					}
					while(!asyncOper.isDone);

					var newGo = GameObject.Find(newGoName);
					
					Datas.LoadedIngameAutoSyncObj = newGo.GetComponent<view.ingame.IngameLoadingAsyncAutoSyncObj>();
					// Scaled to zero so the loaded object does not show when it is loaded.
					Datas.LoadedIngameAutoSyncObj.transform.localScale = Vector3.zero;
					Datas.LoadedIngameAutoSync = Datas.LoadedIngameAutoSyncObj.Obj;
				}
			}
		}

		/// <summary>
		/// Holds the screen until delayManual seconds have passed since loading began, with a floor
		/// of 0.2 s. For example, 2.5 s elapsed of 4 means a 1.5 s wait, and 6 s elapsed means 0.2
		/// s. It then waits for isNetworkDone and one more frame.
		/// </summary>
		IEnumerator OnLoading_N_FinalCleanup(CancellableSignal signal, float time, float delayManual)
		{
			var wfef = new WaitForEndOfFrame();

			// 최소 표시 시간 체크
			var finalCheckTime = Time.time;
			var finalDeltaRemain = Mathf.Max(0.2f, delayManual - (finalCheckTime - time));
			var finalDelta = 0f;
			do
			{
				// 최소 표시 시간 기다리기
				finalDelta = Time.time - finalCheckTime;
				// The ratio can go past 1 on the last pass; UpdateSubProgress clamps it.
				UpdateSubProgress(finalDelta / finalDeltaRemain);
				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}
				while(client.Client.instance.isPaused);
			}
			while(finalDeltaRemain > finalDelta);
			// Also waits for the server, so the loader's queue cannot finish before the stage
			// reply.
			while(!isNetworkDone)
			{
				do
				{
					yield return wfef;
					if(CancellableSignal.IsCanceled(signal))
					{
						yield break;
					}
				}
				while(client.Client.instance.isPaused);
			}

			// 네트워크 확보 대기시간
			yield return wfef;
		}

		/// <summary>
		/// Enters GoToIngame, shows a full bar, and opens the ingame scene once a 0.7 second fade
		/// to black completes.
		/// </summary>
		void SetStateGoToIngame()
		{
			SetState((int)STATE.GoToIngame);
			// Sets the bar to full directly rather than through Progress.
			MainView.UpdateProgress(1);
			
			// 인게임 이동
			view.Fade.Out(Color.black, 0.7f, delegate {
				control.SceneControl.OpenScene(control.SceneControl.SCENE_TYPE.Ingame, null, null);
			});
		}

		/// <summary>
		/// Runs when OpenStage reports Leave. It clears the shared loading data and the hidden game
		/// selection, then opens the music selection scene. isNetworkDone is set so any wait on it
		/// is released.
		/// </summary>
		void Rollback ()
		{
			// 네트워크 로딩이 먼저 끝나 버렸을 경우 다시 되돌린다
			isNetworkDone = true;
			
			// 초기화
			IngameLoadingScene.Datas.Clear();
			
			// 미니게임 초기화
			control.contents.GameControl.SelectedHiddenGame = null;
			
			// 로딩화면 종료
			SetStateOpenScene(control.SceneControl.SCENE_TYPE.SelectMusic, null, null);
		}
	}
}
