/*
 * Runs one rhythm-game stage. It loads notes, audio, cards and fever tables from
 * IngameLoadingDatas, or falls back to test or generated data, then turns per-frame touches into
 * track states and judges notes by timing and touch position. Control moves from Start to
 * GameInit, then through Update's Waiting, GameReady, GameStart and GameFireRun, and each Running
 * frame calls UpdateGame: Sequencer.Update, UpdateInput, UpdateViewNotes, UpdateCard and
 * UpdateAudioSync. Score, combo, the life gauge and fever (rave) levels share static fields that
 * the nested ScoreData and the renderer calls read. SetLoadingDatas and SetDifficult must come
 * before Load, and Reset needs an assigned Sequencer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using TouchPhase = UnityEngine.TouchPhase;

using com.quaretra.superstar.app.view.ingame;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view.main
{
	public partial class IngameView : MainView
	{
		/******* 전역 *******/
		public static bool EnableHud = true;
		/// <summary>
		/// Static feature switches checked throughout the frame loop. Each one gates only its own
		/// rendering or logic branch; for example EnableRaveAndGauge decides whether
		/// CalcLifeAndFeverState runs at all. Being static, they keep their values across stage
		/// instances until something assigns them again.
		/// </summary>
		public static bool EnableMiss = true;
		public static bool EnableJudgement = true;
		public static bool EnableCoolbomb = true;
		public static bool EnableCoolbombLong = true;
		public static bool EnableNoteGuide = true;
		public static bool EnableCardData = true;
		public static bool EnableCardBonus = true;
		public static bool EnableCardAction = true;
		public static bool EnableCardChange = true;
		public static bool EnableTopScore = true;
		public static bool EnableMission = true;
		public static bool EnableRaveAndGauge = true;
		public static bool EnableRaveFx = true;
		public static bool EnableRaveParticle = true;
		public static bool EnableThemeBonus = true;
		public static bool EnableAnalytics = true;
		public static bool EnableNetwork = true;

		/// <summary>
		/// In custom mode the stage end does not call OnEnd, GameReady does not start on its own,
		/// and suspend and resume drive the sequencer directly instead of the pause popup. While
		/// EnableNetwork is on, tutorial and sync play block game over; sync mode also skips gem
		/// setup and hides the pause button in Awake.
		/// </summary>
		public static bool IsCustomMode = false;
		public static bool IsTutorialPlay = false;
		public static bool IsSyncMode = false;

		/// <summary>
		/// IsLogin selects the loaded card list and mission value over defaults and is also
		/// required before a zero life gauge triggers game over. IsInvincible blocks game over only
		/// while EnableNetwork is on.
		/// </summary>
		public static bool IsLogin = false;
		public static bool IsInvincible = false;
		public static int CurrentCardTier = 0;

		/// <summary>
		/// Size of TouchTrackInfo and TouchTrackJudgement. The channel ids produced by
		/// ContainsTrack, including side lanes 0 and 12, and note ChannelId values index into these
		/// 13 slots.
		/// </summary>
		public const int TRACK_MAX_NUM = 13;

		// 판정
		public static readonly float[] RATE_JUDGEMENTS = new float[] { RATE_JUDGEMENT_GOOD, RATE_JUDGEMENT_PERFECT };
		/// <summary>
		/// CheckJudgementByTiming maps index i of RATE_JUDGEMENTS to JUDGEMENT i+1. A rate of at
		/// least 0.5 is Perfect, and any rate of at least 0.00001 is Good.
		/// </summary>
		public const float RATE_JUDGEMENT_GOOD = 0.00001f;
		public const float RATE_JUDGEMENT_PERFECT = 0.5f;
		/// <summary>
		/// Largest horizontal gap, in the touch's NGUI local units, between the touch and the
		/// 13-key lane centre that still lets a Perfect become SuperPerfect.
		/// </summary>
		public const float RATE_JUDGEMENT_SPERFECT_X_POS_DISTANCE = 31.8f;

		/// <summary>
		/// Windows in seconds before (FRONT) and after (REAR) a note's calibrated time; GetRate
		/// turns them into a rate that falls from 1 to 0. These are mutable statics, and the
		/// _DEFAULT constants below hold their starting values. The LONG pair applies to middle
		/// long points and LONGEND to the last point.
		/// </summary>
		public static float SEC_JUDGEMENT_FRONT = 0.3f;
		public static float SEC_JUDGEMENT_REAR = 0.3f;
		public static float SEC_JUDGEMENT_FRONT_LONG = 0.2f;
		public static float SEC_JUDGEMENT_REAR_LONG = 0.2f;
		public static float SEC_JUDGEMENT_FRONT_LONGEND = 0.3f;
		public static float SEC_JUDGEMENT_REAR_LONGEND = 0.3f;
		public const float SEC_JUDGEMENT_FRONT_DEFAULT = 0.3f;
		public const float SEC_JUDGEMENT_FRONT_LONG_DEFAULT = 0.2f;
		public const float SEC_JUDGEMENT_FRONT_LONGEND_DEFAULT = 0.3f;
		public const float SEC_JUDGEMENT_REAR_DEFAULT = 0.3f;
		public const float SEC_JUDGEMENT_REAR_LONG_DEFAULT = 0.2f;
		public const float SEC_JUDGEMENT_REAR_LONGEND_DEFAULT = 0.3f;

		// 점수
		public static float JudgementScoreMiss = 0f;
		/// <summary>
		/// Score multipliers per judgement. Awake copies them into JudgementScoreRate, which is
		/// indexed by JUDGEMENT, and both ScoreData and the fever gauge read that table: a Perfect
		/// adds 1 fever point and a SuperPerfect adds 2.
		/// </summary>
		public static float JudgementScoreGood = 0.5f;
		public static float JudgementScorePerfect = 1f;
		public static float JudgementScoreSuperPerfect = 2f;
		public static float[] JudgementScoreRate = new float[(int)JUDGEMENT.MaxNum];
		/// <summary>
		/// CardBalanceValue is added to the current card's score points, and NoteBalanceValue is
		/// the base total spread over all notes; ScoreData.CalcNoteScore combines them.
		/// </summary>
		public static int CardBalanceValue = 3;
		public static int NoteBalanceValue = 10000;

		/// <summary>
		/// Difficulty multipliers copied once into ScoreData.DifficultyBonus, indexed by
		/// DIFFICULT_MODE. Because they are doubles set from float literals, 0.8f arrives as about
		/// 0.800000011920929 rather than exactly 0.8.
		/// </summary>
		public static double DifficultyBonusEasy = 0.8f;
		public static double DifficultyBonusNormal = 0.9f;
		public static double DifficultyBonusHard = 1.0f;

		// fever info
		public static int BaseFeverNoteCount = 100;
		/// <summary>
		/// Fever tuning. FeverLevel_N_Score is the extra rave-bonus rate at a level,
		/// FeverLevel_N_Enter is the gauge points needed to climb out of a level, and
		/// FeverLevelEnterCount is how many judged hits a level lasts before it drops.
		/// FeverTableData scales the points and the count by noteCount / BaseFeverNoteCount.
		/// </summary>
		public static double FeverLevel_1_Score  = 0.1f;
		public static double FeverLevel_2_Score  = 0.2f;
		public static double FeverLevel_3_Score = 0.3f;
		public static double FeverLevel_4_Score = 0.4f;
		public static int FeverLevelEnterCount = 10;
		public static float FeverLevel_1_Enter = 10.0f;
		public static float FeverLevel_2_Enter = 12.0f;
		public static float FeverLevel_3_Enter = 14.0f;
		public static float FeverLevel_4_Enter = 16.0f;
		public static float FeverLevel_5_Enter = 16.0f;

		// gauge life charge
		public static float LifeGaugeMax = 100f;
		/// <summary>
		/// Life-gauge tuning per difficulty; LoadLastSetup copies one set into the instance fields
		/// below. Penalty is subtracted per miss and Recover is added per hit scaled by
		/// JudgementLifeRate, while the card values shrink the penalty and grow the recovery
		/// according to the front card's energy.
		/// </summary>
		public static float LifeGaugeEasyPenalty = 10f;
		public static float LifeGaugeEasyRecover = 1.0f;
		public static float LifeGaugeEasyCardPenalty = 0.05f;
		public static float LifeGaugeEasyCardRecover = 0.05f;
		public static float LifeGaugeNormalPenalty = 20f;
		public static float LifeGaugeNormalRecover = 0.5f;
		public static float LifeGaugeNormalCardPenalty = 0.05f;
		public static float LifeGaugeNormalCardRecover = 0.05f;
		public static float LifeGaugeHardPenalty = 30f;
		public static float LifeGaugeHardRecover = 0.3334f;
		public static float LifeGaugeHardCardPenalty = 0.05f;
		public static float LifeGaugeHardCardRecover = 0.05f;
		/// <summary>
		/// Life gained per judgement. Good is 0, so only Perfect and SuperPerfect refill the gauge;
		/// the skip on a zero rate in CalcLifeAndFeverState depends on this.
		/// </summary>
		public static float JudgementLifeGood = 0.0f;
		public static float JudgementLifePerfect = 1.0f;
		public static float JudgementLifeSuperPerfect = 1.0f;
		public static float[] JudgementLifeRate = new float[(int)JUDGEMENT.MaxNum];

		/// <summary>
		/// Scroll speed loaded with the chart; a larger value shortens ViewDuration in
		/// LoadLastSetup, so notes appear later and move faster.
		/// </summary>
		public float Speed = 1.0f;
		public int TestCardPoint = 50;
		/// <summary>
		/// Upper cap applied to CurrentLifeGauge on recovery, while normalisation divides by the
		/// static LifeGaugeMax. Both start at 100.
		/// </summary>
		public float LifeGauge = LifeGaugeMax;
		public float LifeGaugeMissPenalty = LifeGaugeEasyPenalty;
		public float LifeGaugeRecover = LifeGaugeEasyRecover;
		public float LifeGaugeCardPenalty = LifeGaugeEasyCardPenalty;
		public float LifeGaugeCardRecover = LifeGaugeEasyCardRecover;
		/// <summary>
		/// Special types of collected gems in collection order; the count minus one is passed to
		/// the renderer as the slot of the newest gem.
		/// </summary>
		[HideInInspector]public FastValueArray<int> GemList = new FastValueArray<int>(32);
		public int TestLifeGaugePoint = 100;
		/// <summary>
		/// How many notes of each special type, 0 to 3, ResetSpecial marks at random on every
		/// reset.
		/// </summary>
		public static int GemNormalCount = 0;
		public static int GemSpecialCount = 0;
		public static int GemEvent1Count = 0;
		public static int GemEvent2Count = 0;
		public static int GemGradeMax = 100;
		public static int GemGradeBonus = 1000;
		public static int AlternativeGemRpQuantity = 100;

		/// <summary>
		/// Set in Start and cleared in Unload; Unload returns early when it is already null, so
		/// teardown runs only once.
		/// </summary>
		public static IngameView Instance = null;
		public static bool IsTutorialNext = false;
		/******* 전역 *******/

		/** 편의
		 * @return 오디오 핸들
		 */
		public int PlaySfx(INGAME_SFX sfx) {
			// Indexes the preloaded table by enum value, so PreloadedIngameSfxs must be filled in
			// INGAME_SFX order, as LoadSfxs does. The returned handle lets callers stop the sound
			// later, as the resume countdown does.
			return PreloadedIngameSfxs[(int)sfx].Play(1f, 0.5f, 0f, false);
		}

		/** 오디오 미디어 싱크 초
		 * @return sec
		 */
		public float AudioSyncSec
		{
			get
			{
				// Sequencer time measured from the music-start marker note. For example, sequencer
				// time 12.5 s with AudioStartSec 2.0 means 10.5 s into the audio.
				return Sequencer.Sec - AudioStartSec;
			}
		}

		/** 노트 싱크 조절
		 * @return sec
		 */
		public static float DefaultNoteSyncSec { get { return 0.08f; } }

		/** 노트 싱크 조절
		 * @return sec
		 */
		public static float NoteSyncSec {
			// Each step of the note-sync setting shifts notes by 0.04 s, so a setting of 2 gives
			// 0.08 + 0.08 = 0.16 s. This shift feeds Note.Sec and Tick, which place notes on
			// screen.
			get { return DefaultNoteSyncSec + Setting.NoteSync * 0.04f; }
		}

		// 판정 보정
		public static float DefaultCalibrationSec { get { return 0.1f; } }
		public static float CalibrationSec {
			// The calibration setting is added directly in seconds on top of 0.1 s. The result
			// feeds Note.SecCali, the time used for judging and for miss detection.
			get { return DefaultCalibrationSec + Setting.Calibration; }
		}

		/// <summary>
		/// Front, rear and temp are three consecutive entries of the shuffled card list starting at
		/// CardIndexer, wrapping with modulo. With 4 cards and CardIndexer 3 they are list
		/// positions 3, 0 and 1. CardRandomList must not be empty.
		/// </summary>
		public int CardFrontIndex {
			get { return CardRandomList[CardIndexer % CardRandomList.Count]; }
		}
		public int CardRearIndex {
			get { return CardRandomList[(CardIndexer + 1) % CardRandomList.Count]; }
		}
		public int CardTempIndex {
			get { return CardRandomList[(CardIndexer + 2) % CardRandomList.Count]; }
		}

		public float GetRate(float sec, float noteSec, float frontSec, float rearSec)
		{
			// The rate is linear: 1 at the note time, 0 at the window edge and negative beyond it.
			// With 0.3 s windows, touching 0.15 s early gives 1 - 0.15/0.3 = 0.5, exactly the
			// Perfect threshold, and 0.3 s late gives 0, which no judgement accepts.
			return sec < noteSec ? 1.0f - (noteSec - sec) / frontSec : 1.0f - (sec - noteSec) / rearSec;
		}
		public float GetRate(float sec, float noteSec)
		{
			return GetRate(sec, noteSec, SEC_JUDGEMENT_FRONT, SEC_JUDGEMENT_REAR);
		}
		public float GetRateLong(float sec, float noteSec)
		{
			return GetRate(sec, noteSec, SEC_JUDGEMENT_FRONT_LONG, SEC_JUDGEMENT_REAR_LONG);
		}
		public float GetRateLongEnd(float sec, float noteSec)
		{
			return GetRate(sec, noteSec, SEC_JUDGEMENT_FRONT_LONGEND, SEC_JUDGEMENT_REAR_LONGEND);
		}

		/// <summary>
		/// Checks thresholds from highest to lowest and returns the first one met as index + 1. A
		/// rate of 0.6 gives Perfect, 0.2 gives Good, and anything under 0.00001 gives None. It
		/// never returns Miss or SuperPerfect; those come from the miss path and from
		/// CheckJudgementByPosition.
		/// </summary>
		public JUDGEMENT CheckJudgementByTiming(float rate)
		{
			var judge = JUDGEMENT.None;
			for (var i = RATE_JUDGEMENTS.Length - 1; 0 <= i; --i)
			{
				if (RATE_JUDGEMENTS[i] <= rate)
				{
					judge = (JUDGEMENT)(i + 1);
					break;
				}
			}
			return judge;
		}

		/// <summary>
		/// Only the touch currently attached to the track is measured, against
		/// TouchTrackCenter13Positions, so channelId must index that array; with no touch the
		/// result is false. A touch at x 100 over a centre at 80 is 20 apart, under 31.8, so it
		/// qualifies.
		/// </summary>
		public bool CheckJudgementByPosition(int channelId, TrackInfo trackInfo)
		{
			if (trackInfo.Touch != null)
			{
				// SP PERFECT 판정 중앙치기 체크
				float posX = trackInfo.Touch.Pos.x;
				float touchTrackPosX = TouchTrackCenter13Positions[channelId];
				float distanceX = Mathf.Abs(touchTrackPosX - posX);
				return (RATE_JUDGEMENT_SPERFECT_X_POS_DISTANCE > distanceX);
			}
			return false;
		}

		/** 점수 */
		public ScoreData Score { get; private set; }

		/** 수치 */
		public uint ComboCount { get; private set; }
		public uint ComboCountMax { get; private set; }
		/* 테이블 */
		public static FEVER CurrentFeverState { get; private set; }
		/// <summary>
		/// Fever state used as an index into the FeverTable arrays. LifeGauge is 0, so while the
		/// life gauge is shown, index 0 of the point and bonus tables is the one in use.
		/// </summary>
		public static int CurrentFeverIndex { get { return (int)CurrentFeverState; } }
		/// <summary>
		/// Points gained in the current fever level; every state change resets them to 0. The
		/// normalised value divides them by the level's threshold. CurrentFeverCount counts down
		/// the hits left before the level drops.
		/// </summary>
		public static float CurrentFeverGauge { get; private set; }
		public static float CurrentFeverGaugeNormalized { get; private set; }
		public static int CurrentFeverCount { get; private set; }
		/// <summary>
		/// Added to the judgement multiplier in ScoreData.CalcRaveScore. It comes from
		/// FeverTable.FeverLevelBonus for the current state, which is 0 for LifeGauge and Begin.
		/// </summary>
		public static double CurrentRaveBonusRate { get; private set; }
		public FeverTableData FeverTable { get; private set; }

		/** 게임 오버 가능한지 여부 */
		public static bool IsGameOverReachability
		{
			// With EnableNetwork off, game over is always possible; with it on, tutorial, sync and
			// invincible play each prevent it.
			get {
				if (EnableNetwork) {
					return !IsTutorialPlay && !IsSyncMode && !IsInvincible;
				}
				return true;
			}
		}
		/** 라이프 게이지가 가득했는지 여부 */
		public static bool IsLifeMax { get { return 1.0f == CurrentLifeGaugeNormalized; } }
		/** 피버 또는 라이프 게이지 */
		public static float CurrentGaugeNormalized { get { return IsLifeMax ? CurrentFeverGaugeNormalized : CurrentLifeGaugeNormalized; } }

		/// <summary>
		/// On a Miss, life drops by the miss penalty reduced by the front card's energy, clamped at
		/// 0, and any fever level is lost, banking the pending rave bonus first when at Fever or
		/// above. On a hit during fever, the gauge and hit counter move the level up or down. On a
		/// hit in life mode, life recovers, and a full gauge starts fever at Begin.
		/// </summary>
		private void CalcLifeAndFeverState(JUDGEMENT judge) {
			if (JUDGEMENT.Miss == judge)
			{
				var cardLevel = CurrentLifeGaugeCardPoint * LifeGaugeCardPenalty;
				// Energy 40 on Normal (penalty 20, card factor 0.05) gives cardLevel 2 and a
				// penalty of 20 - 20*2*0.1 = 16. From energy 200 upward, cardLevel reaches 10 and
				// the raw value drops to 0 or below, so Max raises it to 1.
				var penalty = Mathf.Max(1, LifeGaugeMissPenalty - LifeGaugeMissPenalty * cardLevel * 0.1f);
				CurrentLifeGauge -= penalty;
				CurrentLifeGauge = Mathf.Max(0, CurrentLifeGauge);
				CurrentLifeGaugeNormalized = CurrentLifeGauge / LifeGaugeMax;

				// Fever State Down
				if (FEVER.LifeGauge != CurrentFeverState)
				{
					// Fever or above means a rave bonus is pending, so ApplyRaveBonus folds it
					// into the score before the state drops. Because the miss just cost at least 1
					// life, SetLifeGaugeState lands in FEVER.LifeGauge. A drop from Begin plays no
					// sound and changes no score.
					if (FEVER.Fever <= CurrentFeverState)
					{
						PlaySfx(INGAME_SFX.RAVEFAIL);

						// Score Event
						int topRaveBonus = Score.ApplyRaveBonus();
						Renderer.RenderTopView((int)Score.CurrentScore);
						Renderer.PlayRaveComplete(topRaveBonus);
					}
					SetLifeGaugeState();
				}
				
				// Game Over
				if (IsGameOverReachability && IsLogin && 0 == CurrentLifeGauge)
				{
					// The exact comparison with 0 works because the gauge was clamped with
					// Mathf.Max above. Players with IsLogin false never reach game over.
					OnGameOver();
				}
			}
			else if (JUDGEMENT.None != judge)
			{
				// Fever and Rave
				if (FEVER.LifeGauge != CurrentFeverState)
				{
					// Only Perfect and SuperPerfect feed the gauge, with 1 and 2 points by
					// default, but every non-miss judgement spends one from CurrentFeverCount.
					if (JUDGEMENT.Perfect == judge || JUDGEMENT.SuperPerfect == judge)
					{
						CurrentFeverGauge += JudgementScoreRate[(int)judge];
					}
					CurrentFeverCount--;
					// Levelling up wins over the count running out. With 100 notes, Begin needs 10
					// points within 10 hits, so ten Perfects move it to Fever and reset the gauge
					// and count. Above FeverFinal the next state is clamped back to FeverFinal,
					// which re-enters itself with a fresh count.
					if (CurrentFeverGauge >= FeverTable.FeverLevelPoint[CurrentFeverIndex])
					{
						var nextState = CurrentFeverState + 1;
						if ((int)FEVER.FeverMaxNum <= (int)nextState) {
							nextState = FEVER.FeverFinal;
						}
						SetFeverState(nextState, true);
					}
					else if (0 >= CurrentFeverCount)
					{
						// When the count reaches zero without enough points, the level drops one
						// step, clamped at Begin. At Begin the same call simply restarts the gauge
						// and count.
						var nextState = CurrentFeverState - 1;
						if (FEVER.Begin > nextState) {
							nextState = FEVER.Begin;
						}
						SetFeverState(nextState, true);
					}
					else
					{
						UpdateFeverGaugeNormalized();
					}
				}
				// Life Up
				else
				{
					// Recovery is the judgement rate times (Recover + Recover × energy ×
					// cardRecover × 0.5). On Hard (0.3334, 0.05) with energy 20, a Perfect gives
					// cardLevel 1 and a bonus of 0.3334 + 0.1667 = 0.5001, capped at LifeGauge.
					var judgementLifeRate = JudgementLifeRate[(int)judge];
					if (0 != judgementLifeRate)
					{
						var cardLevel = CurrentLifeGaugeCardPoint * LifeGaugeCardRecover;
						var bonus = LifeGaugeRecover + LifeGaugeRecover * cardLevel * 0.5f;
						CurrentLifeGauge += judgementLifeRate * bonus;
						CurrentLifeGauge = Mathf.Min(LifeGauge, CurrentLifeGauge);
						CurrentLifeGaugeNormalized = CurrentLifeGauge / LifeGaugeMax;
					}
					// Fever State Up
					if (IsLifeMax)
					{
						// A full gauge switches from life mode to fever level Begin. Passing true
						// for usingSfx plays nothing here, because sounds play only for levels
						// above Begin.
						SetFeverState(FEVER.Begin, true);
					}
					// fever-like gauge update
					else if (FEVER.LifeGauge != CurrentFeverState)
					{
						SetLifeGaugeState();
					}
				}
			}
		}
		/** 피버 상태 설정 * @param fever 피버 레벨 */
		public void SetFeverState(FEVER fever, bool usingSfx)
		{
			// A sound plays only when climbing above Begin, chosen by the target level; FeverFinal
			// falls through to RAVE4. Passing LifeGauge hands off to SetLifeGaugeState, which
			// picks Begin if life is full. Every other call resets the gauge, normalised gauge and
			// hit count and loads the level's bonus rate, so re-entering the same level restarts
			// its count.
			if (usingSfx
					&& FEVER.Begin < fever
					&& CurrentFeverState < fever)
			{
				if (FEVER.Fever == fever) {
					PlaySfx(INGAME_SFX.RAVE1);
				} else if (FEVER.FeverEx == fever) {
					PlaySfx(INGAME_SFX.RAVE2);
				} else if (FEVER.FeverEx2 == fever) {
					PlaySfx(INGAME_SFX.RAVE3);
				} else {
					PlaySfx(INGAME_SFX.RAVE4);
				}
			}
			if (FEVER.LifeGauge == fever)
			{
				SetLifeGaugeState();
				return;
			}

			CurrentFeverState = fever;
			CurrentFeverGauge = 0;
			CurrentFeverCount = FeverTable.FeverCount;
			CurrentRaveBonusRate = FeverTable.FeverLevelBonus[CurrentFeverIndex];
			CurrentFeverGaugeNormalized = 0;
		}
		private void UpdateFeverGaugeNormalized()
		{
			if (FEVER.LifeGauge == CurrentFeverState)
			{
				return;
			}
			// Fraction of the current level's threshold already filled; a gauge of 6 against a
			// threshold of 12 gives 0.5.
			CurrentFeverGaugeNormalized = CurrentFeverGauge / FeverTable.FeverLevelPoint[CurrentFeverIndex];
		}
		private void SetLifeGaugeState()
		{
			// Reads CurrentLifeGaugeNormalized, so it must run after the life gauge is updated,
			// which is why Reset calls it last. Bonus index 0 means no rave bonus in either
			// resulting state.
			CurrentFeverState = IsLifeMax ? FEVER.Begin : FEVER.LifeGauge;
			CurrentFeverGauge = 0;
			CurrentFeverCount = FeverTable.FeverCount;
			CurrentRaveBonusRate = FeverTable.FeverLevelBonus[0];
			CurrentFeverGaugeNormalized = 0;
		}

	/******* from SceneLoader INGAME *******/
		public void SetLoadingDatas(IngameLoadingDatas datas)
		{
			// Must be set before Load. When the loader data did not succeed,
			// IngameLoadingDatas.IsSucceed is false and each loader below falls back to generated
			// or test data.
			LoadingDatas = datas;
		}
	
		public void SetDifficult(DIFFICULT_MODE difficult)
		{
			Difficult = difficult;
		}

		/// <summary>
		/// The order matters. LoadCard fills CardRandomList and Cards; LoadSequencer sets the
		/// sequencer, notes, Score and FeverTable; LoadSpecialNoteAnim reads the gem data; and
		/// LoadLastSetup needs Tempo, Speed and Difficult and finishes with Reset, which needs
		/// everything before it.
		/// </summary>
		public void Load()
		{
			// tool ver
			if (IsToolVer)
			{
				// The tool build always auto-plays and hides the background when not logged in.
				IsAutoPlay = true;
				if (!IsLogin)
				{
					Renderer.BG.gameObject.SetActive(false);
				}
			}
	
			LoadCard();
			LoadSfxs(false);
	
			// this uses card load
			LoadSequencer();
	
			if (!IsSyncMode) {
				LoadSpecialNoteAnim();
			}
	
			LoadLastSetup();
		}
	
		void LoadCard()
		{
			// 카드 이미지
			if (IngameLoadingDatas.IsSucceed(LoadingDatas))
			{
				// 썸네일
				CardRandomList = LoadingDatas.LoadedCardRandomList;
				Renderer.LoadCardSprites_FromLoadedData(LoadingDatas.LoadedCardAtlasSprites);
			}
			else
			{
				// Without loaded data, 3 to 6 placeholder cards are listed (the int overload of
				// Random.Range excludes its upper bound) and reordered by a comparator that
				// returns -1, 0 or 1 at random.
				var randomCount = UnityEngine.Random.Range(3, 7);
				CardRandomList = new FastValueArray<int>(64);
				for (int i = 0; i < randomCount; ++i) {
					CardRandomList.Add(i);
				}
				CardRandomList.Sort((l, r) => {
					return UnityEngine.Random.Range(-1, 2);
				});
	
				// 썸네일
				Renderer.LoadCardSprites(CardRandomList.Count);
			}
	
			// 카드 점수
			if (IsLogin && EnableCardData)
			{
				// Cards is indexed by values taken from CardRandomList, so the fallback array is
				// sized to the list count. Its entries are read as null, and ResetCardImage and
				// SetCardInfo treat a null card as grade and level -1 with zero points.
				Cards = LoadingDatas.LoadedCardList;
			}
			else
			{
				Cards = new FastArray<IngameCard>(CardRandomList.Count);
				Cards.Resize(CardRandomList.Count);
			}
		}

		/** 1회성 재생 사운드 로드 */
		void LoadSfxs(bool isReload)
		{
			// Opens the built-in one-shot sounds in exactly INGAME_SFX order, because PlaySfx
			// indexes by enum value; reordering these Add calls changes which sound plays. A
			// reload request or a failed load takes this path; otherwise the loader's preloaded
			// set is reused.
			if (isReload || !IngameLoadingDatas.IsSucceed(LoadingDatas))
			{
				PreloadedIngameSfxs = new FastArray<MiniAudioCS>((int)INGAME_SFX.MaxNum);
				//rave1~4, ravefail, pause, resumeBeep, select, cancel, gameover, gem
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_RAVE1), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_RAVE2), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_RAVE3), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_RAVE4), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_RAVEFAIL), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_PAUSE), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_RESUMEBEEP), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_SELECT), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_CANCEL), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_GAMEOVER), false));
				PreloadedIngameSfxs.Add(MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + AssetControl.SOUND_GEM_INGAME_OBTAIN), false));
			}
			else
			{
				PreloadedIngameSfxs = LoadingDatas.LoadedIngameSfxs;
			}
		}
	
		/** Context, Sequencer 설정 */
		void LoadSequencer()
		{
			// All playback objects come from the loader on success, with LoadTrackInfo(0) called
			// between the sequencer and note assignments; on failure LoadSequencer_Test supplies
			// them.
			if (IngameLoadingDatas.IsSucceed(LoadingDatas))
			{
				Renderer.BG.mainTexture = LoadingDatas.LoadedBG;
				Renderer.BG.isChanged = true;
	
				Audio = LoadingDatas.LoadedAudio;
				Context = LoadingDatas.LoadedContext;
				Sequencer = LoadingDatas.LoadedSequencer;
	
				LoadTrackInfo(0);
	
				Notes = LoadingDatas.LoadedNotes;
				BottomNotes = LoadingDatas.LoadedBottomNotes;
				LongNotes = LoadingDatas.LoadedLongNotes;
				SingleNotes = LoadingDatas.LoadedSingleNotes;
				// Sized to the tap-note count because ResetSpecial copies every single note into
				// it before drawing gems.
				SpecialNotesBuffer = new CachedList<Note>(SingleNotes.Count);
				PlayNoteCount = LoadingDatas.LoadedPlayNoteCount;
				SequenceInfo = LoadingDatas.LoadedSequenceInfo;
				Tempo = LoadingDatas.LoadedTempo;
				Speed = LoadingDatas.LoadedSpeed;
				Score = LoadingDatas.LoadedScore;
				FeverTable = LoadingDatas.LoadedFeverTable;
			}
			else
			{
				LoadSequencer_Test();
			}
		}

		/// <summary>
		/// For each active gem slot, builds twelve animation names as "s", then slot + 1, then
		/// animation index + 1, and passes them to the renderer; applying happens once after all
		/// slots. Slot 0 with first animation 2 gives "s13". Items with fewer than 12 animations
		/// use index 0 for all twelve, giving "s11" for slot 0.
		/// </summary>
		void LoadSpecialNoteAnim() {
			if (null != LoadingDatas.LoadedGemData)
			{
				StringBuilder stringBuilder = null;
				for (int i = 0; i < LoadingDatas.LoadedGemData.Items.Length; ++i)
				{
					var item = LoadingDatas.LoadedGemData.Items[i];
					if (item.isActive)
					{
						if (null == stringBuilder)
						{
							stringBuilder = new StringBuilder("s", 0x10);
						}
						// Cutting Length back to 1 trims the builder to the "s" prefix before this
						// slot's number is appended. prefixLength then marks where each animation
						// suffix starts, so every name is rebuilt from the same prefix.
						stringBuilder.Length = "s".Length;
						stringBuilder.Append(item.slot + 1);
						var prefixLength = stringBuilder.Length;
						var anims = item.animation;
						if (null != anims && 12 <= anims.Length)
						{
							var index = 0;
							var a1 = stringBuilder.Append(anims[index++] + 1).ToString();
							stringBuilder.Length = prefixLength;
							var a2 = stringBuilder.Append(anims[index++] + 1).ToString();
							stringBuilder.Length = prefixLength;
							var a3 = stringBuilder.Append(anims[index++] + 1).ToString();
							stringBuilder.Length = prefixLength;
							var a4 = stringBuilder.Append(anims[index++] + 1).ToString();
							stringBuilder.Length = prefixLength;
							var a5 = stringBuilder.Append(anims[index++] + 1).ToString();
							stringBuilder.Length = prefixLength;
							var a6 = stringBuilder.Append(anims[index++] + 1).ToString();
							stringBuilder.Length = prefixLength;
							var a7 = stringBuilder.Append(anims[index++] + 1).ToString();
							stringBuilder.Length = prefixLength;
							var a8 = stringBuilder.Append(anims[index++] + 1).ToString();
							stringBuilder.Length = prefixLength;
							var a9 = stringBuilder.Append(anims[index++] + 1).ToString();
							stringBuilder.Length = prefixLength;
							var a10 = stringBuilder.Append(anims[index++] + 1).ToString();
							stringBuilder.Length = prefixLength;
							var a11 = stringBuilder.Append(anims[index++] + 1).ToString();
							stringBuilder.Length = prefixLength;
							var a12 = stringBuilder.Append(anims[index++] + 1).ToString();
							stringBuilder.Length = prefixLength;
							Renderer.SetupSpecialNoteAnimations(
									item.slot,
									a1,
									a2,
									a3,
									a4,
									a5,
									a6,
									a7,
									a8,
									a9,
									a10,
									a11,
									a12
							);
						}
						else
						{
							var a1 = stringBuilder.Append(1).ToString();
							stringBuilder.Length = prefixLength;
							Renderer.SetupSpecialNoteAnimations(
									item.slot,
									a1,
									a1,
									a1,
									a1,
									a1,
									a1,
									a1,
									a1,
									a1,
									a1,
									a1,
									a1
							);
						}
					}
				}

				Renderer.ApplySpecialNoteAnimations();
			}
		}

		/** 특수 노트 생성용 리셋 */
		void ResetSpecial()
		{
			// Reseeds UnityEngine.Random from platform time, so each reset picks different gem
			// notes; the new seed also affects any later Random calls. Types 0 to 3 draw in turn
			// from one shared pool, so a note gets at most one type, and later types get fewer
			// when the pool runs out. Reset has already cleared every note's special flag.
			UnityEngine.Random.seed = (int)SEQ.seq.seq_platform_time_ms();

			// 탭 노트 목록의 복사본에서 특수 노트를 뽑는다
			SpecialNotesBuffer.Clear();
			for (int i = 0, cnt = SingleNotes.Count; i < cnt; ++i)
			{
				SpecialNotesBuffer.AddLast(SingleNotes[i]);
			}

			DoGenerateSpecialNotes(0, GemNormalCount);
			DoGenerateSpecialNotes(1, GemSpecialCount);
			DoGenerateSpecialNotes(2, GemEvent1Count);
			DoGenerateSpecialNotes(3, GemEvent2Count);

		}

		/// <summary>
		/// Picks a uniformly random node by walking from the head, marks it and removes it so it
		/// cannot be chosen again, stopping early when the pool is empty. For a pool of 5,
		/// Range(0,5) returning 3 advances the walker three times, to the fourth node.
		/// </summary>
		void DoGenerateSpecialNotes(int type, int count) {
			for (int i = 0; i < count && 0 < SpecialNotesBuffer.Count; i++) {
				var index = UnityEngine.Random.Range(0, SpecialNotesBuffer.Count);
				var walker = SpecialNotesBuffer.First;
				for (int j = 0; j < index; ++j) {
					walker = walker.Next;
				}
				walker.Value.SetSpecial(type);
				SpecialNotesBuffer.Remove(walker);
			}
		}
	
		/// <summary>
		/// Sets Difficult from the inspector's TestKey and picks the bundled test chart for it from
		/// streaming assets; any unlisted mode falls back to the same file as Easy.
		/// </summary>
		void LoadTestUnity(out string patternUri, out string audioUri){
			SetDifficult(TestKey);
		
			audioUri = Application.streamingAssetsPath + "/test/music_ek_ove.a.bytes";
			var localTestFileName = "music_ek_ove";
		
			switch (Difficult)
			{
				case DIFFICULT_MODE.Easy:
					patternUri = Application.streamingAssetsPath + "/test/" + localTestFileName + "_4.seq";
					break;
				case DIFFICULT_MODE.Normal:
					patternUri = Application.streamingAssetsPath + "/test/" + localTestFileName + "_7.seq";
					break;
				case DIFFICULT_MODE.Hard:
					patternUri = Application.streamingAssetsPath + "/test/" + localTestFileName + "_13.seq";
					break;
				default:
					patternUri = Application.streamingAssetsPath + "/test/" + localTestFileName + "_4.seq";
					break;
			}
		}
	
		/// <summary>
		/// A launch counts as coming from the chart tool only when there are exactly three
		/// command-line arguments. The tick argument goes through int.Parse, which throws on
		/// non-numeric text. In that case the window is set to 1136x640, not full screen.
		/// </summary>
		bool LoadFromTool(out string patternUri, out int startTick)
		{
			string[] args = System.Environment.GetCommandLineArgs();
			// 0 : EXE, 1 : patternUri, 2 : startTick
			var isTool = 3 == args.Length;
			if (isTool)
			{
				patternUri = args[1];
				startTick = int.Parse(args[2]);
				UnityEngine.Screen.SetResolution(1136, 640, false);
				return true;
			}
			
			patternUri = null;
			startTick = 0;
			return false;
		}

		public bool IsLoadFromTool {get;private set;}
		
		/// <summary>
		/// View length in seconds is 3.5 on Hard, 4.25 on Normal and 5.0 otherwise, converted to
		/// ticks and divided by Speed. At 480 ticks per second on Normal with speed 1.5,
		/// (int)(480*4.25/1.5) = 1360 ticks are shown ahead.
		/// </summary>
		void LoadLastSetup()
		{
			// 뷰 길이
			var vd1 = Difficult == DIFFICULT_MODE.Hard ? 3.5f : Difficult == DIFFICULT_MODE.Normal ? 4.25f : 5.0f;
			ViewDuration = (int)(Tempo.tickPerSec * vd1 / Speed);
		
			// 콤보 업 체크
			ComboDivision = (float)(Tempo.secPerBeat / 6);
		
			// ComboDivision above is a sixth of a beat: at 0.5 s per beat it is about 0.0833 s, so
			// holding a long note for one beat earns 6 combo. Update's Waiting state calls
			// GameReady once IsLoaded is set.
			IsLoaded = true;

			// Modes outside these three keep whatever values the fields already hold, which start
			// as the Easy set.
			switch (Difficult) {
			case DIFFICULT_MODE.Easy:
				LifeGaugeMissPenalty = LifeGaugeEasyPenalty;
				LifeGaugeRecover = LifeGaugeEasyRecover;
				LifeGaugeCardPenalty = LifeGaugeEasyCardPenalty;
				LifeGaugeCardRecover = LifeGaugeEasyCardRecover;
				break;
			case DIFFICULT_MODE.Normal:
				LifeGaugeMissPenalty = LifeGaugeNormalPenalty;
				LifeGaugeRecover = LifeGaugeNormalRecover;
				LifeGaugeCardPenalty = LifeGaugeNormalCardPenalty;
				LifeGaugeCardRecover = LifeGaugeNormalCardRecover;
				break;
			case DIFFICULT_MODE.Hard:
				LifeGaugeMissPenalty = LifeGaugeHardPenalty;
				LifeGaugeRecover = LifeGaugeHardRecover;
				LifeGaugeCardPenalty = LifeGaugeHardCardPenalty;
				LifeGaugeCardRecover = LifeGaugeHardCardRecover;
				break;
			}
			// Sets the fever state to LifeGauge or Begin from the current normalised gauge before
			// Reset recomputes both.
			SetLifeGaugeState();
			
			// To view HUD ======================================
			if (EnableTopScore && EnableMission)
			{
				// Only a logged-in player with a positive loaded mission value sees it; every
				// other path passes 0.
				if (IsLogin)
				{
					int mission = LoadingDatas.LoadedMissionValue;
					if (0 < mission)
					{
						Renderer.SetTopMission((uint)mission);
					}
					else
					{
						Renderer.SetTopMission(0);
					}
				}
				else
				{
					Renderer.SetTopMission(0);
				}
			}
			else
			{
				Renderer.SetTopMission(0);
			}
			Reset();
		}

		/** 싱크 설정에 맞춰 노트 타이밍 재계산 */
		public void ResyncNotes()
		{
			// Reads both settings once, then recomputes Sec, SecEnd, SecCali and their ticks for
			// every note from its raw time. Call it after Setting.NoteSync or Setting.Calibration
			// change; long-note links and judgements stay as they are.
			float noteSyncSec = NoteSyncSec;
			float calibrationSec = CalibrationSec;
			for (int i = 0, cnt = Notes.Count; i < cnt; ++i)
			{
				Notes[i].Resync(Context, noteSyncSec, calibrationSec);
			}
		}

		/* while play
		 */
		void Play(float sec) {
			// With a positive start time, seeks the sequencer there, primes the previous-frame
			// fields and runs UpdateViewNotes in seek mode, which misses every passed note without
			// effects or rendering. With zero, the previous-frame fields are zeroed instead.
			// Either way the sequencer then starts playing.
			if (null == Sequencer) {
				return;
			}
	
			if (0 < sec) {
				Sequencer.Sec = sec;
				secPrev = sec;
			
				Sequencer.Update();
			
				var tick = tickPrev = Sequencer.Tick; 
				float tickReal = tickRealPrev = (float)Sequencer.TickReal;
				// On render, tick is computed (round-up, (int)(f + 0.5))
				var tickRound = tickRoundPrev = (int)(tickReal + 0.5);
				float beat01 = beat01Prev = Sequencer.Beat01;
				float measure01 = measure01Prev = Sequencer.Measure01;
				float measure = measurePrev = Sequencer.Measure;
				UpdateViewNotes(tick, tickReal, tickRound, sec, 0, beat01, true);
			} else {
				tickPrev = 0;
				tickRealPrev = 0.0f;
				tickRoundPrev = 0;
				secPrev = 0.0f;
				beat01Prev = 0.0f;
				measure01Prev = 0.0f;
				measurePrev = 0.0f;
			}
	
			Sequencer.Play();
		}
	
		public bool IsPaused { get; private set; }

		/// <summary>
		/// Pauses the sequencer. If audio has started and is in one of the listed states, it is
		/// paused and moved to AudioSyncSec, so audio and sequencer share one position for the next
		/// Resume.
		/// </summary>
		void Pause()
		{
			if (null == Sequencer)
			{
				return;
			}
		
			Sequencer.Pause();
		
			if (AudioHandle != -1)
			{
				var state = MiniAudioCS.GetState(AudioHandle);
				if (state == 101
						|| state == 104
						|| state == 105)
				{
					MiniAudioCS.Pause(AudioHandle);
					var backupSec = AudioSyncSec;
					MiniAudioCS.SetSecTime(AudioHandle, backupSec);
				}
			}

			IsPaused = true;
		}

		/// <summary>
		/// GC.Collect at the end forces a full garbage collection while resuming.
		/// </summary>
		public void Resume()
		{
			if (null == Sequencer)
			{
				return;
			}
		
			Sequencer.Play();
		
			// There is a case that this method is called immediately after instantiate.
			// Then, the audio playing is not initiated.
			// In this case, the audio control is passed to Update Function.
			if (AudioHandle != -1)
			{
				// Audio resumes at AudioSyncSec only in state 102 and only while that offset is
				// still inside the track; past the end it is left alone.
				var offsetSec = AudioSyncSec;
				if (offsetSec < Audio.Info.secTimeLength)
				{
					var state = MiniAudioCS.GetState(AudioHandle);
					if (102 == state)
					{
						MiniAudioCS.SetSecTime(AudioHandle, offsetSec);
						MiniAudioCS.Resume(AudioHandle);
					}
				}
			}
			IsPaused = false;
		
			GC.Collect();
		}

		/** 외부 코드에서 강제로 스테이지 중단 */
		public void Stop()
		{
			// Sets Stopped before stopping audio and the sequencer. Clearing IsAudioPlayStart lets
			// the music-start note start audio again after a later Reset and Play.
			if (null == Sequencer)
			{
				return;
			}
		
			State = STATE.Stopped;

			if (AudioHandle != -1)
			{
				MiniAudioCS.Stop(AudioHandle);
				AudioHandle = -1;
			}
			IsAudioPlayStart = false;
			Sequencer.Stop();
		}

		/**
		 * 1. This method must called after Sequencer assigned.
		 * 2. There are caller(s) which directly call Reset (difficult mode select -> testing)
		 */
		public void Reset()
		{
			if (null == Sequencer)
			{
				return;
			}
			
			// Clears the first eventCount notes' judgement and position state; each long start
			// also clears its shared LongNoteInfo.
			for (int i = 0, cnt = SequenceInfo.eventCount; i < cnt; ++i) {
				Notes[i].Clear();
			}
			if (!IsSyncMode)
			{
				ResetSpecial();
			}
			for (int i = 0, cnt = (int)JUDGEMENT.MaxNum; i < cnt; ++i) {
				JudgementCount[i] = 0;
			}
			LongExceptCount = 0;
			// Gem pickup counters and the collected list start empty for each attempt.
			GemNormalTouch = GemSpecialTouch = GemEve1Touch = GemEve2Touch = 0;
			GemList.Clear();
		
			// reset
			BottomNotes.Clear();
			LongNotes.Clear();
			// BeforePlayStartEventId is the lowest event id not yet finished. UpdateViewNotes
			// passes it to Sequencer.ViewEvent and advances it as leading notes end.
			Sequencer.Tick = 0;
			BeforePlayStartEventId = 0;
			CurrentLifeGauge = LifeGaugeMax;
			CurrentLifeGaugeNormalized = 1.0f;
			// The test switch seeds card and energy points from the inspector; otherwise both
			// start at 0, and SetCardInfo below replaces them with the front card's values when
			// Cards exists.
			if (TestCardSytemValue)
			{
				CurrentLifeGaugeCardPoint = TestLifeGaugePoint;
				CurrentCardPointValue = TestCardPoint;
			}
			else
			{
				CurrentLifeGaugeCardPoint = 0;
				CurrentCardPointValue = 0;
			}
			SetLifeGaugeState(); // CurrentLifeGauge 설정 후에 해야 함
			Score.Reset();
		
			// clear combo
			ComboCountMax = ComboCount = 0;
			LongL = LongR = null;
		
			Renderer.Clear();
			Renderer.RenderTopView((int)Score.CurrentScore);
		
			// reset CardUI
			CardAnimation = false;
			// Indexer 0 shows list positions 0, 1 and 2.
			CardIndexerPrev = CardIndexer = 0;
		
			if (null != Cards)
			{
				ResetCardImage();
				SetCardInfo();
			}

			// Opens the theme-bonus popup only on its first showing outside custom mode, and
			// records IsUsingThemeBonus so GameStart plays the intro before running.
			if (EnableThemeBonus && !IsCustomMode && PopupThemeBonus.IsFirst)
			{
				IsUsingThemeBonus = true;
				if (IsUsingThemeBonus)
				{
					PopupThemeBonus.Open(LoadingDatas.LoadedRaveBonus);
				}
			}
			else
			{
				IsUsingThemeBonus = false;
				PopupThemeBonus.Close();
			}
		}

		public FixedPool<IngameTouch> Touches { get; private set; }

		/// <summary>
		/// Rebuilds the pooled touch list from Unity's touches each frame. Every pooled touch is
		/// first marked for erasing, then each live finger is matched by fingerId: Began allocates
		/// a new entry, and an unknown finger that is already moving is adopted as Began. A touch
		/// that vanished without ending is turned into Canceled and kept one more frame, so tracks
		/// see the release, then removed. New fingers are dropped when the pool has no free slot.
		/// </summary>
		public FixedPool<IngameTouch> MakeIngameTouches {get {
			int touchCount = Input.touchCount;
			int ingameTouchCount = Touches.Count;
		
			for (int i = 0; i < ingameTouchCount; ++i)
			{
				Touches[i].EraseMask = true;
			}
		
			for (int i = 0; i < touchCount; ++i)
			{
				UnityEngine.Touch touch = Input.GetTouch(i);
				var nguiPos = NGUIPosition.TouchPosToNGUILocalPos(touch.position);
				var phase = touch.phase;
				IngameTouch it = null;
		
				if (TouchPhase.Began == phase)
				{
					if (0 < Touches.FreeCount)
					{
						it = Touches.Alloc();
						it.Reset();
						it.Id = touch.fingerId;
						it.Pos = nguiPos;
						it.Phase = phase;
						it.EraseMask = false;
					}
				}
				else
				{
					var tid = touch.fingerId;
					// Only touches that existed before this frame are searched; ones allocated
					// above sit past ingameTouchCount.
					for (int j = 0; j < ingameTouchCount; ++j)
					{
						if (tid == Touches[j].Id)
						{
							it = Touches[j];
							break;
						}
					}
					if (it != null)
					{
						it.Pos = nguiPos;
						it.Phase = phase;
						it.EraseMask = false;
					}
					else if (0 < Touches.FreeCount)
					{
						it = Touches.Alloc();
						it.Reset();
						it.Id = touch.fingerId;
						it.Pos = nguiPos;
						it.Phase = TouchPhase.Began;
						it.EraseMask = false;
					}
				}
			}
		
			// tricky remove
			for (var i = ingameTouchCount - 1; 0 <= i; --i)
			{
				// Walking backwards keeps the lower indices valid across RemoveAt. Touches
				// allocated this frame are never visited here, and their EraseMask is false
				// anyway.
				if (Touches[i].EraseMask)
				{
					var te = Touches[i];
					if (TouchPhase.Ended != te.Phase && TouchPhase.Canceled != te.Phase)
					{
						te.Phase = TouchPhase.Canceled;
					}
					else
					{
						Touches.RemoveAt(i);
					}
				}
			}
		
			return Touches;
		}}

		/// <summary>
		/// Decides this frame's channel and aim for one touch and returns whether it hits a lane or
		/// an aimed note. Outside TouchTrackArea all aim is cleared. On Began it aims at the best
		/// unjudged tap note or long start whose touch rect contains the point; while held or
		/// moving, it re-aims only within the long note it owns. OldChannelId keeps last frame's
		/// channel for UpdateInputParse.
		/// </summary>
		bool ContainsTrack(IngameTouch it, float sec)
		{
			it.OldChannelId = it.ChannelId;
		
			if (TouchTrackArea.Contains(it.Pos))
			{
				var autoAimFind = false;
		
				if (TouchPhase.Began == it.Phase || TouchPhase.Stationary == it.Phase || TouchPhase.Moved == it.Phase)
				{
					if (0 < BottomNotes.Count) {
						if (TouchPhase.Began == it.Phase) {
							// 아직 판정되지 않은 노트에 대하여
							for (var walker = BottomNotes.First; walker != null; walker = walker.Next) {
								var bottomNote = walker.Value;
								if (JUDGEMENT.None == bottomNote.Judge) {
									if (bottomNote.IsLongStart || !bottomNote.IsLongNote) {
										if (bottomNote.TouchRect2d.Contains(it.Pos)) {
											if (bottomNote == it.AutoAimNote) {
												autoAimFind = true;
											} else {
												// The aim is replaced when there is none or the
												// aimed note is finished or judged. Otherwise a
												// candidate with a larger Pos01 wins, and only
												// failing that a nearer one. So with aimed Pos01 0.9
												// and a candidate at 0.95, the candidate wins even
												// if it is farther from the finger.
												var dist = (bottomNote.Pos2d - it.Pos).magnitude;
												// 없거나 이미 끝났거나 판정 처리 된 것을 제외하고 Min Select
												if (-1 == it.AutoAimChannelId
														|| (null != it.AutoAimNote && (it.AutoAimNote.IsEnd || JUDGEMENT.None != it.AutoAimNote.Judge))) {
													it.SetAutoAim(bottomNote.ChannelId, dist, bottomNote);
													autoAimFind = true;
												} else if (null != it.AutoAimNote && it.AutoAimNote.Pos01 < bottomNote.Pos01) {
													it.SetAutoAim(bottomNote.ChannelId, dist, bottomNote);
													autoAimFind = true;
												} else if (it.AutoAimDistance > dist) {
													it.SetAutoAim(bottomNote.ChannelId, dist, bottomNote);
													autoAimFind = true;
												}
											}
										}
									}
								}
							}
						} else {
							// 아직 판정되지 않은 롱노트에 대하여
							for (var walker = BottomNotes.First; walker != null; walker = walker.Next) {
								var bottomNote = walker.Value;
								if (JUDGEMENT.None == bottomNote.Judge && bottomNote.IsLongStart == false && bottomNote.IsLongNote == true && !bottomNote.LongInfo.IsMiss && null != bottomNote.LongInfo.Current) {
									if (bottomNote.LongInfo.Current == bottomNote || bottomNote.LongInfo.Current.LongNext == bottomNote) {
										// While held, re-aiming is limited to this touch's own
										// long note: its current point, or the next point once its
										// calibrated time is inside the long window, meaning the
										// rate is above 0.
										if (bottomNote.LongInfo.Current == bottomNote || 0 < GetRateLong(sec, bottomNote.LongInfo.Current.LongNext.SecCali)) {
											if (bottomNote.LongInfo.Touch == it && bottomNote.TouchRect2d.Contains(it.Pos)) {
												if (bottomNote == it.AutoAimNote) {
													autoAimFind = true;
												} else {
													var dist = (bottomNote.Pos2d - it.Pos).magnitude;
													// 없거나 이미 끝났거나 판정 처리 된 것을 제외하고 Min Select
													if (-1 == it.AutoAimChannelId
															|| (it.AutoAimNote != null && (it.AutoAimNote.IsEnd || JUDGEMENT.None != it.AutoAimNote.Judge))) {
														it.SetAutoAim(bottomNote.ChannelId, dist, bottomNote);
														autoAimFind = true;
													} else if (it.AutoAimDistance > dist) {
														it.SetAutoAim(bottomNote.ChannelId, dist, bottomNote);
														autoAimFind = true;
													}
												}
											}
										}
									}
								}
							}
						}
					}
		
				} else if (it.IsAlreadyAutoAim) { // 오토에임된 후 원래 채널 안에 있는 경우
					// A touch aimed earlier that is resting or moving still counts as on its note
					// while it stays inside the lane where it started.
					if (TouchPhase.Stationary == it.Phase || TouchPhase.Moved == it.Phase) {
						if (-1 != it.OriginChannelId) {
							if (TouchTrackRects[it.OriginChannelId].Contains(it.Pos)) {
								autoAimFind = true;
							}
						}
					}
				}

				int channelId = -1;
				for (int i = 0; i < TouchTrackRects.Length; i++) {
					if (TouchTrackRects[i].Contains(it.Pos)) {
						// Lane rects are spread over the 13 channel slots by TouchTrackStride;
						// with a stride of 2, rect 3 maps to channel 6. The first containing rect
						// wins.
						channelId = i * TouchTrackStride;
						break;
					}
				}

				if (-1 == channelId) {
					// Outside every lane rect, the two side rects map to the outermost channels, 0
					// and 12.
					if (TouchTrackSideRects[0].Contains(it.Pos)) {
						channelId = 0;
					} else if (TouchTrackSideRects[1].Contains(it.Pos)) {
						channelId = 12;
					}
				}

				// A touch that is not aimed simply records its lane. An aimed touch that moved to
				// another lane keeps its aim only if it found its note this frame.
				if (!it.IsAlreadyAutoAim) {
					it.OriginChannelId = channelId;
				} else if (it.OriginChannelId != channelId) {
					// 오토에임 되었으나 다른 위치로 이동했고 노트를 발견하지 못했을 경우
					if (!autoAimFind) {
						it.ClearAutoAim();
					}
					it.OriginChannelId = channelId;
				}

				return -1 != channelId || autoAimFind;
			} 
			else
			{
				it.ClearAutoAim();
				it.OriginChannelId = -1;
				return false;
			}
		}

		/// <summary>
		/// While playing, each frame clears the per-channel judgement flags, turns End or Lost
		/// tracks into Idle, then sends every touch through ContainsTrack and UpdateInputParse, or
		/// through the pause-button test when it hits no lane. The auto-play touches that
		/// UpdateAutoPlay pressed last frame are released here as Ended and freed. While not
		/// playing, active tracks become Lost, ended ones Idle, and touches are ignored.
		/// </summary>
		void UpdateInput(bool trackEnabled, float sec)
		{
			if (trackEnabled) {
				var touchInfos = TouchTrackInfo;
				var touchInfoJudgements = TouchTrackJudgement;
				for (int i = 0, cnt = touchInfos.Length; i < cnt; ++i) {
					var state = touchInfos[i].State;
					if (TrackInfo.TRACK_STATE.End == state || TrackInfo.TRACK_STATE.Lost == state) {
						touchInfos[i].State = TrackInfo.TRACK_STATE.Idle;
					}
					touchInfoJudgements[i] = 0; // 채널 당 0 : None, 1 : 판정됨
				}
		
				var touches = MakeIngameTouches;
				for (int cnt = touches.Count, i = 0; i < cnt; ++i) {
					var touch = touches[i];
					// The aimed note moves every frame, so its distance is refreshed before
					// ContainsTrack compares it against other candidates.
					if (null != touch.AutoAimNote) {
						touch.AutoAimDistance = (touch.AutoAimNote.Pos2d - touch.Pos).magnitude;
					}
					if (ContainsTrack(touch, sec)) {
						UpdateInputParse(touch);
					} else {
						/** GUI object hit test */
						ContainsGUI(touch);
					}
					touch.IsNew = false;
				}
		
				if (IsAutoPlay) {
					AutoL.Phase = AutoR.Phase = TouchPhase.Ended;
					UpdateInputParse(AutoL);
					UpdateInputParse(AutoR);
					AutoL.OriginChannelId = AutoR.OriginChannelId = -1;
					AutoL.IsNew = AutoR.IsNew = false;
				}
			} else {	
				var touchInfos = TouchTrackInfo;
				var touchInfoJudgements = TouchTrackJudgement;
				for (int i = 0, cnt = touchInfos.Length; i < cnt; ++i) {
					if (TrackInfo.TRACK_STATE.None != touchInfos[i].State) {
						if (touchInfos[i].State == TrackInfo.TRACK_STATE.End || touchInfos[i].State == TrackInfo.TRACK_STATE.Lost) {
							touchInfos[i].State = TrackInfo.TRACK_STATE.Idle;
						}
						else
						{
							touchInfos[i].State = TrackInfo.TRACK_STATE.Lost;
						}
					}
					touchInfoJudgements[i] = 0; // 채널 당 0 : None, 1 : 판정됨
				}
			}
		}

		/// <summary>
		/// Translates one touch phase into track states on its current channel and the channel it
		/// left. Began claims the current channel as UseBegan. Hold or move claims it only if it
		/// was already held or the touch came from a held channel, giving UseMoved on a lane change
		/// and Use otherwise, so sliding in from outside never starts a press. A channel that was
		/// left becomes Lost unless it already ended; a release marks both End.
		/// </summary>
		void UpdateInputParse(IngameTouch it) {
			var crt = it.ChannelId;
			var ort = it.OldChannelId;
			var channelTrackInfo = crt != -1 ? TouchTrackInfo[crt] : null;
			var removeChannelTrackInfo = ort != -1 ? TouchTrackInfo[ort] : null;
		
			var phase = it.Phase;
			switch (phase) {
			case TouchPhase.Began:
				if (-1 != crt) {
					channelTrackInfo.State = TrackInfo.TRACK_STATE.UseBegan;
					channelTrackInfo.Touch = it;
				}
				if (-1 != ort && ort != crt) {
					if (removeChannelTrackInfo.State != TrackInfo.TRACK_STATE.End) {
						removeChannelTrackInfo.State = TrackInfo.TRACK_STATE.Lost;
					}
					removeChannelTrackInfo.Touch = null;
				}
				break;
			case TouchPhase.Stationary:
			case TouchPhase.Moved:
				if (-1 != crt) {
					if (channelTrackInfo.State == TrackInfo.TRACK_STATE.Use ||
							((-1 != ort)
							 && (
								 removeChannelTrackInfo.State == TrackInfo.TRACK_STATE.Use ||
								 removeChannelTrackInfo.State == TrackInfo.TRACK_STATE.UseBegan ||
								 removeChannelTrackInfo.State == TrackInfo.TRACK_STATE.UseMoved))) {
						if (ort != crt) {
							channelTrackInfo.State = TrackInfo.TRACK_STATE.UseMoved;
						} else {
							channelTrackInfo.State = TrackInfo.TRACK_STATE.Use;
						}
						channelTrackInfo.Touch = it;
					}
				}
				if (-1 != ort && ort != crt) {
					if (removeChannelTrackInfo.State != TrackInfo.TRACK_STATE.End) {
						removeChannelTrackInfo.State = TrackInfo.TRACK_STATE.Lost;
					}
					removeChannelTrackInfo.Touch = null;
				}
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				if (-1 != crt) {
					channelTrackInfo.State = TrackInfo.TRACK_STATE.End;
					channelTrackInfo.Touch = null;
				}
				if (-1 != ort && ort != crt) {
					removeChannelTrackInfo.State = TrackInfo.TRACK_STATE.End;
					removeChannelTrackInfo.Touch = null;
				}
				break;
			}
		}

		void PreUpdateAutoAim(int tick, float tickReal, int tickRound) {
			if (null == Sequencer) {
				return;
			}
		}

		/// <summary>
		/// Every call records Miss and breaks the combo; in seek mode nothing else happens.
		/// Otherwise the guide is hidden, and gauge, judgement text, shake and gauge rendering run
		/// only for a new miss: a tap note, or a long note whose chain was not missed yet.
		/// isNewMiss is read before SetJudgement sets LongInfo.IsMiss, so a failed long note costs
		/// life once.
		/// </summary>
		void OnMiss(Note note, int tick, bool isEffect) {
			var isNewMiss = !note.IsLongNote || !note.LongInfo.IsMiss;
			note.SetJudgement(this, 0f, JUDGEMENT.Miss, tick);
			ComboCount = 0;
			if (isEffect) {
				Renderer.HideNoteGuide(note);
				if (isNewMiss) {
					if (EnableRaveAndGauge) {
						CalcLifeAndFeverState(note.Judge);
					}
					if (EnableMiss && EnableJudgement) {
						Renderer.RenderJudgement(note, ComboCount, true);
					}
					if (EnableMiss) {
						Renderer.PlayMissShake();
					}
					if (EnableRaveAndGauge) {
						Renderer.RenderFeverAndLifeGauge(CurrentFeverIndex, CurrentGaugeNormalized, false);
					}
				}
			}
		}

		/// <summary>
		/// Shared state for one long-note chain linked through Note.LongPrev and LongNext: Start,
		/// Last, Current (the point last judged or reached), the fractional hold combo and the miss
		/// and release flags. IsMiss and IsReleased can be cleared during play, while the EvenOnce
		/// flags stay set until Clear. Touch is the finger that owns the hold.
		/// </summary>
		public sealed class LongNoteInfo {
			// 디버그용
			public override string ToString() {
				return new StringBuilder(0x100)
					.Append("{s:")
					.Append(null != Start ? Start.Id : -1)
					.Append(", l:")
					.Append(null != Last ? Last.Id : -1)
					.Append(", c:")
					.Append(null != Current ? Current.Id : -1)
					.Append(", comboDur:")
					.Append(ComboDuration)
					.Append(", miss:")
					.Append(IsMiss)
					.Append(", missEvenOnce:")
					.Append(IsMissEvenOnce)
					.Append(", released:")
					.Append(IsReleased)
					.Append(", relEvenOnce:")
					.Append(IsReleasedEvenOnce)
					.Append("}")
					.ToString();
			}

			/// <summary>
			/// Scratch entry for points that share one tick; CollectSlide links them in ascending
			/// Property order and clears Use as each is taken.
			/// </summary>
			private struct SlideOrderBuffer {
				public int Id;
				public int Property;
				public bool Use;
				public int BufferIdx;
				public override string ToString() {
					return "id:" + Id + ", p:" + Property + ", u:" + Use + ", bidx:" + BufferIdx;
				}
			}

			public Note Start;
			public Note Last;
			public Note Current;
			public float ComboDuration;
			public bool IsMiss;
			public bool IsMissEvenOnce;
			public bool IsReleased;
			public bool IsReleasedEvenOnce;
			public bool IsTouchTest;
			public IngameTouch Touch;

			private LongNoteInfo(){}

			/// <summary>
			/// One static scratch array shared by every Create call, holding at most 16 same-tick
			/// points.
			/// </summary>
			private static SlideOrderBuffer[] SlideBuffer = new SlideOrderBuffer[16];

			/// <summary>
			/// Builds the chain once from a long start by scanning the event array. Unlinked
			/// same-side points at the start's tick with lower ids are linked right after the
			/// start, in Property order. It then walks forward and links later same-side points,
			/// one by one or in Property order within a shared tick. It stops at a new start with
			/// the same Property. Property 11 is the left side; points above 20 are skipped for the
			/// left and below 20 for the right.
			/// </summary>
			public static void Create(Note start, FastArray<Note> notes) {
				if (null != start.LongInfo) {
					// 이미 생성됨 pass
					return;
				}

				// 롱노트 도입점(start)에서 가질 수 있는 LongInfo 만들기
				var thiz = start.LongInfo = new LongNoteInfo();
				thiz.Start = thiz.Last = start;
				var isLeft = start.Property == 11;
				var excepTick = start.Tick;
				var slideCnt = 0;
				SlideOrderBuffer tempOb;
				tempOb = new SlideOrderBuffer();
				for (var fi = start.Id - 1; 0 <= fi; fi--) {
					var prev = notes[fi];
					if (excepTick != prev.Tick) {
						if (0 < slideCnt) {
							CollectSlide(thiz, notes, slideCnt);
						}
						break;
					}
					if (prev.IsLongNote && null == prev.LongInfo) {
						if (prev.IsLongStart) {
							continue;
						}
						if (!prev.IsLongNote) {
							continue;
						}
						if (isLeft && 20 < prev.Property) {
							continue;
						}
						if (!isLeft && prev.Property < 20) {
							continue;
						}

						tempOb.Id = prev.Id;
						tempOb.Property = prev.Property;
						tempOb.Use = true;
						tempOb.BufferIdx = slideCnt;
						SlideBuffer[slideCnt++] = tempOb;
					}
				}

				var isSameFootStarted = false;

				// 같은 tick에서 같은 쪽의 새 롱노트 시작을 만나기 전까지 이어붙인다
				for (var fi = start.Id + 1; fi < notes.Count; fi++) {
					var next = notes[fi];
					if (excepTick != next.Tick) {
						if (isSameFootStarted) {
							break;
						}
						excepTick = next.Tick;
					}
					if (next.IsLongNote && null == next.LongInfo) {
						if (next.IsLongStart) {
							if (start.Property == next.Property) {
								break;
							}
						} else {
							if (isLeft && 20 < next.Property) {
								continue;
							}
							if (!isLeft && next.Property < 20) {
								continue;
							}

							// For a point at a new tick, the other same-side points at that tick
							// that follow it are gathered. With none, the point is linked alone;
							// otherwise it joins the group and all are linked in Property order. A
							// same-Property start inside the group ends the chain before the group
							// is linked.
							slideCnt = 0;
							for (var si = fi + 1; si < notes.Count; si++) {
								var slideNext = notes[si];
								if (excepTick != slideNext.Tick) {
									break;
								}
								if (slideNext.IsLongStart) {
									if (start.Property == slideNext.Property) {
										isSameFootStarted = true;
									}
									continue;
								}
								if (!slideNext.IsLongNote) {
									continue;
								}
								if (isLeft && 20 < slideNext.Property) {
									continue;
								}
								if (!isLeft && slideNext.Property < 20) {
									continue;
								}

								tempOb.Id = slideNext.Id;
								tempOb.Property = slideNext.Property;
								tempOb.Use = true;
								tempOb.BufferIdx = slideCnt;
								SlideBuffer[slideCnt++] = tempOb;
							}

							if (isSameFootStarted) {
								break;
							}

							if (0 < slideCnt) {
								tempOb.Id = next.Id;
								tempOb.Property = next.Property;
								tempOb.Use = true;
								tempOb.BufferIdx = slideCnt;
								SlideBuffer[slideCnt++] = tempOb;
								CollectSlide(thiz, notes, slideCnt);
							} else {
								thiz.Last.LongNext = next;
								next.LongPrev = thiz.Last;
								thiz.Last = next;
								next.LongInfo = thiz;
							}
						}
					}
				}

				MarkSetSlide(thiz);
			}

			/// <summary>
			/// A selection sort over the buffer: each pass links the unused entry with the smallest
			/// Property after Last. Buffered properties 23, 21 and 22 are linked as 21, 22, 23;
			/// with equal properties the first one found is taken.
			/// </summary>
			private static void CollectSlide(LongNoteInfo thiz, FastArray<Note> notes, int slideCnt) {
				var ci = slideCnt;
				SlideOrderBuffer ob;
				ob = new SlideOrderBuffer();
				for (; 0 < ci; ci--) {
					ob.Property = int.MaxValue;
					for (var j = 0; j < slideCnt; ++j) {
						if (!SlideBuffer[j].Use) {
							continue;
						}
						if (ob.Property > SlideBuffer[j].Property) {
							ob = SlideBuffer[j];
						}
					}

					var notYet = notes[ob.Id];
					thiz.Last.LongNext = notYet;
					notYet.LongPrev = thiz.Last;
					thiz.Last = notYet;
					notYet.LongInfo = thiz;
					SlideBuffer[ob.BufferIdx].Use = false;
				}
			}

			/// <summary>
			/// Flags both ends of each consecutive pair with the same tick as slide points;
			/// UpdateNoteJudgement then accepts a held touch on them without a timing check.
			/// </summary>
			private static void MarkSetSlide(LongNoteInfo thiz) {
				for (Note first = thiz.Start; first != null; first = first.LongNext) {
					if (first.LongNext != null
							&& first.Tick == first.LongNext.Tick) {
						first.IsLongSlide = true;
						first.LongNext.IsLongSlide = true;
					}
				}
			}

			/// <summary>
			/// Resets play state only; the links and the Start and Last that Create built stay in
			/// place.
			/// </summary>
			public void Clear() {
				IsMiss = IsMissEvenOnce = false;
				IsReleased = IsReleasedEvenOnce = false;
				ComboDuration = 0f;
				Current = null;
				Touch = null;
			}
		}

	#region struct 순수 데이터
		/// <summary>
		/// One sequencer event with its raw times, display-shifted Sec and Tick used to place it on
		/// screen, and calibrated SecCali and TickCali used to judge it. Long-note points link
		/// through LongPrev and LongNext and share one LongNoteInfo.
		/// </summary>
		public sealed class Note {
			public enum NOTE_TYPE {
				None = -1,
			    Default, 
				LongStart,
				Long,
			};

			public SEQ.SEQEvent Raw;
			public bool IsPlayNote;
			public bool IsFirst; // 1회 호출 체크용
			public bool IsEnd;
			public float JudgeRate; // 판정 영역 안에서의 판정값
			public int JudgeTick; // 판정된 시점의 tick
			public JUDGEMENT Judge;
			public int Id; // SEQ.SEQEvent.eventId에 대응된다
			public int ChannelId;
			public int IndexInChannel;
			public int TickOrigin;
			public int TickEndOrigin;
			public int Tick;
			public int TickEnd;
			public int TickCali;
			public int TickEndCali;
			public float SecOrigin;
			public float SecEndOrigin;
			public float Sec;
			public float SecEnd;
			public float SecCali;
			public float SecCaliEnd;
			public bool IsView; // 노트가 화면에 렌더링 되기 시작한 시점에 체크된다
			public int Duration;
			public int ObjectId;
			public int Property;
			public float PosOrigin01;
			public float Pos01;
			public float PosAccel01;
			public float PosCali01;
			public float PosCaliAccel01;
			public Vector2 Pos2d;
			public Vector2 PosCali2d;
			public Vector2 Size2d;
			public Vector2 RenderSize2d;
			public Rect Rect2d;
			public Vector2 TouchSize2d;
			public Rect TouchRect2d;
			public LongNoteInfo LongInfo;
			public Note LongPrev;
			public Note LongNext;

			public bool IsLongNote;
			public bool IsLongSlide;
			public bool IsSpecial;
			public int SpecialType = -1;
			public NOTE_TYPE NoteType;

			/// <summary>
			/// Copies the raw event. Play notes with Property 0 are taps, 11 and 21 are long
			/// starts, and any other value is a long point; other events get type None. Raw sec
			/// 10.0 with note sync 0.08 and calibration 0.1 gives Sec 10.08 and SecCali 10.1, each
			/// converted to ticks through the context.
			/// </summary>
			public unsafe Note(SEQ.SeqContext context, SEQ.SEQEvent* raw, bool isPlayNote, float noteSyncSec, float calibrationSec) {
				Raw = *raw;
				IsPlayNote = isPlayNote;
				Id = Raw.eventId;
				ChannelId = Raw.channelId;
				IndexInChannel = Raw.indexInChannel;
				SecOrigin = Raw.sec;
				SecEndOrigin = Raw.secEnd;
				Sec = Raw.sec + noteSyncSec;
				SecEnd = Raw.secEnd + noteSyncSec;
				SecCali = Raw.sec + calibrationSec;
				SecCaliEnd = Raw.secEnd + calibrationSec;
				TickOrigin = Raw.tick;
				TickEndOrigin = Raw.tickEnd;
				Tick = context.SecToTick(Sec);
				TickEnd = context.SecToTick(SecEnd);
				TickCali = context.SecToTick(SecCali);
				TickEndCali = context.SecToTick(SecCaliEnd);
				Duration = Raw.duration;
				ObjectId = Raw.objectId;
				Property = Raw.property;
				if (isPlayNote) {
					if (0 == Property) {
						NoteType = NOTE_TYPE.Default;
					} else {
						NoteType = (11 == Property || 21 == Property) ? NOTE_TYPE.LongStart : NOTE_TYPE.Long;
						IsLongNote = true;
					}
				} else {
					NoteType = NOTE_TYPE.None;
				}
				Clear();
			}

			public bool IsLongStart {
				get { return NOTE_TYPE.LongStart == NoteType; }
			}

			public bool IsLongMiddle {
				get { return NOTE_TYPE.Long == NoteType; }
			}

			/// <summary>
			/// True for the last point of a chain; it is also true for any long point whose
			/// LongNext is still null, as before Create has linked it.
			/// </summary>
			public bool IsLongEnd {
				get {
					return IsLongNote && null == LongNext;
				}
			}

			public bool IsLongCurrent {
				get { return null != LongInfo && LongInfo.Current == this; }
			}

			public bool HasLongLine {
				get {
					return IsLongNote && !IsLongEnd;
				}
			}

			public void Clear() {
				Judge = JUDGEMENT.None;
				JudgeRate = 0.0f;
				JudgeTick = 0;
				IsFirst = true;
				IsEnd = false;
				IsView = false;
				PosOrigin01 = 0;
				Pos01 = 0;
				PosAccel01 = 0;
				PosCali01 = 0;
				PosCaliAccel01 = 0;
				// Only the start clears the shared LongNoteInfo, so the chain is reset once and
				// not once per point.
				if (IsLongStart && null != LongInfo) {
					LongInfo.Clear();
				}
				IsSpecial = false;
				SpecialType = -1;
			}

			/// <summary>
			/// -1 clears the gem; ResetSpecial passes types 0 to 3.
			/// </summary>
			public void SetSpecial(int specialType) {
				IsSpecial = specialType != -1 ? true : false;
				SpecialType = specialType;
			}

			public void Resync(SEQ.SeqContext context, float noteSyncSec, float calibrationSec) {
				Sec = Raw.sec + noteSyncSec;
				SecEnd = Raw.secEnd + noteSyncSec;
				SecCali = Raw.sec + calibrationSec;
				SecCaliEnd = Raw.secEnd + calibrationSec;
				Tick = context.SecToTick(Sec);
				TickEnd = context.SecToTick(SecEnd);
				TickCali = context.SecToTick(SecCali);
				TickEndCali = context.SecToTick(SecCaliEnd);
			}

			public void SetJudgement(IngameView scene, float rate, JUDGEMENT judge, int tick)
			{
				OnJudgement(scene, rate, judge, tick);
			}
		
			/// <summary>
			/// Counts a play note only on its first real judgement, so later re-judging does not
			/// count twice. A first miss on a long note marks the chain missed, drops its touch,
			/// and misses every unjudged point, hiding the guides of visible ones; the nested calls
			/// stop there because IsMiss is already set. Current then points at this note.
			/// </summary>
			private void OnJudgement(IngameView scene, float rate, JUDGEMENT judge, int tick)
			{
				if (IsPlayNote && JUDGEMENT.None == Judge && JUDGEMENT.None != judge)
				{
					scene.JudgementCount[(int)judge]++;
				}

				JudgeRate = rate;
				Judge = judge;
				JudgeTick = tick;
				IsFirst = false;
			
				if (IsLongNote) {
					if (JUDGEMENT.Miss == judge) {
						// 이미 미스 처리된 롱노트가 아닐 경우에만
						if (!LongInfo.IsMiss) {
							LongInfo.IsMiss = true;
							LongInfo.IsMissEvenOnce = true;
							LongInfo.Touch = null;
							for (Note walker = LongInfo.Start; null != walker; walker = walker.LongNext) {
								// 판정되지 않은 롱노트 리스트의 노트를 모두 미스로 처리
								if (JUDGEMENT.None == walker.Judge) {
									walker.OnJudgement(scene, 0f, JUDGEMENT.Miss, tick);
									if (walker.IsView) {
										scene.Renderer.HideNoteGuide(walker);
									}
								}
							}
							LongInfo.Current = this;
						}
					} else {
						LongInfo.Current = this;
					}
				}
			}

			public void End() {
				IsFirst = false;
				IsEnd = true;
			}
		}

		/// <summary>
		/// Values double as array indexes for counts and rates, from Miss 0 to SuperPerfect 3; None
		/// (-1) must never be used as an index.
		/// </summary>
		public enum JUDGEMENT {
			None = -1,
			Miss = 0,
			Good,
			Perfect,
			SuperPerfect,
			MaxNum,
		};

		/// <summary>
		/// Per-channel input state that judgement reads; Clear leaves a track that was never used
		/// at None.
		/// </summary>
		public class TrackInfo {
			public enum TRACK_STATE {
				None = -1,
				Idle,			// 손 땔 경우, 이미 처리된 경우
				UseBegan,		// 손 댈 경우
				UseMoved,		// 손 드래그 할 경우
				Use,			// 그 외
				Lost,			// 인식되지 않을 경우
				End,			// 손 땔 경우(판정 처리 한 프레임만)
				UseOnetime,
			};

			public TRACK_STATE State;
			public IngameTouch Touch;

			public TrackInfo() {
				State = TRACK_STATE.None;
				Touch = null;
			}
		
			public void Clear() {
				if (State != TRACK_STATE.None) {
					State = TRACK_STATE.Idle;
				}
				Touch = null;
			}
		}

		public class IngameCard {
			public int Grade;
			public int Level;
			public int Score;
			public int Energy;
			public bool IsRaveBonusEffect;
		}

		/// <summary>
		/// Score kept as doubles. PlainScore and Score grow by the judgement score, RealScore by
		/// the rave-inclusive score, and RaveBonus holds the difference until ApplyRaveBonus banks
		/// it. AddScore reads the statics CurrentCardPointValue and CurrentRaveBonusRate, so the
		/// card and fever level at hit time decide the points.
		/// </summary>
		public class ScoreData
		{
			public double CurrentPlainScore;
			public double CurrentScore;
			public double CurrentRealScore;
			public double CurrentRaveBonus;
			public double CurrentCardBonus;
			public FastValueArray<double> MemberScores = new FastValueArray<double>(15);
			public int NoteCount;
			public double NoteCountInv;
			public int SelectedMember;
			public double SelectedDifficultyBonus;
			public int StartGradeBonus;

			public ScoreData(int noteCount, int memberCount, DIFFICULT_MODE difficulty, int startGradeBonus)
			{
				NoteCount = noteCount;
				// A noteCount of 0 makes this infinite in floating point, and every later score
				// becomes infinite as well.
				NoteCountInv = 1.0f / noteCount;
				MemberScores.Resize(memberCount);
				SelectedDifficultyBonus = DifficultyBonus[(int)difficulty];
				StartGradeBonus = startGradeBonus;
				Reset();
			}

			public enum Operator
			{
				Add,
				Minus,
				Multiply
			}

			public static double[] DifficultyBonus = new double[3]{
				DifficultyBonusEasy,
				DifficultyBonusNormal,
				DifficultyBonusHard
			};

			/// <summary>
			/// Per-note base: NoteBalanceValue spread over all notes, scaled by the card's points
			/// plus CardBalanceValue. For 500 notes and card score 50: 1/500 × 10000 × 53 = 1060.
			/// </summary>
			double CalcNoteScore()
			{
				return NoteCountInv * NoteBalanceValue * (CurrentCardPointValue + CardBalanceValue);
			}
			/// <summary>
			/// With a fever rate of 0.2 on Hard, a Perfect on a 1060 base gives 1060 × (1 + 0.2) ×
			/// 1.0 = 1272, against a judgement score of 1060, so 212 waits as rave bonus.
			/// </summary>
			double CalcRaveScore(double noteScore, JUDGEMENT judge)
			{
				return noteScore * (JudgementScoreRate[(int)judge] + CurrentRaveBonusRate) * SelectedDifficultyBonus;
			}
			double CalcJudgeScore(double noteScore, JUDGEMENT judge)
			{
				return noteScore * JudgementScoreRate[(int)judge] * SelectedDifficultyBonus;
			}

			/// <summary>
			/// Miss clears the last card bonus, and None adds nothing. For a hit, the rave share
			/// (raveScore - judgeScore) waits in CurrentRaveBonus, while the selected member gets
			/// the full rave-inclusive amount.
			/// </summary>
			public void AddScore(JUDGEMENT judge)
			{
				if (JUDGEMENT.Miss >= judge)
				{
					if (JUDGEMENT.Miss == judge)
					{
						CurrentCardBonus = 0;
					}
					return;
				}
				var noteScore = CalcNoteScore();
				var raveScore = CalcRaveScore(noteScore, judge);
				var judgeScore = CalcJudgeScore(noteScore, judge);
			
				CurrentPlainScore += judgeScore;
				CurrentScore += judgeScore;
				CurrentRealScore += raveScore;
				CurrentRaveBonus += raveScore - judgeScore;
				CurrentCardBonus = judgeScore;

				MemberScores[SelectedMember] += raveScore;
			}
		
			/** 실수 점수를 버림 연산하여 정수로 반환 
			  * @param ingameCardScore : out CurrentPlainScore
			  * @param ingameScore: out CurrentScore에 bonus가 적용된 점수
			  * @param ingameRaveBonus: out ingameScore - ingameCardScore */
			public void CalcIngameScore(out int ingameCardScore, out int ingameScore, out int ingameRaveBonus) {
				// Each value is truncated separately and the rave figure is taken as the
				// difference. PlainScore 1060.7, Score 1060.7 and RaveBonus 212.4 give 1060,
				// (int)1273.1 = 1273 and 213.
				int ics = (int)CurrentPlainScore;
				int is0 = (int)(CurrentScore + CurrentRaveBonus);
				ingameCardScore = ics;
				ingameScore = is0;
				ingameRaveBonus = ingameScore - ingameCardScore;
			}

			public void Reset()
			{
				// Every score starts from the grade bonus, while the pending rave bonus and member
				// scores start at 0.
				CurrentPlainScore = StartGradeBonus;
				CurrentScore = StartGradeBonus;
				CurrentRealScore = StartGradeBonus;
				CurrentRaveBonus = 0;
				CurrentCardBonus = 0;
				for (var i = 0; i < MemberScores.Count; i++)
				{
					MemberScores[i] = 0;
				}
			}
		
			public void NextCard(int selectedMember)
			{
				SelectedMember = selectedMember;
			}
		
			/// <summary>
			/// Adds the pending bonus to Score and copies the result into RealScore, then returns
			/// the truncated bonus for display and clears it.
			/// </summary>
			public int ApplyRaveBonus()
			{
				CurrentScore = CurrentRealScore = CurrentScore + CurrentRaveBonus;
			
				int topRaveBonus = (int)CurrentRaveBonus;
				CurrentRaveBonus = 0;

				return topRaveBonus;
			}
		}

		/// <summary>
		/// Field initialisers read the fever statics at construction, then the constructor scales
		/// the count and thresholds by noteCount / 100. 250 notes give a factor of 2.5, a count of
		/// ceil(25) = 25 and thresholds 0, 25, 30, 35, 40, 40. Bonus entries for LifeGauge and
		/// Begin are 0, so only Fever and above add rave rate.
		/// </summary>
		public class FeverTableData {
			public int FeverCount = FeverLevelEnterCount;
			public float[] FeverLevelPoint = new float[(int)FEVER.FeverMaxNum]{0.0f, FeverLevel_1_Enter, FeverLevel_2_Enter, FeverLevel_3_Enter, FeverLevel_4_Enter, FeverLevel_5_Enter};
			public double[] FeverLevelBonus = new double[(int)FEVER.FeverMaxNum]{0.0f, 0.0f, FeverLevel_1_Score, FeverLevel_2_Score, FeverLevel_3_Score, FeverLevel_4_Score};
			public FeverTableData(int noteCount) {
				var noteMulValue = (float)noteCount / BaseFeverNoteCount;
				FeverCount = (int)Mathf.Ceil(FeverCount * noteMulValue);
				for (int i = 0; i < FeverLevelPoint.Length; ++i) {
					FeverLevelPoint[i] = FeverLevelPoint[i] * noteMulValue;
				}
			}
		}

		/// <summary>
		/// Pooled per-finger state. ChannelId is the aimed channel while aimed and the lane under
		/// the finger otherwise. An AutoAimDistance of 1e9 means no aim, so any real distance
		/// compares smaller.
		/// </summary>
		public class IngameTouch {
			public Vector2 Pos;
			public int Id;
			public TouchPhase Phase;
			public int AutoAimChannelId;
			public float AutoAimDistance = 1e9f;
			public Note AutoAimNote;
			public bool IsNew;
			public int OriginChannelId;
			public int OldChannelId;
			public bool EraseMask;

			public IngameTouch() {
				Reset();
			}

			public IngameTouch(int id) {
				Reset();
				Id = id;
			}

			public int ChannelId {
				get { return IsAlreadyAutoAim ? AutoAimChannelId : OriginChannelId; }
			}

			public bool IsChannelMoved {
				get { return ChannelId != OriginChannelId; }
			}

			public bool IsAlreadyAutoAim {
				get { return -1 != AutoAimChannelId; }
			}

			public void Reset() {
				ClearAutoAim();
				OriginChannelId = OldChannelId = -1;
				IsNew = true;
			}

			public void SetAutoAim(int channelId, float distance, Note note) {
				AutoAimChannelId = channelId;
				AutoAimDistance = distance;
				AutoAimNote = note;
			}

			public void ClearAutoAim() {
				AutoAimChannelId = -1;
				AutoAimDistance = 1e9f;
				AutoAimNote = null;
			}
		}
	#endregion

		public enum DIFFICULT_MODE {
			Easy,
			Normal,
			Hard,
		};

		public enum EVENT {
			Clear,
			Leave,
			Gameover,
			Lobby,
			Retry,
			// deprecated
			DeprecatedInterface_SendLeague,
			DeprecatedInterface_ClearTutorial,
			StageForceClear,
		};

		public enum MODE {
			Unknown = -1,
			_4K = 104,
			_7K = 107,
			_13K = 113,
		}

		// NGUI
		private const int CheckFrame1_Initial = 3;
		/// <summary>
		/// Frame countdowns: Waiting lets CheckFrame1 frames pass before GameReady, and Running
		/// forces GC.Collect on each of the first CheckFrame2 frames.
		/// </summary>
		private const int CheckFrame2_Initial = 10;
		public UIRoot Root;

		public UIButton BtnPause;
		public UIButtonCode BtnPauseCode;
		public UIButtonCode BtnAutoCode;
		public UIButtonCode BtnResetCode;
		public UIButtonCode BtnClearCode;
		public UIPanel PopupPanel;
		public UICache PopupPanelObj;
		public UICache PopupPause;
		public UICache PopupPauseContinue;
		public UICache PopupGameOver;
		public ingame.IngameThemeBonus PopupThemeBonus;

		public BoxCollider BtnPauseLeaveBox;
		public UICache BtnPauseLeaveDisabled;

		public UILabel BtnPauseText;
		public UILabel BtnLeaveText;
		public UILabel BtnResumeText;

		public PriceButton BtnGameOverForceClear;
		public CommonButton BtnGameOverLobby;
		public CommonButton BtnGameOverSelectMusic;

		[HideInInspector]public bool IsUsingThemeBonus;

		public FastArray<MiniAudioCS> PreloadedIngameSfxs;
	
		/******* ingame *******/
		[HideInInspector]public FastArray<Note> Notes;
		/// <summary>
		/// BottomNotes is rebuilt every frame with unjudged notes inside the touch area, which
		/// ContainsTrack uses for aiming. LongNotes holds chains that have appeared and not yet
		/// ended.
		/// </summary>
		[HideInInspector]public CachedList<Note> BottomNotes;
		[HideInInspector]public CachedList<LongNoteInfo> LongNotes;
	
		[HideInInspector]public FastArray<Note> SingleNotes;
		[HideInInspector]public CachedList<Note> SpecialNotesBuffer;
	
		[HideInInspector]public int PlayNoteCount;
	
		/// <summary>
		/// Lowest event id still pending, handed to Sequencer.ViewEvent as its starting point.
		/// </summary>
		[HideInInspector]public int BeforePlayStartEventId;
		[HideInInspector]public SEQ.SeqContext Context;
		[HideInInspector]public SEQ.SeqSequencer Sequencer;
		[HideInInspector]public MiniAudioCS Audio;
		[HideInInspector]public string AudioUri;
		/// <summary>
		/// -1 means no music handle; Pause, Resume, Stop and UpdateAudioSync all check it first.
		/// </summary>
		[HideInInspector]public int AudioHandle;
		[HideInInspector]public bool IsAudioPlayStart;
		/// <summary>
		/// Sequencer time of the music-start note; AudioSyncSec subtracts it.
		/// </summary>
		[HideInInspector]public float AudioStartSec;
		[HideInInspector]public SEQ.SEQInfo SequenceInfo;
		[HideInInspector]public SEQ.SEQTempo Tempo;
		[HideInInspector]public int ViewDuration;
		[HideInInspector]public float ComboDivision;

		public IngameRenderer Renderer;
		public UnityEngine.Rect TouchTrackArea;
		public BoxCollider2D[] TouchTrackRects4Key;
		public BoxCollider2D[] TouchTrackRects4KeySide;
		public BoxCollider2D[] TouchTrackRects7Key;
		public BoxCollider2D[] TouchTrackRects7KeySide;
		public BoxCollider2D[] TouchTrackRects13Key;
		public BoxCollider2D[] TouchTrackRects13KeySide;
		public float[] TouchTrackCenter13Positions;
	
		[HideInInspector]public BoxCollider2D[] TouchTrackRectsSelected;
		[HideInInspector]public BoxCollider2D[] TouchTrackRectsSideSelected;
	
		[HideInInspector]public UnityEngine.Rect[] TouchTrackRects;
		[HideInInspector]public UnityEngine.Rect[] TouchTrackSideRects;
	
		[HideInInspector]public TrackInfo[] TouchTrackInfo; // [13]
		[HideInInspector]public int[] TouchTrackJudgement; // [13]
		[HideInInspector]public int TouchTrackStride;
	
		[HideInInspector]public MODE Mode;
		public UnityEngine.Transform TrackTransform;
	
		public bool IsToolVer;
		public bool IsAutoPlay;
		[HideInInspector]public bool IsTestMode;
		public DIFFICULT_MODE TestKey;

		/******* card *******/
		[HideInInspector]public FastArray<IngameCard> Cards;
		[HideInInspector]public FastValueArray<int> CardRandomList;
	
		[HideInInspector]public bool CardAnimation;
		[HideInInspector]public int CardIndexer;
		[HideInInspector]public int CardIndexerPrev;
		public bool TestCardSytemValue;
	
		/// <summary>
		/// Static score points of the front card, read by ScoreData.CalcNoteScore and replaced by
		/// SetCardInfo.
		/// </summary>
		public static int CurrentCardPointValue;
	
		/******* judgment *******/
		public int[] JudgementCount;
		// 롱노트 자동 판정 처리된 노트의 갯수
		public int LongExceptCount;
	
		[HideInInspector]public int GemNormalTouch;
		[HideInInspector]public int GemSpecialTouch;
		[HideInInspector]public int GemEve1Touch;
		[HideInInspector]public int GemEve2Touch;
		
		/// <summary>
		/// Static life state shared with the properties above; CurrentLifeGaugeCardPoint is the
		/// front card's energy, which scales the miss penalty and recovery.
		/// </summary>
		public static float CurrentLifeGauge;
		public static float CurrentLifeGaugeNormalized;
		public static int CurrentLifeGaugeCardPoint;

		/******* from SceneLoader INGAME *******/
		public IngameLoadingDatas LoadingDatas;
		public DIFFICULT_MODE Difficult;

		// backup properties
		private LongNoteInfo LongL;
		/// <summary>
		/// Chains held in this frame, at most two, filling LongL first. The next UpdateGame checks
		/// them for release and then clears them.
		/// </summary>
		private LongNoteInfo LongR;
		public float TestPlayTime;

		/// <summary>
		/// The order is used for arithmetic: +1 and -1 step through levels, LifeGauge 0 means no
		/// fever, and FeverMaxNum sizes the tables.
		/// </summary>
		public enum FEVER {
			LifeGauge = 0,
			Begin,
			Fever,
			FeverEx,
			FeverEx2,
			FeverFinal,
			FeverMaxNum,
		}

		public enum STATE {
			Waiting = 0,
			Idle,
			ReadyToStart,
			Intro,
			Running,
			Stopped,
			EndingRaveFinal,
			Ending,
		}
		public STATE State;

		public enum INGAME_SFX {
			RAVE1 = 0,
			RAVE2,
			RAVE3,
			RAVE4,
			RAVEFAIL,
			PAUSE,
			RESUMEBEEP,
			SELECT,
			CANCEL,
			GAMEOVER,
			GEMOBTAIN,
			MaxNum,
		}

		private bool IsLoaded;
		private bool IsPlayStart;

		/// <summary>
		/// Snapshot of the previous frame's sequencer values; UpdateGame compares its secPrev
		/// against these to get deltaSec.
		/// </summary>
		private int tickPrev;
		private float tickRealPrev;
		private int tickRoundPrev;
		private float secPrev;
		private float beat01Prev;
		private float measure01Prev;
		private float measurePrev;
	
		private int AudioSyncCheckFrame = 0;
		private Wait.Data PauseContinueHandle;
		private bool IsSuspended;

		/// <summary>
		/// Fake touches for auto play; an OriginChannelId of -1 marks one as free.
		/// </summary>
		private IngameTouch AutoL = new IngameTouch(10001);
		private IngameTouch AutoR = new IngameTouch(10002);
		private FastArray<Note> RenderNoteBuffer = new FastArray<Note>(1024);
		private int CheckFrame1 = CheckFrame1_Initial;
		private int CheckFrame2 = CheckFrame2_Initial;
		private int PauseContinueAudioHandle = -1;
		private int PauseContinueAudioHandleUniqueKey = -1;

		/// <summary>
		/// Compares the audio position with AudioSyncSec. A drift of 0.05 s or more must last more
		/// than 20 frames in a row before a seek, and any frame within range resets the counter.
		/// When the sequencer leads, the seek overshoots by half the gap: sequencer 10.0 s and
		/// audio 9.8 s seek to 10.1 s. When audio leads, it seeks to the sequencer time exactly.
		/// </summary>
		void UpdateAudioSync() {
			if (AudioHandle != -1) {
				var state = MiniAudioCS.GetState(AudioHandle);
				if (state == 101
						|| state == 104
						|| state == 105)
				{
					var audioSec = MiniAudioCS.GetSecTime(AudioHandle);
					var audioSyncSec = AudioSyncSec;
					if (audioSec != audioSyncSec) {
						var secDiff = audioSyncSec > audioSec ? audioSyncSec - audioSec : audioSec - audioSyncSec;
						if (0.05f <= secDiff)
						{
							AudioSyncCheckFrame++;
							// 20프레임 이상 계속 어긋날 때만 보정
							if (20 < AudioSyncCheckFrame)
							{
								AudioSyncCheckFrame = 0;
								float backupInterval = audioSyncSec > audioSec ? secDiff * 0.5f : 0;
								float seekSec = audioSyncSec + backupInterval;
								MiniAudioCS.SetSecTime(AudioHandle, seekSec);
							}
							return;
						}
					}
				}
			}
			AudioSyncCheckFrame = 0;
		}

		/// <summary>
		/// Misses every unjudged note, which updates the judgement counts without touching the
		/// gauge, then stops and runs the end sequence even in custom mode.
		/// </summary>
		public void ForceStageClear() {
			for (int i = 0; i < Notes.Count; ++i) {
				if (JUDGEMENT.None != Notes[i].Judge) {
					continue;
				}
				Notes[i].SetJudgement(this, 0f, JUDGEMENT.Miss, null == Sequencer ? 0 : Sequencer.Tick);
			}
			Stop();
			OnEnd();
		}

		/// <summary>
		/// Only a fresh press inside the pause button's rect, while the button is active, opens the
		/// pause popup.
		/// </summary>
		void ContainsGUI(IngameTouch it) {
			if (TouchPhase.Began == it.Phase && BtnPauseCode.rect.Contains(it.Pos)
					&& BtnPause.CachedGameObject.activeSelf) {
				BtnPause.PressColor(true);
				OnPauseButton();
				return;
			}
		}

		/// <summary>
		/// Does nothing while the game-over popup is showing.
		/// </summary>
		public void OnPauseButton() {
			if (PopupGameOver.gameObject.activeSelf) {
				return; // 2개 이상의 중지 팝업이 나오는 것을 방지
			}
			PlaySfx(INGAME_SFX.PAUSE);
			OpenPausePopup();
		}

		/// <summary>
		/// If the resume countdown is showing, cancels its timer and stops its beep (only when the
		/// handle still matches its unique key), then hides it. It then shows the pause popup and
		/// pauses, with UI touch enabled for the popup buttons.
		/// </summary>
		void OpenPausePopup() {
			UICamera.EnableProcessTouch = true;
			if (PopupPauseContinue.gameObject.activeSelf) {
				if (null != PauseContinueHandle) {
					Wait.Stop(PauseContinueHandle);
					PauseContinueHandle = null;
				}
				if (PauseContinueAudioHandle != -1) {
					if (0 <= MiniAudioCS.mina_is_valid(PauseContinueAudioHandle, PauseContinueAudioHandleUniqueKey)) {
						MiniAudioCS.Stop(PauseContinueAudioHandle);
					}
					PauseContinueAudioHandle = PauseContinueAudioHandleUniqueKey = -1;
				}
				PopupPauseContinue.AnimationPlayAndShow(false, true);
			}
			PopupPanelObj.gameObject.SetActive(true);
			PopupPause.gameObject.SetActive(true);
			Pause();
		}
	
		public void ShowLobbyButton()
		{
			BtnGameOverLobby.transform.ShowTransform();
			BtnGameOverForceClear.transform.HideTransform();
		}
	
		public void ShowForceClearButton()
		{
			BtnGameOverLobby.transform.HideTransform();
			BtnGameOverForceClear.transform.ShowTransform();
		}

		/// <summary>
		/// Disables the pause button, shows only the game-over popup, pauses and raises the
		/// Gameover event.
		/// </summary>
		void OnGameOver() {
			UICamera.EnableProcessTouch = true;
			BtnPause.isEnabled = false;
			PlaySfx(INGAME_SFX.GAMEOVER);
			PopupPanelObj.gameObject.SetActive(true);
			PopupGameOver.AnimationPlayAndShow(true, true);
			PopupPause.gameObject.SetActive(false);
			PopupPauseContinue.gameObject.SetActive(false);
			Pause();
		
			// Game Over
			DoEvent((int)EVENT.Gameover, null);
		}

		/// <summary>
		/// With a pending rave bonus above Begin, banks and shows it, then waits 3 s in
		/// EndingRaveFinal, where frames only render, before closing. Otherwise it closes at once.
		/// </summary>
		void OnEnd()
		{
			if (0 < Score.CurrentRaveBonus && FEVER.Begin < CurrentFeverState)
			{
				State = STATE.EndingRaveFinal;
				var topRaveBonus = Score.ApplyRaveBonus();
				Renderer.RenderTopView((int)Score.CurrentScore);
				Renderer.PlayRaveComplete(topRaveBonus);

				Renderer.HideTopRaveBonus(false);

				Wait.Active(3.0f, true, h => {
					OnClose();
				});
			}
			else
			{
				OnClose();
			}
		}

		/// <summary>
		/// Fades to black over 0.5 s and raises the Clear event when the fade finishes.
		/// </summary>
		void OnClose()
		{
			State = STATE.Ending;
			Fade.Out(Color.black, 0.5f, () => {
				DoEvent((int)EVENT.Clear, null);
			});
		}

		void OnDestroy() {
			Unload();
		}

		/// <summary>
		/// Runs once: Instance is the guard, and OnDestroy also calls this. It stops playback, then
		/// closes the sequencer, context, every sound and the music, and clears the loader data.
		/// </summary>
		public void Unload()
		{
			if (!Instance)
			{
				return;
			}
			Instance = null;
			Stop();
			if (null != Sequencer)
			{
				Sequencer.Close();
				Sequencer = null;
			}
			if (null != Context)
			{
				Context.Close();
				Context = null;
			}
			if (null != PreloadedIngameSfxs)
			{
				for (int i = 0; i < PreloadedIngameSfxs.Count; ++i)
				{
					var si = PreloadedIngameSfxs[i];
					if (null != si)
					{
						si.Close();
					}
				}
				PreloadedIngameSfxs.Clear();
				PreloadedIngameSfxs = null;
			}
			if (null != Audio)
			{
				Audio.Close();
				Audio = null;
				AudioHandle = -1;
			}
			Notes = null;
			PlayNoteCount = 0;
	
			if (null != LoadingDatas)
			{
				LoadingDatas.Clear();
			}
		}

	#region 팝업 이벤트
		/// <summary>
		/// Starts a 3-second countdown with a beep while UI touch is disabled; when it fires, the
		/// popups are hidden and the game resumes. The beep handle and key are kept so
		/// OpenPausePopup can stop it if pause is pressed during the countdown.
		/// </summary>
		public void OnClickContinue()
		{
			BtnPause.PressColor(false);
			UICamera.EnableProcessTouch = false;
			PauseContinueAudioHandle = PlaySfx(INGAME_SFX.RESUMEBEEP);
			PauseContinueAudioHandleUniqueKey = MiniAudioCS.GetUniqueKey(PauseContinueAudioHandle);
			PopupPause.gameObject.SetActive(false);
			PopupPauseContinue.AnimationPlayAndShow(true, true);
			PauseContinueHandle = Wait.Active(3f, true,
				(Wait.Data w) => {
					PauseContinueAudioHandle = PauseContinueAudioHandleUniqueKey = -1;
					PauseContinueHandle = null;
					PopupPauseContinue.AnimationPlayAndShow(false, true);
					PopupPanel.gameObject.SetActive(false);
					Resume();
				});
		}

		void OnClickLeave()
		{
			PlaySfx(INGAME_SFX.SELECT);
			DoEvent((int)EVENT.Leave, null);
		}

		void OnClickLobby()
		{
			PlaySfx(INGAME_SFX.CANCEL);
			DoEvent((int)EVENT.Lobby, null);
		}

		void OnClickRetry()
		{
			PlaySfx(INGAME_SFX.CANCEL);
			DoEvent((int)EVENT.Retry, null);
		}
	
		void OnClickForceClear()
		{
			PlaySfx(INGAME_SFX.SELECT);
			DoEvent((int)EVENT.StageForceClear, null);
		}

	#endregion

		/// <summary>Command Invoke Bind</summary>
		public void AppSuspend()
		{
			// Only a running stage reacts: custom mode pauses directly, otherwise the pause popup
			// opens unless game over is showing. IsSuspended also lets GameFireRun and the
			// music-start step pause when the app is in the background.
			IsSuspended = true;
			if (IsCustomMode)
			{
				if (State == STATE.Running)
				{
					Pause();
				}
			}
			else
			{
				if (State == STATE.Running && !PopupGameOver.gameObject.activeSelf)
				{
					OpenPausePopup();
				}
			}
		}
		
		/// <summary>Command Invoke Bind</summary>
		public void AppResume()
		{
			// In custom mode a running stage resumes at once. Otherwise it stays paused, and
			// resuming goes through the pause popup's continue button.
			IsSuspended = false;
			if (IsCustomMode)
			{
				if (State == STATE.Running)
				{
					Resume();
				}
			}
			else
			{
				if (State == STATE.Running)
				{
					Pause();
				}
			}
		}
		
		/// <summary>Command Invoke Bind</summary>
		public void GameInit()
		{
			// Returns to Waiting and restarts the CheckFrame1 countdown, so Update waits a few
			// frames before GameReady.
			State = STATE.Waiting;
			CheckFrame1 = CheckFrame1_Initial;
		}
		
		/// <summary>Command Invoke Bind</summary>
		public void GameReady()
		{
			// Frees unused assets, waits for any active fade-in, then becomes ReadyToStart; custom
			// mode waits for an outside GameStart call.
			State = STATE.Idle;
			UnityExtension.UnloadUnusedAndGC();
			if (Fade.IsActive)
			{
				Fade.In(Color.black, 1.0f, ()=>{
					State = STATE.ReadyToStart;
					if (!IsCustomMode)
					{
						GameStart();
					}
				});
			}
			else
			{
				State = STATE.ReadyToStart;
				if (!IsCustomMode)
				{
					GameStart();
				}
			}
		}
		
		/// <summary>Command Invoke Bind</summary>
		public void GameStart()
		{
			// With the theme bonus, shows its intro first, and Update's Intro state calls
			// GameFireRun once the popup closes.
			if (IsUsingThemeBonus)
			{
				State = STATE.Intro;
				PopupThemeBonus.Play();
			}
			else
			{
				GameFireRun();
			}
		}

		/// <summary>Command Invoke Bind</summary>
		public void GameFireRun()
		{
			// Test mode starts by seeking to TestPlayTime, otherwise play starts from 0. A pause
			// requested before running is then applied again: an open pause popup, or a
			// suspension. Update runs once right away so this frame renders.
			Play(IsTestMode ? TestPlayTime : 0);
			State = STATE.Running;
			CheckFrame2 = CheckFrame2_Initial;
			if (PopupPause.gameObject.activeSelf)
			{
				Pause();
			}
			else if (IsSuspended)
			{
				if (IsCustomMode)
				{
					Pause();
				}
				else
				{
					OpenPausePopup();
				}
			}
			UnityExtension.UnloadUnusedAndGC();
			Update();
		}
	
		/// <summary>Native Invoke Bind</summary>
		void Update()
		{
			// Per-frame state machine; Idle, ReadyToStart, Stopped and Ending do nothing here.
			switch (State)
			{
				case STATE.Waiting:
					if (0 < CheckFrame1)
					{
						--CheckFrame1;
					}
					else if (IsLoaded)
					{
						GameReady();
					}
					break;
				case STATE.Intro:
					if (!PopupThemeBonus.IsOpened)
					{
						GameFireRun();
					}
					UpdateEmpty();
					break;
				case STATE.Running:
					if (0 < CheckFrame2)
					{
						--CheckFrame2;
						GC.Collect();
					}
					UpdateGame();
					break;
				case STATE.EndingRaveFinal:
					UpdateEmpty();
					break;
			}
		}

	 /* called by Update()
	 */
		void UpdateGame()
		{
			// Back up current tick data
			int tickPrev = this.tickPrev;
			// These locals hide the fields, so this frame works on fresh values while this.secPrev
			// still holds last frame's time for deltaSec. They are written back at the end.
			float tickRealPrev = this.tickRealPrev;
			int tickRoundPrev = this.tickRoundPrev;
			float secPrev = this.secPrev;
			float beat01Prev = this.beat01Prev;
			float measure01Prev = this.measure01Prev;
			float measurePrev = this.measurePrev;
	
			var isPlaying = false;
		
			// Sequencer.Update returning 0 or less ends the stage: Stop, then OnEnd unless in
			// custom mode. Once in Ending the frame is skipped, while EndingRaveFinal still
			// renders.
			if (null != Sequencer) {
				isPlaying = Sequencer.IsPlaying();
				if (isPlaying) {
					var sr = 1;
					sr = Sequencer.Update();
					if (0 == sr || 0 > sr) {
						if (STATE.Ending != State && STATE.EndingRaveFinal != State) {
							Stop();
							if (!IsCustomMode) {
								OnEnd();
							}
						}
						if (STATE.Ending == State) {
							return;
						}
					}
				}
				tickPrev = Sequencer.Tick;
				tickRealPrev = (float)Sequencer.TickReal;
				tickRoundPrev = (int)(tickRealPrev + 0.5);
				secPrev = Sequencer.Sec;
				beat01Prev = Sequencer.Beat01;
				measure01Prev = Sequencer.Measure01;
				measurePrev = Sequencer.Measure;
			} else {
				float timeInSec = UnityEngine.Time.time;
				beat01Prev = timeInSec % 0.5f / 0.5f;
				measure01Prev = timeInSec % 2.0f / 2.0f;
			}
		
			Renderer.BeginRender();
			
			PreUpdateAutoAim(tickPrev, tickRealPrev, tickRoundPrev);
			UpdateInput(isPlaying, secPrev);

			// LongL and LongR were filled by last frame's UpdateViewNotes. A release this frame
			// marks the chain released and moves Current to the next point, so the rest is judged
			// as a release or a re-grab.
			if (null != LongL && null != LongL.Touch) {
				// 손땜 체크
				if (TouchPhase.Ended == LongL.Touch.Phase
						|| TouchPhase.Canceled == LongL.Touch.Phase) {
					LongL.IsReleased = LongL.IsReleasedEvenOnce = true;
					if (null != LongL.Current) {
						LongL.Current = LongL.Current.LongNext;
					}
				}
			}
			if (null != LongR && null != LongR.Touch) {
				// 손땜 체크
				if (TouchPhase.Ended == LongR.Touch.Phase
						|| TouchPhase.Canceled == LongR.Touch.Phase) {
					LongR.IsReleased = LongR.IsReleasedEvenOnce = true;
					if (null != LongR.Current) {
						LongR.Current = LongR.Current.LongNext;
					}
				}
			}
			LongL = LongR = null;

			// Zero when time did not move forward, for example while paused, so the hold combo
			// never gets negative time.
			var deltaSec = secPrev > this.secPrev ? secPrev - this.secPrev : 0;

			UpdateViewNotes(tickPrev, tickRealPrev, tickRoundPrev, secPrev, deltaSec, beat01Prev, false);
			Renderer.RenderSide(beat01Prev);
			UpdateCard(isPlaying, measurePrev, secPrev);
			Renderer.EndRender(TouchTrackInfo);
		
			UpdateAudioSync();
		
			this.tickPrev = tickPrev;
			this.tickRealPrev = tickRealPrev;
			this.tickRoundPrev = tickRoundPrev;
			this.secPrev = secPrev;
			this.beat01Prev = beat01Prev;
			this.measure01Prev = measure01Prev;
			this.measurePrev = measurePrev;		
		}

		void UpdateEmpty()
		{
			Renderer.BeginRender();
			Renderer.EndRender(TouchTrackInfo);
		}
	
		/// <summary>
		/// Asks the sequencer for events from BeforePlayStartEventId up to ViewDuration ticks ahead
		/// and handles each note. It registers long chains on first view, runs auto play, misses
		/// notes past their rear window, positions and queues visible notes, judges notes once past
		/// 0.7 of the lane, applies combo, score, gauge and effects, starts the music and ends
		/// finished notes. Ended long chains are then settled and the queue drawn. In seek mode
		/// state changes without rendering or effects.
		/// </summary>
		void UpdateViewNotes(int tick, float tickReal, int tickRound, float sec, float deltaSec, float beat01, bool isSeek)
		{
			if (null == Sequencer)
			{
				return;
			}
			float difTickRealInt = tickReal - tick;

			int endTick = ViewDuration + tick;
			float viewEndSec = ViewDuration + tickReal;

			BottomNotes.Clear();

			bool isLongTouch = false;
			bool isUseTopHudJudgement = false;
			LongL = LongR = null;
			var maxEventId = 0;
			var viewRet = Sequencer.ViewEvent(0, endTick, false, BeforePlayStartEventId);
			if (viewRet) {
				RenderNoteBuffer.Clear();
				for (int evi = 0; evi < Sequencer.ViewEventList.Count; evi++) {
					int eventId = Sequencer.ViewEventList[evi];
					if (eventId > maxEventId) {
						maxEventId = eventId;
					}
					Note note = Notes[eventId];
					// Ended notes are skipped; when one is the lowest pending id, the pointer
					// moves past it so later frames start after it.
					if (note.IsEnd) {
						if (BeforePlayStartEventId == note.Id) {
							++BeforePlayStartEventId;
						}
						continue;
					}
					bool isDisappearing = false;
					if (note.IsPlayNote) {
						if (!note.IsView) {
							// 최초 1회 오픈 체크
							note.IsView = true;
							if (note.IsLongStart) {
								LongNotes.AddLast(note.LongInfo);
							} else if (note.IsLongNote && !note.LongInfo.Start.IsView) {
								note.LongInfo.Start.IsView = true;
								LongNotes.AddLast(note.LongInfo);
							}
						}

						// 자동 연주
						if (!IsPaused) {
							if (IsAutoPlay) {
								UpdateAutoPlay(note, tick);
							}
						}
	
						if (JUDGEMENT.None == note.Judge) {
							if (note.IsLongEnd) {
								// Each note kind uses its own rear window on the calibrated time.
								// A tap at SecCali 12.0 with a 0.3 s window is missed once sec
								// passes 12.3.
								isDisappearing = sec > (note.SecCali + SEC_JUDGEMENT_REAR_LONGEND);
							} else if (note.IsLongMiddle) {
								isDisappearing = sec > (note.SecCali + SEC_JUDGEMENT_REAR_LONG);
							} else {
								isDisappearing = sec > (note.SecCali + SEC_JUDGEMENT_REAR);
							}
						}
						if (isDisappearing) {
							OnMiss(note, tick, !isSeek);
						}

						bool isLifeState = false;
						bool isFirst = false;
						// 노트 위치 갱신
						if (!isDisappearing && !isSeek) {
							Renderer.UpdateNotePosition(note, viewEndSec, ViewDuration);
							RenderNoteBuffer.Add(note);
							isFirst = note.IsFirst;
							// Judging applies only to notes not missed; for long notes only to the
							// start, the current point or the point right after it; and only once
							// PosCali01 is past 0.7.
							isLifeState = !(JUDGEMENT.Miss == note.Judge);
							if (note.IsLongNote) {
								isLifeState &= (note.IsLongStart || note.IsLongCurrent || (null != note.LongInfo.Current && note.LongInfo.Current.LongNext == note));
							}
							isLifeState &= (0.7f < note.PosCali01);
						}

						// Hit Judgement Check
						if (isLifeState) {
							int longUseSche = 0;
							JUDGEMENT oriLongJudge = note.Judge;
							if (JUDGEMENT.None == note.Judge) {
								isDisappearing = UpdateNoteJudgement(tick, sec, note);
								if (isDisappearing) {
									// A note judged this frame counts as one combo step; only hits
									// above Miss go on to the hold and gem bookkeeping.
									longUseSche = 1;
									
									if (JUDGEMENT.Miss < note.Judge) {
										if (note.IsLongNote) {
											isLongTouch = true;
										} else {
											// 일반 노트
											if (note.IsSpecial) {
												if (0 == note.SpecialType) {
													GemNormalTouch++;
												} else if (1 == note.SpecialType) {
													GemSpecialTouch++;
												} else if (2 == note.SpecialType) {
													GemEve1Touch++;
												} else if (3 == note.SpecialType) {
													GemEve2Touch++;
												}
												GemList.Add(note.SpecialType);
												var gemItem = IngameLoadingGemData.Instance.Find(note.SpecialType);
												Renderer.ShowGemUI(note.SpecialType, GemList.Count - 1, (IngameRenderer.GEM_EFFECT_TYPE)(gemItem == null ? 0 : gemItem.iconEffectType));
												PlaySfx(INGAME_SFX.GEMOBTAIN);
											}
										}
									}
								}
							} else if (note.IsLongCurrent && JUDGEMENT.Miss != note.Judge) {
								// UpdateLongTouch returns -1 when nothing is held, otherwise the
								// whole combo steps earned this frame, possibly 0. The held chain
								// takes the first free of LongL and LongR for the release check
								// next frame.
								longUseSche = UpdateLongTouch(tick, sec, deltaSec, note.LongInfo);
								isLongTouch |= -1 < longUseSche;
								if (isLongTouch) {
									if (null == LongL) {
										LongL = note.LongInfo;
									} else if (null == LongR) {
										LongR = note.LongInfo;
									}
								}
							}
							bool isBehaviorChanged = oriLongJudge != note.Judge;
							// Combo and judgement text always count for taps. For long notes they
							// count on a first or changed judgement, and otherwise only while the
							// chain has never been released or missed.
							bool isLongNoteJudgeEvenOnce = isFirst
								|| isBehaviorChanged
								|| !note.IsLongNote
								|| (!note.LongInfo.IsReleasedEvenOnce && !note.LongInfo.IsMissEvenOnce);
							// 판정 처리 완료
							if (isDisappearing || isBehaviorChanged || (0 < longUseSche && note.IsLongCurrent)) {
								if (note.NoteType != Note.NOTE_TYPE.Long) {
									Renderer.HideNoteGuide(note);
								}

								if (0 < longUseSche) {
									if (isLongNoteJudgeEvenOnce) {
										// Score is added only on a note's first judgement, below;
										// later hold steps add combo only.
										ComboCount += (uint)(0 < longUseSche ? longUseSche : 0);
										if (ComboCountMax < ComboCount) {
											ComboCountMax = ComboCount;
										}
									}
									if (isFirst) {
										Score.AddScore(note.Judge);
									}
									
									if (EnableRaveFx && FEVER.Fever <= CurrentFeverState) {
										// At least 1 is shown, so the rave counter never displays
										// 0 while in fever.
										var topRaveBonus = (uint)UnityEngine.Mathf.Max((int)Score.CurrentRaveBonus, 1);
										Renderer.SetTopRaveBonus(topRaveBonus);
									}

									if (isFirst || isBehaviorChanged || JUDGEMENT.Miss != note.Judge) {
										// Judgment Effect(Graphic Object)
										if (isLongNoteJudgeEvenOnce && EnableJudgement) {
											Renderer.RenderJudgement(note, ComboCount, isFirst);
										}
										
										if (isFirst) {
											if (EnableCardBonus) {
												Renderer.RenderCardBonus(note, (uint)Score.CurrentCardBonus);
											}

											if (EnableRaveAndGauge) {
												CalcLifeAndFeverState(note.Judge);
												Renderer.RenderFeverAndLifeGauge(CurrentFeverIndex, CurrentGaugeNormalized, false);
											}
										}

										if (JUDGEMENT.Miss != note.Judge) {
											// Judgment Effect(Particle Object)
											if (EnableCoolbomb) {
												Renderer.RenderCoolbomb(note, isFirst);
											}

											// A successful hit clears the chain's current miss
											// flag so later points can be judged again, while
											// IsMissEvenOnce stays set and keeps forcing Good.
											if (note.IsLongNote && note.LongInfo.IsMiss) {
												note.LongInfo.IsMiss = false;
											}
										}
									}

									isUseTopHudJudgement = true;
								}
							} else {
								// A note still waiting shows its guide (middle long points
								// excepted) and joins BottomNotes when it is inside the touch
								// area.
								if (JUDGEMENT.None == note.Judge) {
									if (note.NoteType != Note.NOTE_TYPE.Long) {
										if (EnableNoteGuide) {
											Renderer.RenderNoteGuide(note);
										}
									}
									if (TouchTrackArea.Contains(note.Pos2d)) {
										BottomNotes.AddLast(note);
									}
								}
							}
						}
					} else {
						isDisappearing = note.TickEnd < tick;
					}

					// The event with ObjectId 1 marks the music start. When it is reached or
					// passed by a seek, audio plays from the offset into it, so sec 5.3 with the
					// marker at 5.0 starts 0.3 s in. It is paused right away when the app is
					// suspended or a popup is open.
					if (1 == note.ObjectId && !IsAudioPlayStart && note.SecOrigin <= sec) {
						// 기점 오디오 재생
						AudioStartSec = note.SecOrigin;
						IsAudioPlayStart = true;
						if (null != Audio) {
							var offsetSec = sec - AudioStartSec;
							if (offsetSec < Audio.Info.secTimeLength) {
								AudioHandle = Audio.Play(1f, 0.5f, offsetSec, false);
								if (IsSuspended || PopupPanelObj.gameObject.activeSelf) { // 서스펜드 체크
									MiniAudioCS.Pause(AudioHandle);
								}
							}
						}
					}

					// 노트 처리 완료
					// 일반 노트
					if (!note.IsLongNote) {
						if (isDisappearing) {
							note.End();

							if (BeforePlayStartEventId == note.Id) {
								++BeforePlayStartEventId;
							}
						}
					} else if (note.IsLongEnd) { // 롱 노트
						if (JUDGEMENT.None != note.Judge) {
							// A judged last point ends after scrolling past 1.025 of the lane; an
							// unjudged one is missed and ended once past 1.5.
							if (1.025f < note.Pos01) {
								note.End();
							}
						} else {
							if (1.5f < note.Pos01) {
								OnMiss(note, tick, !isSeek);
								note.End();
							}
						}
					}
				}
			}
			// 롱노트 리스트 처리 (끝난 롱노트의 미판정 노트 자동 판정)
			LinkedListNode<LongNoteInfo> longListLast = null;
			// When a chain's last point has ended, each unjudged point is settled: Miss if the
			// chain is missed, otherwise Good at rate 0.1, counted in LongExceptCount. All points
			// are then ended and the chain removed. Until then, long lines are drawn from the
			// start up to the first point that is not visible or has no line.
			LinkedListNode<LongNoteInfo> longListWalker = LongNotes.First;
			while (null != longListWalker) {
				LongNoteInfo oneOfLongList = longListWalker.Value;
				if (null != oneOfLongList) {
					var walker = oneOfLongList.Start;
					var last = oneOfLongList.Last;
					for (; walker != null; walker = walker.LongNext) {
						if (last.IsEnd) {
							if (JUDGEMENT.None == walker.Judge) {
								if (oneOfLongList.IsMiss) {
									walker.SetJudgement(this, 0f, JUDGEMENT.Miss, tick);
								} else {
									walker.SetJudgement(this, 0.1f, JUDGEMENT.Good, tick);
									++LongExceptCount;
								}
							}
							walker.End();
		
							if (BeforePlayStartEventId == walker.Id) {
								++BeforePlayStartEventId;
							}
						} else if (walker.IsView && walker.HasLongLine) {
							if (!isSeek) {
								Renderer.RenderLongLine(walker, walker.LongNext, beat01, oneOfLongList.IsMiss);
							}
						} else {
							break;
						}
					}

					if (last.IsEnd) {
						longListLast = longListWalker;
						longListWalker = longListWalker.Next;
						LongNotes.Remove(longListLast);
					} else {
						longListWalker = longListWalker.Next;
					}
				} else {
					longListLast = longListWalker;
					longListWalker = longListWalker.Next;
					LongNotes.Remove(longListLast);
				}
			}

			// Queued notes are drawn in reverse queue order.
			for (int bi = RenderNoteBuffer.Count - 1; 0 <= bi; bi--) {
				Renderer.RenderNote(RenderNoteBuffer[bi], beat01);
			}

			if (!isSeek) {
				if (EnableCoolbombLong) {
					var longLId = (null != LongL && null != LongL.Touch) ? LongL.Touch.ChannelId : -1;
					var longRId = (null != LongR && null != LongR.Touch) ? LongR.Touch.ChannelId : -1;
					Renderer.RenderLongCoolbomb(isLongTouch, longLId, longRId);
				}

				// Score
				if (isUseTopHudJudgement && EnableTopScore) {
					Renderer.RenderTopView((int)Score.CurrentScore);
				}
			}
		}

		/* Required sec, noteSec. */
		bool UpdateNoteJudgement(int tick, float sec, Note note) {
			// Decides whether the track state counts as touching the note, then grades it. Taps
			// need a fresh UseBegan, and long starts also accept UseMoved for sliding in. Long
			// points get nothing after a chain miss. After a release they need a renewed hold, or,
			// for the last point, a release early enough. While held or Lost, slide points and
			// unjudged points qualify. Only one judgement per channel per frame.
			bool isTouchIn = false;

			TrackInfo trackInfo = TouchTrackInfo[note.ChannelId];
			IngameTouch ingameTouch = null;
			switch (note.NoteType) {
				case Note.NOTE_TYPE.Default :
				default : {
					isTouchIn = TrackInfo.TRACK_STATE.UseBegan == trackInfo.State;
					ingameTouch = trackInfo.Touch;
					break;
				}
				case Note.NOTE_TYPE.LongStart : {
					isTouchIn = trackInfo.State == TrackInfo.TRACK_STATE.UseBegan
						|| TrackInfo.TRACK_STATE.UseMoved == trackInfo.State;
					ingameTouch = trackInfo.Touch;
					break;
				}
				case Note.NOTE_TYPE.Long : {
					if (note.LongInfo.IsMiss) {
						isTouchIn = false;
						ingameTouch = trackInfo.Touch;
					} else if (note.LongInfo.IsReleased) {
						if (JUDGEMENT.None == note.Judge) {
							if (TrackInfo.TRACK_STATE.End == trackInfo.State) {
								if (note.IsLongEnd) {
									// Releasing up to 0.3 × 0.75 = 0.225 s before the last point's
									// calibrated time counts as touching it.
									isTouchIn = (SEC_JUDGEMENT_FRONT_LONGEND * 0.75f) >= note.SecCali - sec; // Early range 체크
								}
							} else {
								isTouchIn = trackInfo.State == TrackInfo.TRACK_STATE.UseBegan
									|| TrackInfo.TRACK_STATE.UseMoved == trackInfo.State
									|| TrackInfo.TRACK_STATE.Use == trackInfo.State;
							}
						}
						ingameTouch = trackInfo.Touch;
					} else if (trackInfo.State == TrackInfo.TRACK_STATE.UseBegan
							|| TrackInfo.TRACK_STATE.UseMoved == trackInfo.State
							|| TrackInfo.TRACK_STATE.Use == trackInfo.State
							|| TrackInfo.TRACK_STATE.Lost == trackInfo.State) {
						// Slide points qualify from the hold alone, and the rate computed below
						// still has to be above 0.
						if (note.IsLongSlide) {
							isTouchIn = true;
						} else if (JUDGEMENT.None == note.Judge) {
							isTouchIn = ((note.SecCali - SEC_JUDGEMENT_FRONT_LONG <= sec)
									|| note.SecCali + SEC_JUDGEMENT_REAR_LONG >= note.SecCali);
						} else {
							isTouchIn |= ((note.SecCali) >= sec);
						}
						ingameTouch = trackInfo.Touch;
					}
					break;
				}
			}
		
			// 판정
			if (isTouchIn && 0 == TouchTrackJudgement[note.ChannelId]) { // 다중판정 방지
				bool forceGoodLongEndUse = false;
				// The rate uses the window for the note's kind: the last point, middle points, or
				// the tap window for taps and starts.
				float touchedRate = note.IsLongEnd ? GetRateLongEnd(sec, note.SecCali) : note.IsLongMiddle ? GetRateLong(sec, note.SecCali) : GetRate(sec, note.SecCali);
				if (0 < touchedRate) {
					// While held cleanly, middle and slide points take the previous point's rate.
					// After any earlier miss or release they are forced to Good at 0.1. A release
					// (End) on a long point marks the chain released and also grades 0.1, which
					// falls in the Good range.
					if (note.NoteType == Note.NOTE_TYPE.Long || note.IsLongSlide) {
						if (TrackInfo.TRACK_STATE.End != trackInfo.State) {
							if (note.LongInfo.IsMissEvenOnce || note.LongInfo.IsReleasedEvenOnce) {
								touchedRate = 0.1f;
								forceGoodLongEndUse = true;
							} else if (null != note.LongPrev) {
								touchedRate = note.LongPrev.JudgeRate;
							}

							note.LongInfo.IsReleased = false;
						} else {
							note.LongInfo.IsReleased = note.LongInfo.IsReleasedEvenOnce = true;
							touchedRate = 0.1f;
						}
					}
				}
	
				if (0 < touchedRate) {
					JUDGEMENT judge = forceGoodLongEndUse ? JUDGEMENT.Good : CheckJudgementByTiming(touchedRate);
					if (JUDGEMENT.None != judge) {
						if (note.IsLongNote) {
							note.LongInfo.Touch = ingameTouch;
						}
						
						TouchTrackJudgement[note.ChannelId] = 1;
						// Middle points copy the previous point's judgement, or become Good after
						// an earlier miss or release. Other Perfect hits become SuperPerfect with
						// rate 1 when the touch is within 31.8 units of the lane centre.
						if (note.IsLongMiddle && null != note.LongPrev) {
							if (!forceGoodLongEndUse && JUDGEMENT.None != note.LongPrev.Judge) {
								judge = note.LongPrev.Judge;
							} else if (JUDGEMENT.Good != judge) {
								judge = JUDGEMENT.Good;
								touchedRate = 0.1f;
								forceGoodLongEndUse = true;
							}
						} else if (JUDGEMENT.Perfect == judge && CheckJudgementByPosition(note.ChannelId, trackInfo)) {
							judge = JUDGEMENT.SuperPerfect;
							touchedRate = 1.0f;
						}
						note.SetJudgement(this, touchedRate, judge, tick);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The chain counts as held if any pooled touch sits on a channel in Use, UseBegan or
		/// UseMoved, not necessarily the chain's own lane. Held time builds in ComboDivision units,
		/// and whole units are paid out once the total passes 1, keeping the fraction. With
		/// ComboDivision 0.0833 s and 0.2 s since the last frame, 2.4 units accrue, 2 are returned
		/// and 0.4 kept.
		/// </summary>
		int UpdateLongTouch(int tick, float sec, float deltaSec, LongNoteInfo longInfo) {
			int touchInUseSche = 0;
			bool isTouchIn = false;
			for (int i = 0, cnt = Touches.Count; i < cnt; i++) {
				int ch = Touches[i].ChannelId;
				if (0 <= ch && ch < TouchTrackInfo.Length) {
					var state = TouchTrackInfo[ch].State;
					if (TrackInfo.TRACK_STATE.Use == state
							|| TrackInfo.TRACK_STATE.UseBegan == state || TrackInfo.TRACK_STATE.UseMoved == state) {
						isTouchIn = true;
						break;
					}
				}
			}
			if (isTouchIn) {
				longInfo.ComboDuration += deltaSec / ComboDivision;
				if (1f < longInfo.ComboDuration) {
					touchInUseSche = (int)longInfo.ComboDuration;
					longInfo.ComboDuration -= touchInUseSche;
				}
			}
			return isTouchIn ? touchInUseSche : -1;
		}

		/// <summary>
		/// When an unjudged note's tick is reached, takes a free auto touch, places it at the
		/// 13-key lane rect and sets the track to UseBegan, so judgement in the same loop pass sees
		/// a fresh press. With both auto touches taken, further notes wait for the next frame, when
		/// UpdateInput frees them.
		/// </summary>
		void UpdateAutoPlay(Note note, int tick) {
			var isTouchIn = false;
			TrackInfo.TRACK_STATE state = TrackInfo.TRACK_STATE.UseBegan;
			switch (note.NoteType)
			{
				case Note.NOTE_TYPE.Default:
					if (JUDGEMENT.None == note.Judge && note.Tick <= tick) {
						isTouchIn = true;
						state = TrackInfo.TRACK_STATE.UseBegan;
					}
					break;
				case Note.NOTE_TYPE.LongStart:
				case Note.NOTE_TYPE.Long:
					if (JUDGEMENT.None == note.Judge && note.Tick <= tick) {
						isTouchIn = true;
						state = TrackInfo.TRACK_STATE.UseBegan;
					}
					break;

			}

			if (isTouchIn) {
				IngameTouch touch = (-1 == AutoL.OriginChannelId) ? AutoL : ((-1 == AutoR.OriginChannelId) ? AutoR : null);
				if (null != touch) {
					int cui = note.ChannelId;
					touch.OriginChannelId = cui;
					touch.Phase = (state == TrackInfo.TRACK_STATE.UseBegan) ? TouchPhase.Began : TouchPhase.Moved;
					touch.Pos = TouchTrackRects13Key[cui].transform.localPosition;
					TouchTrackInfo[cui].State = state;
					TouchTrackInfo[cui].Touch = touch;
				}
			}
		}

		/// <summary>
		/// Cards rotate every 4 measures, so measure 9.5 gives indexer 2. A change loads the new
		/// front card's points and starts the change animation; once the renderer reports it done,
		/// images are reset to the new front, rear and temp cards.
		/// </summary>
		void UpdateCard(bool isPlaying, float measure, float sec)
		{
			if (!EnableCardAction || !EnableCardChange) {
				return;
			}
			
			if (null != Cards)
			{
				if (CardAnimation && Renderer.IsPlayCardChangeEnd()) {
					CardAnimation = false;
					ResetCardImage();
				}
				if (isPlaying) {
					CardIndexer = (int)(measure / 4);
					if (CardIndexerPrev != CardIndexer)
					{
						// Change center panel image effect
						CardIndexerPrev = CardIndexer;
						CardAnimation = true;

						SetCardInfo();

						Renderer.PlayCardChange();
					}
				}
			}
		}

		/// <summary>
		/// Missing cards are passed to the renderer as grade and level -1.
		/// </summary>
		void ResetCardImage()
		{
			int contextFrontCard = CardFrontIndex;
			int contextRearCard = CardRearIndex;
			int contextTempCard = CardTempIndex;
			IngameCard frontCard = Cards[contextFrontCard];
			IngameCard rearCard = Cards[contextRearCard];
			IngameCard tempCard = Cards[contextTempCard];
			int frontGrade = null != frontCard ? frontCard.Grade : -1;
			int rearGrade = null != rearCard ? rearCard.Grade : -1;
			int tempGrade = null != tempCard ? tempCard.Grade : -1;
			int frontLevel = null != frontCard ? frontCard.Level : -1;
			int rearLevel = null != rearCard ? rearCard.Level : -1;
			int tempLevel = null != tempCard ? tempCard.Level : -1;

			Renderer.ResetCardImage(contextFrontCard, frontGrade, frontLevel, contextRearCard, rearGrade, rearLevel, contextTempCard, tempGrade, tempLevel);
		}

		/// <summary>
		/// Pushes the front card's score and energy into the statics that ScoreData and the life
		/// gauge read, and credits that card index as the scoring member. A missing card counts as
		/// tier -1 with zero points.
		/// </summary>
		void SetCardInfo()
		{
			int context = CardFrontIndex;
			IngameCard card = Cards[context];
			int grade = null != card ? card.Grade : -1;
			CurrentCardTier = grade;
			
			int cardTier = grade;
			Score.NextCard(CardFrontIndex);
			if (null != card)
			{
				CurrentCardPointValue = card.Score;
				CurrentLifeGaugeCardPoint = card.Energy;
			}
			else
			{
				CurrentCardPointValue = 0;
				CurrentLifeGaugeCardPoint = 0;
			}

			// Card Tier
			if (EnableCardAction)
			{
				Renderer.SetCardTierColor(cardTier);
			}

			// Score
			if (EnableTopScore)
			{
				Renderer.RenderTopView((int)Score.CurrentScore);
			}
		}
	#region util
		/// <summary>
		/// Fatal messages are written with Unity's warning log level.
		/// </summary>
		public static void WriteFatalLog(string log) {
			UnityEngine.Debug.LogWarning(log);
		}

		static void SetupFatalLog() {
		}
	#endregion
	#region Event handling
		/// <summary>
		/// JudgementCount is allocated even for a disabled component; the touch pool, the per-track
		/// arrays and the judgement-indexed rate tables are set up only when enabled. The TrackInfo
		/// objects themselves are created in Start.
		/// </summary>
		protected void Awake()
		{
			BtnPause.CachedGameObject.SetActive(!IsSyncMode);
			BtnPauseLeaveDisabled.gameObject.SetActive(IsTutorialPlay);
			SetupFatalLog();
			JudgementCount = new int[(int)JUDGEMENT.MaxNum];

			if (!enabled)
			{
				return;
			}
			Touches = new FixedPool<IngameTouch>(16, 16,
				p => new IngameTouch());

			TouchTrackInfo = new TrackInfo[TRACK_MAX_NUM];
			TouchTrackJudgement = new int[TRACK_MAX_NUM];

			JudgementScoreRate[(int)JUDGEMENT.Miss] = JudgementScoreMiss;
			JudgementScoreRate[(int)JUDGEMENT.Good] = JudgementScoreGood;
			JudgementScoreRate[(int)JUDGEMENT.Perfect] = JudgementScorePerfect;
			JudgementScoreRate[(int)JUDGEMENT.SuperPerfect] = JudgementScoreSuperPerfect;
			
			JudgementLifeRate[(int)JUDGEMENT.Miss] = 0;
			JudgementLifeRate[(int)JUDGEMENT.Good] = JudgementLifeGood;
			JudgementLifeRate[(int)JUDGEMENT.Perfect] = JudgementLifePerfect;
			JudgementLifeRate[(int)JUDGEMENT.SuperPerfect] = JudgementLifeSuperPerfect;
		}

		/// <summary>
		/// Registers the singleton, enters Waiting, creates the 13 TrackInfo objects and rebuilds
		/// the four popups hidden. In test mode it loads at once instead of waiting for the scene
		/// loader.
		/// </summary>
		void Start()
		{
			Instance = this;
			GameInit();

			for (var i = 0; i < TRACK_MAX_NUM; ++i)
			{
				TouchTrackInfo[i] = new TrackInfo();
				TouchTrackJudgement[i] = 0;
			}

			// 팝업 1-타이틀
			PopupPanelObj.Rebuild(PopupPanelObj.gameObject, false);
			// 팝업 2-중지
			PopupPause.Rebuild(PopupPause.gameObject, false);
			// 팝업 3-재개 대기
			PopupPauseContinue.Rebuild(PopupPauseContinue.gameObject, false);
			// 팝업 4-게임오버
			PopupGameOver.Rebuild(PopupGameOver.gameObject, false);

			if (IsTestMode)
			{
				Load();
			}
		}
	#endregion
	}
}
