/*
 * Runs the result screen after a play as a chain of states. Once the view hierarchy is ready, it
 * fills the score, note and card-list views, reports stage completion and loads the music's world
 * ranking. It then animates the stars, the per-card scores and the total score, plays the stage
 * animation, and shows the new-record, leader-card and reward popups before enabling the buttons.
 * Each SetStateX method records its STATE, then either registers a StateTask polled until a
 * condition holds or continues from an async callback, and calls the next step, so the order is
 * fixed by these calls. The menu, next and back inputs start a second chain that refreshes the
 * weekly and daily league ranks, may show a rank-reversal popup, and opens the requested scene or
 * a hidden game.
 */
namespace com.quaretra.superstar.app.scene {
	using System;
	using UnityEngine;
	using System.Collections.Generic;
	using sdkplugin;
	using client.model.type;
	using app.control;
	using app.control.contents;
	using app.view;
	using app.view.main;
	using app.popup;
	using app.util;

	/** 
	 * @brief 「ResultScene」クラス
	 */
	public class ResultScene : global::com.quaretra.superstar.app.control.based.Scene {
		#region Constant
		/// <summary>
		/// SetState receives these values cast to int, and isStateComplete compares the current
		/// state against Complete; Wait through Complete form the result chain, and the league
		/// states plus NextScene form the leaving chain.
		/// </summary>
		public enum STATE : int {
			Wait,				// 0.待ち
			WaitDone,			// 1.完了
			CompleteStage,		// 2.ステージクリア要求
			MusicGetRank,		// 3.楽曲ランキング情報取得
			StarAnim,			// 4.★表示アニメ
			ScoreAnim,			// 5.カウントアップアニメ
			StageAnim,			// 6.ステージアニメ
			NewRecord,			// 7.ニューレコード
			RankingLeaderCard,	// 8.ランキング ※一位カード変更
			ResultReward,		// 9.報酬確認
			Complete,			// 10.完了
			LeagueWeeklyRank,	// 11.リーグランキング【週間】
			LeagueDailyRank,	// 12.リーグランキング【デイリー】
			LeagueRankingReversal, // 13.リーグランキング 上位入れ替わり
			NextScene			// 14.遷移
		};
		#endregion

		#region Variable
		/** MainView */
		public ResultView MainView { get; set; }
		bool IsMissionCompleted = false;
		#endregion

		#region Class
		/// <summary>
		/// Per-row count-up state: AnimTime is the seconds a row needs to reach full progress,
		/// Progress is elapsed time divided by AnimTime and is not clamped, and IsPlaying is
		/// cleared once Progress reaches 1.
		/// </summary>
		class ScoreAnim {
			public float AnimTime = 0f;
			public float Progress = 0f;
			public bool IsPlaying = true;
		}
		/// <summary>
		/// Holds one entry per item of CardScoresWithScore, in the same order; it is built in
		/// SetStateWaitDone before the list panel gets its item count, because ResultUpdateData
		/// indexes it with the same row index.
		/// </summary>
		List<ScoreAnim> ScoreAnims = null;
		#endregion

		#region Ranking
		/// <summary>
		/// Top entry of the selected music's world ranking, stored by SetStateMusicGetRank; while
		/// it is null, SetStateNewRecord treats a new record as a world record.
		/// </summary>
		MusicRankingControl.Ranking WorldRanker = null;
		/// <summary>
		/// Own weekly league ranking read just before the ranks are refetched, so
		/// SetStateRankingReversal can compare the old rank with the new one.
		/// </summary>
		LeagueWeeklyControl.Ranking PrevRanking = null;
		#endregion

		#region MonoBehaviour

		protected override void OnOpen() {
			Capabilities.Add("user-info", string.Empty);

			// BGM再生
			BgmPlayer.PlaySingle(AssetControl.BGM_RESULT, true, 1f, true, true);

			// The cast requires the scene's main view component to be a ResultView; any other type
			// throws InvalidCastException here.
			MainView = (ResultView)MainViewComponent;
			MainView.AddEvent((int)ResultView.EVENT.Card, (_, __) => {
				OnCard();
			} );
			MainView.AddEvent((int)ResultView.EVENT.Note, (_, __) => {
				OnNote();
			} );
			MainView.AddEvent((int)ResultView.EVENT.Menu, (_, __) => {
				OnMenu();
			} );
			MainView.AddEvent((int)ResultView.EVENT.Next, (_, __) => {
				OnNext();
			} );
			MainView.AddEvent((int)ResultView.EVENT.Wechat, (_, __) => {
				OnWecht();
			} );
			MainView.AddEvent((int)ResultView.EVENT.Friends, (_, __) => {
				OnFriends();
			} );
			// Starts the state machine; everything else on the screen follows from this first Wait
			// state.
			SetStateWait();
		}

