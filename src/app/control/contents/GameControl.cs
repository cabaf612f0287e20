/*
 * Holds the game session's shared static state and the rules built on it. That state is the chosen
 * music, difficulty and hidden game, the owned chapter rewards and one play's Results. Server
 * calls go through Game with callbacks that report Ok or Except, and play outcomes flow from
 * Results into star counts, into local Storage records and into UserControl.Stars. Unlock checks
 * for chapters and music read those stored records and star totals. Callers are expected to run
 * Open and Update before the chapter reward calls, and OpenResults before gameplay fills Results
 * and CompleteStage submits them.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.model.account.based;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.storage;
using UnityEngine;
using com.quaretra.superstar.client.model.asset;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.app.control.based;
using m = com.quaretra.superstar.client;

namespace com.quaretra.superstar.app.control.contents {

	public static class GameControl {
		
		#region [CLASS变量及方法]
		const string CLASSNAME = "GameControl";
		
		#endregion

		#region [use main]

		// 微调用
		public static int RPBonusRevision = 9000;
		
		// 音乐奖金
		public static int RPBonus = 275;
		
		// 难度奖金
		// EASY
		public static int RPBonusEasy = 30;
		// NOMAL
		public static int RPBonusNormal = 75;
		// HARD
		public static int RPBonusHard = 150;

		public static int Star1_Exp = 100;
		public static int Star2_Exp = 150;
		public static int Star3_Exp = 200;
		public static int ExpEventRatio = 1;
		
		/// <summary>
		/// Set by Open and cleared by Close; Close uses it to decide whether session state needs
		/// clearing.
		/// </summary>
		public static bool IsOpened {
			get;
			private set;
		}

		/// <summary>
		/// Calling Close first drops the chapter reward set and hidden game left from an earlier
		/// session before the session is marked open again.
		/// </summary>
		public static void Open ()
		{
			Close ();
			IsOpened = true;
		}

		public static void Close ()
		{
			// When the session is not open, nothing is cleared, so a hidden game selected before
			// Open survives until Open runs.
			if (IsOpened) {
				IsOpened = false;
				OwnChapterRewards = null;
				SelectedHiddenGame = null;
			}
		}
		
		/// <summary>
		/// Stored in Unity PlayerPrefs directly, so it is device-wide, unlike the difficulty which
		/// goes through UserControl.Prefs.
		/// </summary>
		public static int PlayCount {
			get { return PlayerPrefs.GetInt ("Once_PlayCount", 0); }
			set { PlayerPrefs.SetInt ("Once_PlayCount", value); }
		}
		
		public static long PlayTime {
			// PlayerPrefs has no 64-bit setter, so the value round-trips as a string; a missing or
			// empty entry reads as 0, while a non-numeric one makes long.Parse throw.
			get { string timeString = PlayerPrefs.GetString ("Once_PlayTime", null);
				return string.IsNullOrEmpty (timeString) ? 0 : long.Parse (timeString); }
			set { PlayerPrefs.SetString ("Once_PlayTime", value.ToString ()); }
		}
		
		public static Difficult SelectedDifficult {
			get {
				// A hidden game with a forced difficulty overrides the saved choice; the setter
				// still writes only the saved pref, which becomes visible again once the hidden
				// game is cleared.
				if (SelectedHiddenGame != null && SelectedHiddenGame.ForceDifficult.HasValue) {
					return SelectedHiddenGame.ForceDifficult.Value;
				}
				// The saved value defaults to EASY when nothing was stored.
				return (Difficult)UserControl.Prefs.GetInt ("cfg_dif", (int)Difficult.EASY);
			}
			set { UserControl.Prefs.SetInt ("cfg_dif", (int)value, false); }
		}
		
		/// <summary>
		/// Non-null switches both SelectedMusicCode and, when ForceDifficult is set,
		/// SelectedDifficult to the hidden game's values; Close resets it to null.
		/// </summary>
		public static HiddenGameControl.Data SelectedHiddenGame {
			get;
			set;
		}
		
		public static string IngameAnalyticsCategory {
			get {
				var md = SelectedMusic;
				return (md != null && md.IsHidden) ? "HiddenPlay" : "Play";
			}
		}

		private static short SelectedMusicCode_;

		public static short SelectedMusicCode {
			get {
				// The hidden game's music takes precedence; the value assigned through the setter
				// is kept in the backing field and returns once the hidden game is null.
				if (SelectedHiddenGame != null) {
					return SelectedHiddenGame.MusicCode;
				}
				return SelectedMusicCode_;
			}
			set { SelectedMusicCode_ = value; }
		}
		
		public static MusicControl.Data SelectedMusic {
			// Looked up again on every read, so it follows changes to SelectedHiddenGame and
			// SelectedMusicCode immediately.
			get { return MusicControl.GetData (SelectedMusicCode); }
		}
		
		public static bool IsSkipTitleLoading;
		
		public static int StarCountAll {
			get { return UserControl.Stars; }
		}
		
		#endregion

		#region [use online]

		/// <summary>
		/// Stays null until Update runs and is set back to null by Close; while null,
		/// IsAlreadyOwnChapterReward reports every chapter as not owned.
		/// </summary>
		private static HashSet<short> OwnChapterRewards;

		public enum UPDATE_RESULT {
			Ok,
			Except,
		}

		/// <summary>
		/// Replaces the set with an empty one, then chains two requests: stage status first, then
		/// chapter reward status. Only when both succeed are the owned chapter codes added and Ok
		/// reported. A failure at either step reports Except and leaves the set empty.
		/// </summary>
		public static void Update (Action<UPDATE_RESULT> callback)
		{
			OwnChapterRewards = new HashSet<short> ();
			Game.getStageStatus (h1 => {
				if (h1.isSucceed) {

					Game.getChapterRewardStatus ((h2, ownLists) => {
						if (h2.isSucceed) {
							// 서버에서 받아온 목록을 ownedList 객체에 추가함
							foreach (var item in ownLists)
								OwnChapterRewards.Add (item);

							if (callback != null)
								callback (UPDATE_RESULT.Ok);
						} else {
							if (callback != null)
								callback (UPDATE_RESULT.Except);
						}
					});
				} else {
					if (callback != null)
						callback (UPDATE_RESULT.Except);
				}
			});
		}
		
		public static bool IsAlreadyOwnChapterReward (short chapterCode)
		{
			// Null means Update has not run in this session or Close has cleared it.
			if (OwnChapterRewards == null) {
				return false;
			}
			return OwnChapterRewards.Contains (chapterCode);
		}
		
		public enum CHAPTER_REWARD_RESULT {
			Ok,
			Except,
		}
		
		/// <summary>
		/// Update must have created OwnChapterRewards before this call succeeds, because the
		/// success path adds the chapter to it directly. After that, IsAlreadyOwnChapterReward
		/// returns true for the chapter without another Update. The server's item list is converted
		/// by ProvideControl.CreateList; on failure the callback gets null instead of a list.
		/// </summary>
		public static void GetChapterReward (short chapterCode, Action<CHAPTER_REWARD_RESULT, List<ProvideControl.Provide>> callback)
		{
			
			Game.chapterOpenReward ((handle, list) => {
				if (handle.isSucceed) {
					
					OwnChapterRewards.Add (chapterCode);
					
					var ps = ProvideControl.CreateList (list);
					
					if (callback != null) {
						callback (CHAPTER_REWARD_RESULT.Ok, ps);
					}
				} else {
					if (callback != null) {
						callback (CHAPTER_REWARD_RESULT.Except, null);
					}
				}
			}, chapterCode);

		
		}
		
		public enum MUSIC_RANKING_RESULT {
			Ok,
			Except,
		}
		
		/// <summary>
		/// Forwards the server's rank object unchanged on success and null on failure; a null
		/// callback is allowed.
		/// </summary>
		public static void GetMusicRanking (short musicCode, Action<MUSIC_RANKING_RESULT, m.model.account.MusicRank> callback)
		{
			Game.getMusicRanking ((h, rank) => {
				if (h.isSucceed) {
					if (callback != null) {
						callback (MUSIC_RANKING_RESULT.Ok, rank);
					}
				} else {
					if (callback != null) {
						callback (MUSIC_RANKING_RESULT.Except, null);
					}
				}
			}, musicCode);
			
		}

		public static m.model.account.Record GetRecord(short musicCode)
		{
			// Reads the locally stored play record for the music code; null means the music has no
			// record, which the star helpers count as zero stars and the unlock checks treat as
			// locked.
			return m.storage.Storage<short, m.model.account.Record>.Find(musicCode);
		}
		
		#endregion
		
		/// <summary>
		/// Ties one score value to the music, artist and card it belongs to; Results keeps two
		/// lists of these.
		/// </summary>
		public class CardScore
		{
			public int Score;
			public MusicControl.Data MusicData;
			public ArtistControl.Data ArtistData;
			public InventoryControl.CardItem CardItem;
			
			public CardScore (int score, MusicControl.Data md, ArtistControl.Data ad, InventoryControl.CardItem ci)
			{
				Score = score;
				MusicData = md;
				ArtistData = ad;
				CardItem = ci;
			}
		}
		
		/// <summary>
		/// One play's outcome: counts and scores are filled by gameplay code, read by
		/// CalcMusicStarCount and CompleteStage, and written to prefs as JSON by SaveResults.
		/// </summary>
		public class Results
		{
			public bool IsStageClear;
			public bool IsForceClear;
			public int MissCount;
			public int GoodCount;
			public int PerfectCount;
			public int SPerfectCount;
			public int NoneCount;
			public int LongExceptCount;
			public int NoteCount;
			public int IngameScore;
			public int LevelBonusScore;
			public int MusicStatScore;
			public int TotalScore;
			public int MaxCombo;
			public int GemNormal;
			public int GemSpecial;
			public int GemEvent1;
			public short GemEvent1Code = -1;
			public int GemEvent2;
			public short GemEvent2Code = -1;
			public InventoryControl.CardItem LeaderCard;
			public List<CardScore> CardScoresWithScore = new List<CardScore> (32);
			public List<CardScore> CardScoresWithExistsCard = new List<CardScore> (32);
			public List<StarAchieveType> StarTypes = new List<StarAchieveType> (32);
			public int StarCount;
			
			public int GameMoney;
			public int GameMoneyLevelBonus;
			
			public bool IsNewRecord;
			
			public int AddExp;
			public int AddExpTotal;
			public short LevelNext;
			
			public bool IsMissionCompleted;
		
		
		}
		
		#region [use main]
		
		/// <summary>
		/// Maps a stored record to a star count; GetRecordStarCount matches this signature and can
		/// be passed to ExtractStarCount.
		/// </summary>
		public delegate short GetStarCallback (Record record);
		
		#endregion
		
		/// <summary>
		/// Clears StarTypes, then tests every star condition the music defines for the difficulty
		/// and appends each one met. Example: conditions CLEAR, COMBO 100 and MISS 0 with a cleared
		/// stage, MaxCombo 120 and 2 misses give StarTypes [CLEAR, COMBO] and a return of 2.
		/// Without star data it returns 0 with StarTypes empty.
		/// </summary>
		public static int CalcMusicStarCount (MusicControl.Data md, Results result, Difficult difficult)
		{
			var stars = 0;
			result.StarTypes.Clear ();

			var sts = md.GetStarDatas (difficult);

			if (sts != null) {
				for (int i = 0; i < sts.Length; ++i) {
					var st = sts [i];
					if (IsStarAcquired (st, result)) {
						result.StarTypes.Add (st.Condition);
						++stars;
					}
				}
			}

			return stars;
		}
		
		#region [use main]
		
		public static bool IsStarAcquired (MusicControl.Data.StarAcquireData sad, Results result)
		{
			// A forced clear can earn only the CLEAR star; every other condition falls through to
			// false.
			if (result.IsForceClear) {
				if (sad.Condition == StarAchieveType.CLEAR) {
					
					return result.IsStageClear;
				}
			} else {
				switch (sad.Condition) {
				case StarAchieveType.CLEAR: {
						return result.IsStageClear;
					}
				case StarAchieveType.COMBO: {
						return result.MaxCombo >= sad.Value;
					}
				case StarAchieveType.SCORE: {
						return result.TotalScore >= sad.Value;
					}

				case StarAchieveType.MISS: {
						// A Value of 0 means no misses are allowed; otherwise the count must be
						// strictly below Value, so Value 3 accepts 0 to 2 misses.
						if(sad.Value == 0) 
							return result.MissCount <= sad.Value;
						else
							return result.MissCount < sad.Value;
					}
				case StarAchieveType.GOOD: {
						// Strictly below Value, so Value 1 means no GOOD hits at all.
						return result.GoodCount < sad.Value;
					}

				case StarAchieveType.PERFECT: {
						// S-perfect hits also count toward the PERFECT threshold. Example: 40
						// perfect plus 70 S-perfect meets Value 100.
						return ((result.SPerfectCount + result.PerfectCount) >= sad.Value);
					}
				case StarAchieveType.SPERFECT: {
						return result.SPerfectCount >= sad.Value;
					}
				}
			}

			// Condition types not handled above yield false.
			return false;
		}
		
		#endregion

		#region [업적 보상]
		
		/// <summary>
		/// Maps a grade to 1 to 3 stars regardless of difficulty; any other grade value yields 0.
		/// </summary>
		public static int ParseStar (ScoreGrade grade)
		{
			switch (grade) {
			case ScoreGrade.EASY_ONE_STAR:
			case ScoreGrade.NORMAL_ONE_STAR:
			case ScoreGrade.HARD_ONE_STAR:
				return 1;
			case ScoreGrade.EASY_TWO_STAR:
			case ScoreGrade.NORMAL_TWO_STAR:
			case ScoreGrade.HARD_TWO_STAR:
				return 2;
			case ScoreGrade.EASY_THREE_STAR:
			case ScoreGrade.NORMAL_THREE_STAR:
			case ScoreGrade.HARD_THREE_STAR:	
				return 3;
				default:
				return 0;
			}
			
		}
		
		public static int GetMusicStarCount_Easy (short musicCode)
		{
			// Returns 0 when the music has no record or no EASY grade; the NORMAL and HARD
			// variants below follow the same rule.
			var record = GetRecord (musicCode);
			if (record != null) {
				if (record.easyScoreGrade.HasValue)
					return ParseStar (record.easyScoreGrade.Value);
			}
			
			return 0;
		}
		
		public static int GetMusicStarCount_Normal (short musicCode)
		{
			var record = GetRecord (musicCode);
			if (record != null) {
				if (record.normalScoreGrade.HasValue)
					return ParseStar (record.normalScoreGrade.Value);
			}
			
			return 0;
		}
		
		public static int GetMusicStarCount_Hard (short musicCode)
		{
			var record = GetRecord (musicCode);
			if (record != null) {
				if (record.hardScoreGrade.HasValue)
					return ParseStar (record.hardScoreGrade.Value);
			}
			
			return 0;
		}
		
		/// <summary>
		/// Dispatches to the per-difficulty reader; an unrecognised difficulty yields 0.
		/// </summary>
		public static int GetMusicStarCount(short musicCode, Difficult difficult)
		{
			switch(difficult)
			{
			case Difficult.EASY: {
					return GetMusicStarCount_Easy (musicCode);
				}
			case Difficult.NORMAL: {
					return GetMusicStarCount_Normal (musicCode);
				}
			case Difficult.HARD: {
					return GetMusicStarCount_Hard (musicCode);
				}
			}
			
			return 0;
		}
		#region [use main]
		/// <summary>
		/// Inverse of ParseStar for one difficulty, e.g. 2 stars on NORMAL gives NORMAL_TWO_STAR. A
		/// star count outside 1 to 3, or an unhandled difficulty, returns null, so a zero-star play
		/// produces no grade.
		/// </summary>
		public static ScoreGrade? ToScoreGrade(int starCount, Difficult difficult)
		{
			switch(difficult)
			{
			case Difficult.EASY: {
					switch(starCount)
					{
					case 1: {
							return ScoreGrade.EASY_ONE_STAR;
							
						}
					case 2: {
							return ScoreGrade.EASY_TWO_STAR;
							
						}
					case 3: {
							return ScoreGrade.EASY_THREE_STAR;
							
						}
					default: {
							break;
						}
					}
					
				}
				break;
			case Difficult.NORMAL: {
					switch(starCount)
					{
					case 1: {
							return ScoreGrade.NORMAL_ONE_STAR;
							
						}
					case 2: {
							return ScoreGrade.NORMAL_TWO_STAR;
							
						}
					case 3: {
							return ScoreGrade.NORMAL_THREE_STAR;
							
						}
					default: {
							break;
						}
					}
				}
				break;
			case Difficult.HARD: {
					switch(starCount)
					{
					case 1: {
							return ScoreGrade.HARD_ONE_STAR;
							
						}
					case 2: {
							return ScoreGrade.HARD_TWO_STAR;
							
						}
					case 3: {
							return ScoreGrade.HARD_THREE_STAR;
							
						}
					default: {
							break;
						}
					}
				}
				break;
			}
			
			
			
			return null;
		}
		#endregion
		
		
		/// <summary>
		/// Sums the callback over each music code that has a stored record; codes without a record
		/// add nothing. The total is accumulated in a short.
		/// </summary>
		public static short ExtractStarCount (List<short> musicCodes, GetStarCallback callback)
		{
			short starCount = 0;
			
			for (int i = 0; i < musicCodes.Count; ++i) {
				
				var musicCode = musicCodes [i];
				
				var record = GetRecord (musicCode);
				
				if (record != null) {
					starCount += callback (record);
				}
			}
			
			return starCount;
		}
		
		/// <summary>
		/// Same summation as the list overload, but it reads each music's Code from the data array.
		/// </summary>
		public static short ExtractStarCount (FastArray<MusicControl.Data> musics, GetStarCallback callback)
		{
			short starCount = 0;
			
			for (int i = 0; i < musics.Count; ++i) {
				
				var musicCode = musics [i].Code;
				
				var record = GetRecord (musicCode);
				
				if (record != null) {
					starCount += callback (record);
				}
			}
			
			return starCount;
		}
		
		/// <summary>
		/// Computes stars from enum offsets instead of ParseStar. This matches ParseStar only while
		/// each difficulty's one-, two- and three-star grades are consecutive and EASY_ONE_STAR is
		/// 0. Example: NORMAL_TWO_STAR minus NORMAL_ONE_STAR plus 1 gives 2. Summed over the three
		/// difficulties, three-star grades on all give 9.
		/// </summary>
		public static short GetRecordStarCount (Record record)
		{
			short starCount = 0;

            if (record != null)
            {
                if (record.easyScoreGrade.HasValue)
                    starCount += (short)((int)record.easyScoreGrade.Value + 1);

                if (record.normalScoreGrade.HasValue)
                    starCount += (short)((int)record.normalScoreGrade.Value - (int)ScoreGrade.NORMAL_ONE_STAR + 1);

                if (record.hardScoreGrade.HasValue)
                    starCount += (short)((int)record.hardScoreGrade.Value - (int)ScoreGrade.HARD_ONE_STAR + 1);
            }
			
			return starCount;
		}
		
		#region [ Ver 1.5]
		public static short GetRecordStarCountByDifficult(Record record, Difficult difficult)
		{
			if (record == null)
				return 0;

			// Any difficulty other than EASY or NORMAL falls to the HARD branch.
			if (difficult == Difficult.EASY)
			{
				if (record.easyScoreGrade != null)
					return (short)((int)record.easyScoreGrade.Value + 1);
			}
            else if (difficult == Difficult.NORMAL)
			{
				if (record.normalScoreGrade != null)
					return (short)((int)record.normalScoreGrade.Value - (int)ScoreGrade.NORMAL_ONE_STAR + 1);
			}
			else
			{
				if (record.hardScoreGrade != null)
					return (short)((int)record.hardScoreGrade.Value - (int)ScoreGrade.HARD_ONE_STAR + 1);
			}

			return 0;
		}
		#endregion
		
		#endregion
		
		#region[유틸]
		public static bool SetRecord_ForClient(short musicCode, int score, long timeMs, 
			ScoreGrade? easyGrade, ScoreGrade? normalGrade, ScoreGrade? hardGrade)
		{
			// A missing record is created with the score, time and all three grades, and each
			// grade's stars are added to UserControl.Stars. For an existing record, the high score
			// and each grade only ever rise, and a grade rise adds just the difference in stars.
			// The return value reflects only a new record or a higher score, so a grade rise alone
			// returns false.
			var record = GetRecord (musicCode);

			var isChanged = false;
			
			if (record == null) {
				record = new m.model.account.Record ();
				record.highscore = score;
				record.updatedAt = timeMs;
	
				if (easyGrade != null) {
					UserControl.Stars += ParseStar (easyGrade.Value);
				}
				record.easyScoreGrade = easyGrade;
				if (normalGrade != null) {
					UserControl.Stars += ParseStar (normalGrade.Value);
				}
				record.normalScoreGrade = normalGrade;
				if (hardGrade != null) {
					UserControl.Stars += ParseStar (hardGrade.Value);
				}
				record.hardScoreGrade = hardGrade;

				Storage<short, Record>.Add (musicCode, record);
				
				isChanged = true;
			} else {
				if (record.highscore < score) {
					record.highscore = score;										
					#region[ updateAt 오류 수정]
					if(record.updatedAt < timeMs) // [UpdateAt 오류 수정] 이전에 유저가 '클라이언트시간'을 조작하여 스코어 갱신 기록에 확정 되었을 경우, 현재 기록의 updateAt값도 조작하여 항상 유저 승리하도록 한다.
					{
                        record.updatedAt = timeMs; 
					}
					else
					{
                        // Moves the stamp one past the stored value when the given time is not
                        // newer. Example: stored 5000 and timeMs 4000 give 5001.
                        record.updatedAt = ++record.updatedAt;
					}
					#endregion
					isChanged = true;
				}

				if (easyGrade != null) {
					// Grades are compared by enum value within one difficulty; an equal or lower
					// grade leaves both the record and the star total untouched.
					if (record.easyScoreGrade == null || record.easyScoreGrade.Value < easyGrade.Value) {				
						var remain = record.easyScoreGrade == null ? 0 : ParseStar(record.easyScoreGrade.Value);	
						// Example: stored EASY_ONE_STAR upgraded to EASY_THREE_STAR adds 3 - 1 = 2
						// stars.
						var add  =  ParseStar (easyGrade.Value) - remain;
						UserControl.Stars += add;							
						record.easyScoreGrade = easyGrade;
						
					}
				}

				if (normalGrade != null) {
					if (record.normalScoreGrade == null || record.normalScoreGrade.Value < normalGrade.Value ) {
						var remain = record.normalScoreGrade == null ? 0 : ParseStar(record.normalScoreGrade.Value);	
						var add  =  ParseStar (normalGrade.Value) - remain;
						UserControl.Stars += add;	
						record.normalScoreGrade = normalGrade;
					}
				}

				if (hardGrade != null) {
					if (record.hardScoreGrade == null || record.hardScoreGrade.Value < hardGrade.Value ) {						
						var remain = record.hardScoreGrade == null ? 0 : ParseStar(record.hardScoreGrade.Value);	
						var add  =  ParseStar (hardGrade.Value) - remain;
						UserControl.Stars += add;
						record.hardScoreGrade = hardGrade;
					}
				}
			}

			return isChanged;
		}

		public static void SetForceUnlock_Client(short musicCode)
		{
			// Creates an empty record when needed, with no grades and no star change, only so the
			// flag can be stored; the ONE_DAY_LOCK, SPECIAL_ACCESS and SUPER_ACCESS unlock checks
			// read this flag.
			var record = GetRecord (musicCode);
			if (record == null) {
				record = new m.model.account.Record ();

				Storage<short, Record>.Add (musicCode, record);
			}

			record.isForceUnlock = true;
		}
		
		public static m.model.account.based.LeaderCard ToLeaderCard(this Card card)
		{
			// Copies the card's grade, cardID and level into the g, c and l fields.
			return new m.model.account.based.LeaderCard{
				g = card.grade ,
				c = card.cardID,
				l = card.level};
			
		}
		#endregion

		#region [Results]

		/// <summary>
		/// At most one Results is held at a time; OpenResults replaces it and CloseResults or
		/// LoadResults drop it.
		/// </summary>
		public static Results ResultsInstance { get; private set; }
		
		public static Results OpenResults ()
		{
			CloseResults ();
			// Closing first discards the previous play's results, so every play starts from a
			// fresh instance with empty lists.
			return ResultsInstance = new Results ();
		}

		public static void CloseResults ()
		{
			if (ResultsInstance != null) {
				ResultsInstance = null;
			}
		}

		public static void SaveResults ()
		{
			if (ResultsInstance != null) {
				// The whole Results object, card lists included, is serialized in compact Json.NET
				// form under a fixed pref key; nothing is written when no instance exists.
				var json = Newtonsoft.Json.JsonConvert.SerializeObject(ResultsInstance, Newtonsoft.Json.Formatting.None);
				UserControl.Prefs.SetString ("cvddsgdf", json, false);
			}
		}

		public static void LoadResults ()
		{
			// Cleared first, so a missing or empty stored string leaves ResultsInstance null
			// rather than keeping the previous play.
			CloseResults ();
			
			string json = UserControl.Prefs.GetString("cvddsgdf", null);
			if(!string.IsNullOrEmpty(json))
			{
				ResultsInstance = Newtonsoft.Json.JsonConvert.DeserializeObject<Results>(json);
			}
		}

		#endregion

		#region [잠금 확인]

		// 2015.07.07. 챕터 해금 조건이 다시 별개수로 돌아갔다.
		public static bool IsUnlock_Chapter (ChapterControl.Data chapData)
		{			
			// Compares against the account's total stars, inclusively: a chapter needing 30 stars
			// opens at exactly 30.
			return chapData.UnlockStars <= StarCountAll;
		}

		#region [use main]

		public static bool IsUnlock (MusicControl.Data md)
		{
			if (md != null) {
				// Each music type goes to its own check, and every check first needs the chapter
				// unlocked. FREE needs nothing more. ONE_DAY_LOCK needs a record with
				// isForceUnlock, SPECIAL_ACCESS also needs the special or super status, and
				// SUPER_ACCESS needs the super status. Null music or any other type is locked.
				switch (md.MusicType) {
				case MusicType.FREE:
					return IsUnlock_FreeMusic (md);
                case MusicType.ONE_DAY_LOCK:
                    return IsUnlock_OneDayLockMusic(md);
				case MusicType.SPECIAL_ACCESS:
                    return IsUnlock_SpecialMusic(md);
				case MusicType.SUPER_ACCESS:
                    return IsUnlock_SuperMusic(md);
				}
			}
			return false;
		}

		// 무료
		public static bool IsUnlock_FreeMusic(MusicControl.Data md)
		{
			if (md != null) {
				if (IsUnlock_Chapter (md.Chapter)) {
					// The type is checked again so that calling this helper directly on music of
					// another type returns false.
					if (md.MusicType == MusicType.FREE) {
						return true;
					}
				}
			}
			return false;
		}

        // 원데이락
        public static bool IsUnlock_OneDayLockMusic(MusicControl.Data md)
        {
            if (md != null)
            {
                if (IsUnlock_Chapter(md.Chapter))
                {
                    if (md.MusicType == MusicType.ONE_DAY_LOCK)
                    {
                        Record record = GameControl.GetRecord(md.Code);
                        // Without a stored record the music stays locked even when the chapter is
                        // open.
                        if (record != null)
                            return record.isForceUnlock;
                    }
                }
            }
            return false;
        }

        // 스페셜 곡
        public static bool IsUnlock_SpecialMusic(MusicControl.Data md)
        {
            if (md != null)
            {
                if (IsUnlock_Chapter(md.Chapter))
                {
                    if (md.MusicType == MusicType.SPECIAL_ACCESS)
                    {
                        if (UserControl.IsSpecial || UserControl.IsSuper)
                        {
                            Record record = GameControl.GetRecord(md.Code);
                            if (record != null)
                                return record.isForceUnlock;
                        }
                    }
                }
            }
            return false;
        }

        //슈퍼 곡
        public static bool IsUnlock_SuperMusic(MusicControl.Data md)
        {
            if (md != null)
            {
                if (IsUnlock_Chapter(md.Chapter))
                {
                    if (md.MusicType == MusicType.SUPER_ACCESS)
                    {
                        if (UserControl.IsSuper)
                        {
                            Record record = GameControl.GetRecord(md.Code);
                            if (record != null)
                                return record.isForceUnlock;
                        }
                    }
                }
            }
            return false;
        }

		#endregion

		// 해당 음악 하나를 기록이 있는지 확인
		public static bool ContainsGradeByDifficult (short musicCode, Difficult difficult)
		{
			// A grade on a harder difficulty also counts for easier ones: EASY is satisfied by any
			// grade, NORMAL by a normal or hard grade, and HARD only by a hard grade. Music
			// without a record, or an unhandled difficulty, returns false.
			var record = GetRecord (musicCode);
			if (record != null) {
				switch (difficult) {
				case Difficult.EASY:
					return record.easyScoreGrade != null ||
					record.normalScoreGrade != null ||
					record.hardScoreGrade != null;
				case Difficult.NORMAL:
					return record.normalScoreGrade != null ||
					record.hardScoreGrade != null;
				case Difficult.HARD:
					return record.hardScoreGrade != null;
				}
			}
			
			return false;
		}
        
		// Feature 10814 : Record of failing the stage when selecting a song (hidden? + legacy) (Ver 1.5)
		public static void StageFailed (short musicCode, Difficult difficult)
		{
			int count;
			
			// Once a counting grade exists the counter is reset to 0; otherwise it grows by one
			// per failure. The pref key combines the music code with the difficulty's enum name,
			// so each music and difficulty pair has its own counter.
			if (ContainsGradeByDifficult (musicCode, difficult)) {
				count = 0;
			} else {
				count = GetStageFailedCount (musicCode, difficult) + 1;
			}
			
			UserControl.Prefs.SetInt (string.Format ("fij4tu8grej{0}.{1}", musicCode, difficult), count, false);

		}
		
		public static int GetStageFailedCount (short musicCode, Difficult difficult)
		{
			// Reads the counter StageFailed writes, defaulting to 0 before any failure.
			return UserControl.Prefs.GetInt (string.Format ("fij4tu8grej{0}.{1}", musicCode, difficult), 0);
		}
		
		public static bool IsAvailableForceClear (short musicCode, Difficult difficult)
		{
			// Music that already has a counting grade cannot be force cleared.
			if (ContainsGradeByDifficult (musicCode, difficult)) {
				return false;
			} else {
				var failedCount = GetStageFailedCount (musicCode, difficult);
				// The threshold comes from the stored game config entry 18008. With a limit of 3,
				// force clear becomes available on the third recorded failure.
				var limitCount = Storage<short, GameConfigData>.Find (18008).integerValue.Value;
				
				return (limitCount <= failedCount);
			}
		}

		#endregion
		
		#region Coupon
		
		public enum OPENSTAGE_RESULT {
			Ok,
			Leave,
			Except,
		}
		
		public enum COMPLETESTAGE_RESULT {
			Ok,
			Except,
		}

		#endregion
		
		#region [use main]
		public enum PLAYMODE_TYPE
		{
			Game = 0,			
			AutoSync,
			HiddenGame,
		};
		
		public static PLAYMODE_TYPE PlayMode {
			get;
			set;
		}
		#endregion
		
		#region [use main]
		public static void OpenStage (Action<OPENSTAGE_RESULT> callback, bool useHeaphone)
		{
			// Sends the version, channel, chapter code, music code and difficulty of the current
			// selection, so hidden game overrides apply. The headphone use is recorded only when
			// the server accepts the start.
			Game.stageStart ((handle, maxGem) => {
				if (handle.isSucceed) {
					if (useHeaphone) {
						UserControl.UseHeadphone ();
					}

					if (callback != null) {
						callback (OPENSTAGE_RESULT.Ok);
					}
				} else {
					if (callback != null) {
						callback (OPENSTAGE_RESULT.Except);
					}
				}
			}, VersionControl.VersionString
				, LoginControl.ChannelId 
				, LoginControl.ChannelIdNumber 
				, SelectedMusic.ChapterCode
				, SelectedMusicCode
				, (short)SelectedDifficult);
		}
		#endregion
		
		#region [use main]
		public static void CompleteStage(Action<COMPLETESTAGE_RESULT, List<ProvideControl.Provide>> callback)
		{
			// Reads ResultsInstance at call time, so OpenResults must have run and gameplay must
			// have filled it before this is called.
			var results = ResultsInstance;
			
			Game.stageComplete((handle, list) => {
				if (handle.isSucceed) {
					var ps = ProvideControl.CreateList(list);
					
					// Observers of the play count event are notified before the caller's callback
					// runs.
					ObserverMap.NotifyObservers ((int)Define.VIEW_EVENT.EventPlayCount, null);
					
					if (callback != null) {
						callback(COMPLETESTAGE_RESULT.Ok, ps);
					}
				}
				else {
					if (callback != null) {
						callback(COMPLETESTAGE_RESULT.Except, null);
					}
				}
			}
				, results.TotalScore
				, (short)results.MissCount
				, (short)results.GoodCount
				, (short)results.PerfectCount
				, (short)results.SPerfectCount
				, (short)results.MaxCombo
				, results.LeaderCard != null ? results.LeaderCard.ObjectID : 0);
		}
		#endregion
		
		#region [use main]
		/// <summary>
		/// Chooses which card to present as leader. With no weekly ranking, or no card in it, the
		/// new card wins; with no new card, the ranked card is kept. Otherwise the new card wins
		/// only if the score reaches the previous top, which counts as -1 without a top record.
		/// Example: top 50000 and score 48000 keep the old card.
		/// </summary>
		public static InventoryControl.CardItem CalcLeaderCard(int totalScore, InventoryControl.CardItem leaderCardNew)
		{
			var ranking = LeagueWeeklyControl.MyRanking;
			
			if (ranking == null)
				return leaderCardNew;
			if (ranking.CardItem == null)
				return leaderCardNew;
				
			var leaderCardOld = ranking.CardItem;
				
			if (leaderCardNew == null)
				return leaderCardOld;
			
			var lastTopScore = ranking.TopRecord != null ? ranking.TopRecord.Score : -1;
			
			return totalScore >= lastTopScore ? leaderCardNew : leaderCardOld;
		}
		#endregion
	}
}