		/// <summary>
		/// Replaces the list with memberCount fresh entries (Progress 0, IsPlaying true), so every
		/// row first draws at zero before the count-up begins.
		/// </summary>
		private void InitScoreAnim(int memberCount) {
			ScoreAnims = new List<ScoreAnim>(memberCount);
			for(int i=0; i<memberCount; ++i) {
				ScoreAnims.Add(new ScoreAnim());
			}
		}

		/// <summary>
		/// The score panel receives both the cleared and the failed image paths; which one is shown
		/// is decided inside ResultScore.Init.
		/// </summary>
		private void InitResultScore() {
			GameControl.Results result = GameControl.ResultsInstance;
			MusicControl.Data music = GameControl.SelectedMusic;

			string title = LocaleControl.GetString(LocaleCodes.RESULT_TEXT_TOTAL_SCORE);
			WWWFile.DownloadPath clearedPath = ResultControl.ClearedImageDownloadPath;
			WWWFile.DownloadPath failedPath = ResultControl.FailedImageDownloadPath;
			MainView.ResultScore.Init(title, clearedPath, failedPath);
		}

		private void InitNote() {
			GameControl.Results result = GameControl.ResultsInstance;
			MainView.NoteTitle.SetTexture(ResultControl.NoteTitleImageDownloadPath);

			// GoodCount minus LongExceptCount is clamped at zero with a warning; for example, 5
			// goods and 7 long exceptions give -2, which is logged and becomes 0.
			int num = result.GoodCount - result.LongExceptCount;
			if(num < 0) {
				Debug.LogWarning(string.Format("BAD GOOD COUNT:{0}", num));
				num = 0;
			}

			// The list is reset, then filled in a fixed slot order (SPerfect, Perfect, Good, Miss)
			// before sorting.
			ResultControl.ClearNoteList();
			FastArray<ResultControl.Note> noteList = ResultControl.NoteList;
			noteList[0].Count = result.SPerfectCount;
			noteList[1].Count = result.PerfectCount;
			noteList[2].Count = result.GoodCount;
			noteList[3].Count = result.MissCount;
			// The comparer sorts by Count in descending order; for example, counts 120, 40, 5 and
			// 50 become 120, 50, 40, 5, moving Miss above Good.
			noteList.Sort((l, r) => {
				if (l.Count < r.Count) return 1;
				else if (r.Count < l.Count) return -1;
				return 0;
			} );
			// After the sort, index 0 holds the largest count, and only that entry is flagged as
			// best, even when several counts tie.
			noteList[0].IsBest = true;
			for(int i=0; i<noteList.Count; ++i) {
				ResultControl.Note noteData = noteList[i];
				// noteData.Index selects the view slot, so each note type keeps its fixed row
				// while the best mark follows the sorted leader.
				MainView.NoteCounts[noteData.Index].Refresh(noteData.IsBest, noteData.Count, noteData.NoteImageDownloadPath);
			}
		}

		private void SetStateWait() {
			SetState((int)STATE.Wait);

			// The task is polled every frame until the view hierarchy reports it is done; only
			// then does setup continue.
			StateTask(() => {
				if(MainView.IsDoneHierarchy) {
					SetStateWaitDone();
				}
				return;
			} );
		}

		private void SetStateWaitDone() {
			SetState((int)STATE.WaitDone);

			// LoadingIndicator
			LoadingIndicator.Complete();

			// フェードイン
			Fade.Close();

			GameControl.Results gameResult = GameControl.ResultsInstance;
			// This count sizes both ScoreAnims and the list panel, so the two stay in step for
			// ResultUpdateData.
			int num = gameResult.CardScoresWithScore.Count;
			InitScoreAnim(num);

			InitResultScore();

			InitNote();
			// The data callback is set before SetItemCount, so the panel can request row contents
			// as soon as it knows the count.
			MainView.ResultListPanel.OnEventUpdateData = new UIDraggableCircularPanel.OnEventUpdateDataCallback(ResultUpdateData);
			MainView.ResultListPanel.SetItemCount(num, 0);
			MainView.BtnMenu.Text = LocaleControl.GetString(LocaleCodes.RESULT_BTN_RETRY);
			MainView.BtnNext.Text = LocaleControl.GetString(LocaleCodes.RESULT_BTN_NEXT);
			// Next stays disabled until SetStateCompete calls EnableButton.
			MainView.BtnNext.IsEnable = false;

			MainView.ShowCardList();
			// The block object stays active until the stage animation ends in SetStateStageAnim.
			MainView.Block.gameObject.SetActive(true);

			// source
			MusicControl.Data musicData = GameControl.SelectedMusic;

			// musicObject
			ResultMusicObject.Params musicObjParam = new ResultMusicObject.Params();
			musicObjParam.musicParam = ViewControl.GetMusicObjectViewData(musicData, null);
			MainView.MusicObject.Refresh(musicObjParam);

			// The reward queue starts with gold and bonus gold; SetStateCompleteStage appends the
			// server rewards, and SetStateResultReward adds the popup parameters and opens the
			// queue.
			ProvideControl.Clear();
			ProvideControl.AddGold(gameResult.GameMoney);
			ProvideControl.AddBonusGold(gameResult.GameMoneyLevelBonus);

			// 楽曲のランキング情報を取得するのに、先にステージクリア処理を行っておく！！！
			SetStateCompleteStage();
		}

		/// <summary>
		/// The panel calls this for each visible row: offsetIndex indexes CardScoresWithScore and
		/// ScoreAnims, while controlOriginalArrayIndex picks the pooled ResultObject to redraw. The
		/// first entry is treated as the top row, and its score is passed as the maximum.
		/// </summary>
		private void ResultUpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e) {
			int index = e.offsetIndex;
			ResultView mainView = MainView;
			GameControl.Results result = GameControl.ResultsInstance;
			List<GameControl.CardScore> cardDataList = result.CardScoresWithScore;
			long maxScore = cardDataList[0].Score;
			bool isBest = (index == 0);//一番上の人
			float progress = ScoreAnims[index].Progress;
			ResultObject resultObject = mainView.ResultObjectList[e.controlOriginalArrayIndex];
			resultObject.Refresh(ViewControl.GetResultViewData(cardDataList[index], maxScore, isBest, progress, resultObject.GetSharedParam()));
		}

		private void SetStateCompleteStage() {
			SetState((int)STATE.CompleteStage);

			// Cleared before the request, so an earlier value is not reused if the ranking
			// callback never sets it.
			WorldRanker = null;

			GameControl.Results gameResult = GameControl.ResultsInstance;
			MusicControl.Data musicData = GameControl.SelectedMusic;

			// LoadingIndicator
			LoadingIndicator.Active();

			// Only the Ok result completes the indicator, queues the returned rewards and moves on
			// to the ranking request; for any other result this callback returns and leaves the
			// state at CompleteStage.
			GameControl.CompleteStage((result, list) => {
				switch(result) {
				case GameControl.COMPLETESTAGE_RESULT.Ok: {
					// LoadingIndicator
					LoadingIndicator.Complete();

					ProvideControl.AddRewards(list);
					SetStateMusicGetRank();
				} break;
				default: {
					return;
				}
				}
			} );
		}

		private void SetStateMusicGetRank() {
			SetState((int)STATE.MusicGetRank);

			MusicControl.Data musicData = GameControl.SelectedMusic;

			// The callback stores the world ranker first, because the star animation chain leads
			// to SetStateNewRecord, which reads it.
			MusicRankingControl.LoadRankData(musicData.Code, false, (rankData) => {
				WorldRanker = rankData.WorldRanker;
				SetStateStarAnim();
			} );
		}

		private void SetStateStarAnim() {
			SetState((int)STATE.StarAnim);

			MainView.ResultScore.Refresh(GetResultScoreViewData());

			GameControl.Results gameResult = GameControl.ResultsInstance;
			// The star sounds run only when at least one star was earned. On each Wait tick, the
			// current star base is checked, and once its x scale has shrunk to 3 or less, one
			// sound plays and the index moves on; with 3 stars, three sounds play and then the
			// wait stops.
			if(0 < gameResult.StarCount) {
				int playIndex = 0;
				//ResultScore.UpdateDelegate タイミングで処理したかったんだけど、Callback引数が取れなかったので、Wait.UpdateDelegateのこのタイミングで...
				Wait.ActiveWithProgress(999f, false, (h) => {
					// This uses Unity's overloaded null check, which is true after the scene
					// object is destroyed; the handler then stops itself.
					if(this != null) {
						UICache sprite = MainView.ResultScore.GetStarBase(playIndex);
						if(sprite.transform.localScale.x <= 3) {
							SoundFx.Play(AssetControl.SOUND_STAR);
							++playIndex;
							if(gameResult.StarCount <= playIndex) {
								// 終了
								Wait.Stop(h);
							}
						}
					} else {
						// 終了
						Wait.Stop(h);
					}
				} );
			}

			// Separately from the star sounds, the state advances as soon as the Top animation
			// stops playing.
			StateTask(() => {
				if(!MainView.ResultScore.Top.animation.isPlaying) {
					SetStateScoreAnim();
				}
				return;
			} );
		}

		private void SetStateScoreAnim() {
			SetState((int)STATE.ScoreAnim);

			SoundFx.Play(AssetControl.SOUND_RESULTCHEER);
			SoundFx.Play(AssetControl.SOUND_RESULTSCORE2S);

			GameControl.Results gameResult = GameControl.ResultsInstance;
			List<GameControl.CardScore> cardDataList = gameResult.CardScoresWithScore;
			// Each row's time scales with its share of the first row's score; for example, with
			// ScoreAnimTime 2, a top score of 10000 and a card score of 5000, the row takes 1
			// second. A zero score gets the full time. The long score divided by the float gives a
			// float result.
			float scoreMax = cardDataList[0].Score;
			for(int i=0; i<cardDataList.Count; ++i) {
				GameControl.CardScore cardData = cardDataList[i];
				ScoreAnims[i].AnimTime = 0 < cardData.Score ? (MainView.ScoreAnimTime * (cardData.Score / scoreMax)) : MainView.ScoreAnimTime;
			}
			MainView.ResultScore.SetScoreActive(true);

			// These locals are captured by the task closure, so they persist across frames as the
			// animation's state.
			float progress = 0f;
			float startTime = Time.time;
			bool isScoreDone = false;
			bool isTotalDone = false;
			StateTask(() => {
				float delta = Time.time - startTime;

				if(!isScoreDone) {
					foreach(ScoreAnim anim in ScoreAnims) {
						// Progress keeps growing past 1; for example, a row with a 1-second
						// AnimTime has Progress 1.5 at 1.5 seconds.
						anim.Progress = (delta / anim.AnimTime);
						if(1f <= anim.Progress) anim.IsPlaying = false;
					}
					// isScoreDone ends true only when no entry is still playing; the loop breaks
					// at the first one that is.
					foreach(ScoreAnim anim in ScoreAnims) {
						if(anim.IsPlaying) {
							isScoreDone = false;
							break;
						}
						isScoreDone = true;
					}
					// Refreshing the panel makes it call ResultUpdateData again, so the rows
					// redraw with the new Progress values.
					MainView.ResultListPanel.Refresh();
				}

				if(!isTotalDone) {
					// A positive total counts up over TotalAnimTime; a zero total skips straight
					// to done.
					if(0 < gameResult.TotalScore) {
						progress = (delta / MainView.TotalAnimTime);
						MainView.ResultScore.SetScore(gameResult.TotalScore, progress);
					} else {
						progress = 1f;
					}
					if(1f <= progress) {
						// The final call with progress 1 snaps the display to the exact total.
						MainView.ResultScore.SetScore(gameResult.TotalScore, 1f);
						isTotalDone = true;
					}
				}

				// The next state starts only when both the rows and the total have finished.
				if((isScoreDone == true) && (isTotalDone == true)) {
					SetStateStageAnim();
				}
				return;
			} );
		}

		private void SetStateStageAnim() {
			SetState((int)STATE.StageAnim);

			GameControl.Results gameResult = GameControl.ResultsInstance;
			// The sound depends on the star count: 3 or more plays excellent, 2 plays very good,
			// and 1 or 0 plays good.
			if(3 <= gameResult.StarCount) {
				SoundFx.Play(AssetControl.SOUND_EXCELLENT);
			} else if(gameResult.StarCount == 2) {
				SoundFx.Play(AssetControl.SOUND_VERYGOOD);
			} else if(gameResult.StarCount == 1) {
				SoundFx.Play(AssetControl.SOUND_GOOD);
			} else {
				SoundFx.Play(AssetControl.SOUND_GOOD);
			}

			MainView.ResultScore.StageAnim(true);

			StateTask(() => {
				// Input is unblocked only once the stage animation stops, then the popup sequence
				// begins.
				if(!MainView.ResultScore.IsStagePlaying) {
					// 操作ブロック解除
					MainView.Block.gameObject.SetActive(false);

					SetStateNewRecord();
				}
				return;
			} );
		}

		private void SetStateNewRecord() {
			SetState((int)STATE.NewRecord);

			GameControl.Results gameResult = GameControl.ResultsInstance;
			MusicControl.Data musicData = GameControl.SelectedMusic;

			// Until the tutorial is completed, the popups and the reward queue are skipped, and
			// the scene goes straight to Complete.
			if(!TutorialControl.IsCompleted) {
				SetStateCompete();
				return;
			}

			// The popup needs the profile and album textures, so they are preloaded first, with
			// the loading indicator shown during the load.
			if(gameResult.IsNewRecord && musicData != null) {
				SoundFx.Play(AssetControl.SOUND_NEWRECORD);

				ArtistControl.Data meProfile = UserControl.ProfileArtist;
				// With no profile artist, the code -1 is passed to ToProfilePath.
				TexturePath meProfilePath = ViewControl.ToProfilePath(meProfile != null ? meProfile.Code : (short)-1);
				List<WWWFile.DownloadPath> paths = new List<WWWFile.DownloadPath>();
				AssetControl.AddPathSafe(paths, meProfilePath);
				AssetControl.AddPathSafe(paths, musicData.AlbumImageDownloadPath);

				// LoadingIndicator
				LoadingIndicator.Active();

				AssetControl.PreloadTexture(paths, () => {
					// LoadingIndicator
					LoadingIndicator.Complete();

					NewRecordPopup.Params popupParam = new NewRecordPopup.Params();
					popupParam.icon = LocaleControl.GetString(LocaleCodes.RESULT_NEW_RECORD_POP_ICON);
					popupParam.btnOkText = LocaleControl.GetString(LocaleCodes.RESULT_NEW_RECORD_POP_BTN1);
					popupParam.profilePath = meProfilePath;
					popupParam.isMark = UserControl.IsSuper;
					popupParam.nickname = UserControl.Nickname;
					popupParam.score = gameResult.TotalScore.ToCommaSeparatedString();
					popupParam.leagueTrophy = LeagueWeeklyControl.SmallTrophy;
					popupParam.leagueClass = LeagueWeeklyControl.ClassName;
					popupParam.albumPath = musicData.AlbumImageDownloadPath;
					popupParam.musicName = musicData.MusicName;
					// The record counts as a world record when no world ranker was loaded or the
					// total at least matches its score; for example, a world score of 90000 with a
					// total of 90000 gives the world title.
					if(WorldRanker == null || WorldRanker.Score <= gameResult.TotalScore) {
						// 世界新
						popupParam.title = LocaleControl.GetString(LocaleCodes.RESULT_NEW_RECORD_POP_TITLE_WORLD);
						popupParam.isWorldRecord = true;
					} else {
						// 自己新
						popupParam.title = LocaleControl.GetString(LocaleCodes.RESULT_NEW_RECORD_POP_TITLE_MY);
						popupParam.isWorldRecord = false;
					}
					// Whichever button closes the popup, the chain continues to the leader card
					// check.
					Popup.Open("Popup_New_Record", popupParam, (pop, btn) => {
						// OK
						SetStateRankingLeaderCard();
					} );
				} );
			} else {
				// LOBBY
				SetStateRankingLeaderCard();
			}
		}

		private void SetStateRankingLeaderCard() {
			SetState((int)STATE.RankingLeaderCard);

			GameControl.Results gameResult = GameControl.ResultsInstance;
			LeagueWeeklyControl.Ranking myRanking = LeagueWeeklyControl.MyRanking;

			InventoryControl.CardItem leaderCard = null;
			if(myRanking != null) {
				// A leader card is offered only if the player has a weekly ranking and either has
				// no card on it yet, or has a card, a top record, and this total at least matches
				// that record; for example, a top record of 50000 with a total of 52000 qualifies.
				if(myRanking.CardItem == null || (myRanking.CardItem != null && myRanking.TopRecord != null && myRanking.TopRecord.Score <= gameResult.TotalScore)) {
					leaderCard = gameResult.LeaderCard;
				}
			}

			// 一位付近に居る & 最高記録 & おしゃれカード変更
			if(leaderCard != null) {
				List<WWWFile.DownloadPath> paths = new List<WWWFile.DownloadPath>();
				if(myRanking != null) myRanking.ExtractPath(paths);
				leaderCard.ExtractPath(paths);

				// LoadingIndicator
				LoadingIndicator.Active();

				AssetControl.PreloadTexture(paths, () => {
					// LoadingIndicator
					LoadingIndicator.Complete();

					RankingLeaderCardPopup.Params param = new RankingLeaderCardPopup.Params();
					param.icon = LocaleControl.GetString(LocaleCodes.RESULT_RANKING_LEADER_CARD_POP_ICON);
					param.title = LocaleControl.GetString(LocaleCodes.RESULT_RANKING_LEADER_CARD_POP_TITLE);
					param.btnOkText = LocaleControl.GetString(LocaleCodes.RESULT_RANKING_LEADER_CARD_POP_BTN1);
					// myRanking is non-null here, because leaderCard is only set inside the
					// myRanking null check.
					param.profilePath = ViewControl.ToProfilePath(myRanking.ProfileArtistCode);
					param.isMark = myRanking.IsSuper;
					param.nickname = UserControl.Nickname;
					param.isNumberScore = true;
					param.score = gameResult.TotalScore.ToCommaSeparatedString();
					// The previous card may be null when the ranking had no card; it is shown next
					// to the new leader card.
					param.prevCardParams = ViewControl.GetCardViewData(CardControl.SIZE.Small, myRanking.CardItem, null, null);
					param.newCardParams = ViewControl.GetCardViewData(CardControl.SIZE.Small, leaderCard, null, null);
					Popup.Open("Popup_Ranking_LeaderCard", param, (pop, btn) => {
						SetStateResultReward();
					} );
				} );
			} else {
				// ※「ステージクリア報酬」は、曲毎の最高記録時に付与される報酬なので「GameControl.CompleteStage」のタイミングで行って下さい
				SetStateResultReward();
			}
		}

		private void SetStateResultReward() {
			SetState((int)STATE.ResultReward);

			GameControl.Results gameResult = GameControl.ResultsInstance;

			string cardTitle = LocaleControl.GetString(LocaleCodes.OPEN_CARD_POP_ICON);
			string cardIcon = LocaleControl.GetString(LocaleCodes.OPEN_CARD_POP_TITLE);
			string cardMessage = LocaleControl.GetString(LocaleCodes.OPEN_CARD_POP_BTN1);

			string sliverTitle = LocaleControl.GetString(LocaleCodes.RESULT_GAME_REWARDS_POP_ICON);
			string sliverIcon = LocaleControl.GetString(LocaleCodes.RESULT_GAME_REWARDS_POP_TITLE);
			string sliverMessage = LocaleControl.GetString(LocaleCodes.RESULT_GAME_REWARDS_POP_BTN1);

			string goldMessage = null;
			// The border type is -1 for neither subscription, 0 for super and 1 for special; super
			// is checked first, so it wins when both apply.
			int goldBorderType = -1;
			if(UserControl.IsSuper) {
				goldBorderType = 0;
				goldMessage = LocaleControl.GetString(LocaleCodes.REWARD_POP_TEXT_SUBSCRIBE_SUPER);
			} else if(UserControl.IsSpecial) {
				goldBorderType = 1;
				goldMessage = LocaleControl.GetString(LocaleCodes.REWARD_POP_TEXT_SUBSCRIBE_SPECIAL);
			}

			ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.Card, cardTitle, cardIcon, cardMessage, null, -1, null));
			ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.Gold, sliverTitle, sliverIcon, sliverMessage, null, goldBorderType, goldMessage));
			// Open shows every queued item, including the gold and stage rewards added earlier,
			// and only then does the screen reach Complete.
			ProvideControl.Open(() => {
				SetStateCompete();
			} );
		}

		/// <summary>
		/// Complete only enables the buttons; leaving waits for OnMenu, OnNext or OnBack.
		/// </summary>
		private void SetStateCompete() {
			SetState((int)STATE.Complete);

			// ボタン有効化
			MainView.EnableButton();
		}

		/// <summary>
		/// Both exit buttons and back enter here; sceneType is carried unchanged through the league
		/// states to SetStateNextScene.
		/// </summary>
		private void SetStateLeagueWeeklyRank(SceneControl.SCENE_TYPE sceneType) {
			SetState((int)STATE.LeagueWeeklyRank);

			// ※ 変更前(1日経過)のランキングを保持しておく
			PrevRanking = LeagueWeeklyControl.MyRanking;

			LoadingIndicator.Active();

			// Only the Ok result continues to the daily ranking; other results do not advance the
			// chain.
			LeagueWeeklyControl.GetRank((result) => {
				switch(result) {
				case LeagueWeeklyControl.LEAGUE_GET_RANK_RESULT.Ok: {
					SetStateDailyRank(sceneType);
				} break;
				}
			} );
		}

		private void SetStateDailyRank(SceneControl.SCENE_TYPE sceneType) {
			SetState((int)STATE.LeagueDailyRank);

			// As with the weekly ranks, only Ok continues, here to the reversal check.
			LeagueDailyControl.GetRank((result) => {
				switch(result) {
				case LeagueDailyControl.LEAGUE_GET_RANK_RESULT.Ok: {
					SetStateRankingReversal(sceneType);
				} break;
				}
			} );
		}

		private void SetStateRankingReversal(SceneControl.SCENE_TYPE sceneType) {
			SetState((int)STATE.LeagueRankingReversal);

			LeagueWeeklyControl.Ranking myRanking = LeagueWeeklyControl.MyRanking;
			LeagueWeeklyControl.Ranking highRanking = null;
			// A smaller Rank means a higher place; when the rank improved, the entry at index Rank
			// + 1 of RankingList is used, so a new rank of 3 reads index 4.
			if(myRanking != null && PrevRanking != null && myRanking.Rank < PrevRanking.Rank) {
				highRanking = LeagueWeeklyControl.RankingList[(int)myRanking.Rank + 1];
			}

			// 順位が入れ替わっている場合、またチュートリアルが終わっていない場合は表示しない
			if(highRanking != null && TutorialControl.IsCompleted) {
				List<WWWFile.DownloadPath> paths = new List<WWWFile.DownloadPath>();
				myRanking.ExtractPath(paths);
				highRanking.ExtractPath(paths);

				// The popup waits for both ranking textures, and closing it continues to the scene
				// change.
				AssetControl.PreloadTexture(paths, () => {
					// LoadingIndicator
					LoadingIndicator.Complete();

					RankingReversalPopup.Params param = new RankingReversalPopup.Params();
					param.icon = LocaleControl.GetString(LocaleCodes.RESULT_RANKING_REVERSAL_POP_ICON);
					param.title = LocaleControl.GetString(LocaleCodes.RESULT_RANKING_REVERSAL_POP_TITLE);
					param.btnOkText = LocaleControl.GetString(LocaleCodes.RESULT_RANKING_REVERSAL_POP_BTN1);
					param.myRankingParams = GetRankingReversalViewData(myRanking);
					param.highRankingParams = GetRankingReversalViewData(highRanking);
					Popup.Open("Popup_Ranking_Reversal", param, (pop, btn) => {
						SetStateNextScene(sceneType);
					} );
				} );
			} else {
				SetStateNextScene(sceneType);
			}
		}

		private void SetStateNextScene(SceneControl.SCENE_TYPE sceneType) {
			SetState((int)STATE.NextScene);

			// When hidden games are enabled and one is returned, it replaces the requested scene:
			// the play mode switches, the screen fades to black over 2, and in-game loading opens.
			if(HiddenGameControl.IsEnabled) {
				GameControl.SelectedHiddenGame = HiddenGameControl.GetHiddenGame();
				if(GameControl.SelectedHiddenGame != null) {
					GameControl.PlayMode = GameControl.PLAYMODE_TYPE.HiddenGame;
					Fade.Out(Color.black, 2, () => {
						SetStateOpenScene(SceneControl.SCENE_TYPE.IngameLoading);
					} );
					return;
				}
			}
			// The selection is cleared so that a normal scene change never carries an earlier
			// hidden game.
			GameControl.SelectedHiddenGame = null;

			// LoadingIndicator
			LoadingIndicator.Active();

			SetStateOpenScene(sceneType);
		}
		#endregion

		#region Public
		/// <summary>
		/// Lets other code check whether the result chain has reached Complete, meaning the buttons
		/// are enabled.
		/// </summary>
		public bool isStateComplete() {
			return (State == (int)STATE.Complete);
		}
		#endregion

		#region OVERRIDE
		protected override void OnClose() {
			// ※ リザルト通過のタイミングでガベージを捨てる
			SceneControl.IsUpdateGC = true;
		}

		protected override void OnUpdate() {
			// Runs every frame, so the sleep timeout setting is reapplied for as long as this
			// scene is open.
			SleepTimeoutWrapper.SetSystemSetting();
		}

		protected override void OnBack() {
			// Back behaves like Next, leaving toward music selection through the league ranking
			// chain.
			OnNext();
		}
		#endregion

		#region UI
		/// <summary>
		/// CARD リスト表示
		/// </summary>
		private void OnCard() {
			SoundFx.Play(AssetControl.SOUND_SELECT);
			MainView.ShowCardList();
		}

		private void OnNote() {
			SoundFx.Play(AssetControl.SOUND_SELECT);
			MainView.ShowNoteCount();
		}

		private void OnMenu() {
			SoundFx.Play(AssetControl.SOUND_SELECT);
			// This button leads to the lobby, while Next and back lead to music selection.
			SetStateLeagueWeeklyRank(SceneControl.SCENE_TYPE.Lobby);
		}

		private void OnNext() {
			SoundFx.Play(AssetControl.SOUND_SELECT);
			SetStateLeagueWeeklyRank(SceneControl.SCENE_TYPE.SelectMusic);
		}

		private void OnWecht() {
			ToShare(PluginBridge.SHARE_TYPE.WECHAT);
		}

		private void OnFriends() {
			ToShare(PluginBridge.SHARE_TYPE.FRIEND_CIRCLE);
		}

		private void ToShare(PluginBridge.SHARE_TYPE type) {
			// Sharing is skipped without a selected music or results; otherwise the music name and
			// the total score as a plain number string are passed to the plugin.
			if(GameControl.SelectedMusic == null || GameControl.ResultsInstance == null) return;

			List<string> dataList = new List<string>();
			dataList.Add(GameControl.SelectedMusic.MusicName);
			dataList.Add(GameControl.ResultsInstance.TotalScore.ToString());
			PluginBridge.ToShare(type, PluginBridge.SHARE_PAGE.PLAY, dataList);
		}
		#endregion

		#region Data
		/// <summary>
		/// Returns whether the achieved star types contain the given condition, searching linearly;
		/// missing or empty results give false.
		/// </summary>
		private bool FindStarAchieveType(StarAchieveType type) {
			GameControl.Results gameResult = GameControl.ResultsInstance;
			if(gameResult != null && gameResult.StarTypes != null && 0 < gameResult.StarTypes.Count) {
				for(int i=0; i<gameResult.StarTypes.Count; ++i) {
					if(type == gameResult.StarTypes[i])  {
						return true;
					}
				}
			}
			return false;
		}

		#region ResultScore
		/// <summary>
		/// Builds the star panel data with achieved conditions listed first and the rest after,
		/// each group keeping the music's order; for example, conditions CLEAR, COMBO and SCORE
		/// with only SCORE achieved become SCORE, CLEAR, COMBO.
		/// </summary>
		private app.view.ResultScore.Params GetResultScoreViewData() {
			app.view.ResultScore.Params param = new app.view.ResultScore.Params();

			GameControl.Results gameResult = GameControl.ResultsInstance;
			MusicControl.Data musicData = GameControl.SelectedMusic;

			// 獲得した星の数
			param.starCount = gameResult.StarCount;

			// difficult
			param.difficult = (int)GameControl.SelectedDifficult;

			// 星獲得条件
			List<MusicControl.Data.StarAcquireData> sortStarData = new List<MusicControl.Data.StarAcquireData>();
			List<MusicControl.Data.StarAcquireData> sortClearData = new List<MusicControl.Data.StarAcquireData>();
			MusicControl.Data.StarAcquireData[] starDatas = musicData.GetStarDatas(GameControl.SelectedDifficult);
			if(starDatas != null && 0 < starDatas.Length) {
				for(int i=0, num=starDatas.Length; i<num; ++i) {
					MusicControl.Data.StarAcquireData data = starDatas[i];
					if(FindStarAchieveType(data.Condition)) {
						sortStarData.Add(data);
					} else {
						sortClearData.Add(data);
					}
				}
			}
			sortStarData.AddRange(sortClearData);

			// One text per condition in sorted order; a condition type not handled by the switch
			// leaves its entry null.
			string[] text = new string[sortStarData.Count];
			for(int i=0; i<sortStarData.Count; ++i) {
				MusicControl.Data.StarAcquireData data = sortStarData[i];
				switch(data.Condition) {
				case StarAchieveType.CLEAR:
					text[i] = LocaleControl.GetString(LocaleCodes.RESULT_MISSION_TYPE_CLEAR);
					break;
				case StarAchieveType.COMBO:
					text[i] = string.Format(LocaleControl.GetString(LocaleCodes.RESULT_MISSION_TYPE_COMBO), data.Value.ToCommaSeparatedString());
					break;
				case StarAchieveType.SCORE:
					text[i] = string.Format(LocaleControl.GetString(LocaleCodes.RESULT_MISSION_TYPE_SCORE), data.Value.ToCommaSeparatedString());
					break;
				case StarAchieveType.SPERFECT:
					text[i] = string.Format(LocaleControl.GetString(LocaleCodes.RESULT_MISSION_TYPE_SPERFECT), data.Value.ToCommaSeparatedString());
					break;
				case StarAchieveType.PERFECT:
					text[i] = string.Format(LocaleControl.GetString(LocaleCodes.RESULT_MISSION_TYPE_PERFECT), data.Value.ToCommaSeparatedString());
					break;
				case StarAchieveType.GOOD:
					text[i] = string.Format(LocaleControl.GetString(LocaleCodes.RESULT_MISSION_TYPE_GOOD), data.Value.ToCommaSeparatedString());
					break;
				case StarAchieveType.MISS:
					// A positive Miss value formats the allowed miss count, while a value of zero
					// shows the all-combo text.
					if(0 < data.Value) {
						text[i] = string.Format(LocaleControl.GetString(LocaleCodes.RESULT_MISSION_TYPE_MISS), data.Value.ToCommaSeparatedString());
					} else {
						text[i] = LocaleControl.GetString(LocaleCodes.RESULT_MISSION_TYPE_ALL_COMBO);
					}
					break;
				}
			}
			param.text = text;

			return param;
		}
		#endregion

		/// <summary>
		/// A null ranking returns default params; otherwise the score is shown with comma
		/// separators and the card at small size.
		/// </summary>
		private RankingObject.Params GetRankingReversalViewData(LeagueWeeklyControl.Ranking ranking) {
			RankingObject.Params param = new RankingObject.Params();

			if(ranking != null) {
				bool isNumberScore = true;
				param.isMe = ranking.IsMe;
				param.rank = (int)ranking.Rank;
				param.emblemPath = ViewControl.ToEmblemPath(ranking.EmblemGroupCode);
				param.profilePath = ViewControl.ToProfilePath(ranking.ProfileArtistCode);
				param.isMark = ranking.IsSuper;
				param.nickname = ranking.Name;
				param.isNumberScore = isNumberScore;
				param.score = (isNumberScore) ? ranking.Score.ToCommaSeparatedString() : LocaleControl.GetString(LocaleCodes.RECORD_TEXT_NO_RECORD);
				param.cardParams = ViewControl.GetCardViewData(CardControl.SIZE.Small, ranking.CardItem, null, null);
			}

			return param;
		}
		#endregion
	}
}
