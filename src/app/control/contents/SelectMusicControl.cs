/*
 * Builds the flat list of slots for a foldable, chapter-based music selection list. It also keeps
 * a map from music code to slot position. Open walks the chapters in ChapterControl.OrderList and
 * adds one header slot for each chapter that has a visible song. Only chapters whose folder tag is
 * listed in openFolders then get a reward slot and one slot per song. Music and reward slots point
 * back to their header slot, so the search helpers and Slot.Chapter read fold state and chapter
 * data through that header. Open and Close replace or drop the shared static list and map; the
 * search methods read them and need Open to have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.view.selectmusic;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.model.account;

namespace com.quaretra.superstar.app.control.contents
{
	public class SelectMusicControl
	{
		// 해당 폴더태그가 챕터인지 확인한다.
		public const int FOLDERTAG_CHAPTER_BASE = 400000; //챕터
		/// <summary>
		/// Folder tags from 400000 to 499999 are treated as chapters.
		/// </summary>
		public const int FOLDERTAG_CHAPTER_END = FOLDERTAG_CHAPTER_BASE + 99999;

		private const string CLASSNAME = "SelectMusicControl";

		public static bool FolderTagIsChapter(int folderTag)
		{
			return FOLDERTAG_CHAPTER_BASE <= folderTag && folderTag <= FOLDERTAG_CHAPTER_END;
		}

		// FolderTag값을 챕터 코드로 바꿔준다.
		public static short FolderTagToChapterCode(int folderTag)
		{
			// Example: folder tag 400012 gives chapter code 12.
			return (short)(folderTag - FOLDERTAG_CHAPTER_BASE);
		}

		// 챕터 코드값을 폴더태그로 바꿔준다.
		public static int ChapterCodeToFolderTag(short chapterCode)
		{
			// Example: chapter code 12 gives folder tag 400012, and FolderTagToChapterCode turns
			// it back into 12.
			return chapterCode + FOLDERTAG_CHAPTER_BASE;
		}
		//------------------------------------------------------------------
		// 곡 목록 출력을 제어하는 방식을 결정한다.
		//================
		public enum OPTION { Chapter };
		public enum CATEGORY { Default, Chapter };
		public enum TYPE { Header, Reward, Music };
		//------------------------------------------------------------------
		// 출력 리스트
		//================
		public static FastArray<Slot> DisplayList { get; private set; }
		public static Dictionary<short, int> DisplayMusicMap { get; private set; }
		public static void Open(OPTION option, Difficult difficult, int[] openFolders)
		{
			// 곡 선택 배열리를 생성한다.
			Close();
			// Capacity is sized from the displayed music count, with room for two slots per song.
			DisplayList = new FastArray<Slot>(ChapterControl.DisplayedMusicCount * 2);
			DisplayMusicMap = new Dictionary<short, int>(DisplayList.Capacity);
			// Chapter is the only option handled; with any other value the list and map are left
			// empty.
			switch (option)
			{
			case OPTION.Chapter: CollectChapter(openFolders); break;
			}
		}

		public static void Close()
		{
			// Afterwards the lookup and search methods must not be called until Open runs again,
			// since they read these collections directly.
			DisplayList = null;
			DisplayMusicMap = null;
		}

		static int GetStarCount(FastArray<MusicControl.Data> musics)
		{
			// The star total is computed by GameControl from each song's record, using the star
			// count of each record.
			return GameControl.ExtractStarCount(musics, (com.quaretra.superstar.client.model.account.Record r) =>
			{
				return GameControl.GetRecordStarCount(r);
			});
		}

		static int GetStarCountByDifficult(FastArray<MusicControl.Data> musics, Difficult difficult)
		{
			return GameControl.ExtractStarCount(musics, (com.quaretra.superstar.client.model.account.Record r) =>
			{
				return GameControl.GetRecordStarCountByDifficult(r, difficult);
			});
		}

		static bool IsContains(int[] arr, int folderTag)
		{
			// A null array, or a tag of -1 as returned by ToChapterFolderTag for a song without a
			// chapter, never matches.
			if (arr != null && folderTag != -1)
			{
				for (int i = 0; i < arr.Length; i++)
				{
					if (arr[i] == folderTag) return true;
				}
			}
			return false;
		}
		static void CollectChapter(int[] openFolders)
		{
			// Lock terms are checked against RealTime.
			var now = TimeControl.RealTime;
			for (int i = 0; i < ChapterControl.OrderList.Count; i++)
			{
				ChapterControl.Data chapData = ChapterControl.OrderList[i];
				int chapFolderTag = ChapterCodeToFolderTag(chapData.Code);
				var musics = chapData.MusicControlDatas;
				var displayedMusics = new FastArray<MusicControl.Data>(musics.Count);
				foreach (var e in musics.Pool)
				{
					// A song is left out if it is hidden or if its one-day lock term still lies in
					// the future; a chapter whose songs are all left out gets no slots.
					if (e.IsHidden) continue;
					if (e.OneDayLockTerm.IsFuture(now)) continue;
					displayedMusics.Add(e);
				}
				if (0 < displayedMusics.Count)
				{
					int starCount = GetStarCount(displayedMusics);
					// Each song counts for 9 stars, so 4 visible songs give a maximum of 36.
					int starMaxCount = displayedMusics.Count * 9;
					bool isOpened = IsContains(openFolders, chapFolderTag);
					// A header has a null parent. A closed chapter contributes only this slot, so
					// its songs stay out of DisplayMusicMap.
					var header = new Slot(CATEGORY.Chapter, TYPE.Header, new FoldableChapterData(null, chapFolderTag, isOpened, displayedMusics.Count, starCount, starMaxCount, chapData));
					DisplayList.Add(header);
					if (isOpened)
					{
						SelectMusicReward.TYPE reward;
						// The reward slot appears only when the chapter has a reward type and the
						// player does not yet own that chapter's reward.
						if (chapData.RewardType != null &&
							(!GameControl.IsAlreadyOwnChapterReward(chapData.Code)))
						{
							// Gold is the default for any reward type not listed below.
							reward = SelectMusicReward.TYPE.Gold;
							switch (chapData.RewardType.Value)
							{
							case ItemCategory.CARD_PACK_NORMAL:
								{
									// Quantities other than 5, 10 or 30 show the 5-pack picture;
									// the real quantity is still stored in the slot.
									if (5 == chapData.RewardQuantity) reward = SelectMusicReward.TYPE.Normal_Cardpack_5;
									else if (10 == chapData.RewardQuantity) reward = SelectMusicReward.TYPE.Normal_Cardpack_10;
									else if (30 == chapData.RewardQuantity) reward = SelectMusicReward.TYPE.Normal_Cardpack_30;
									else reward = SelectMusicReward.TYPE.Normal_Cardpack_5;
								}
								break;
							case ItemCategory.CARD_PACK_PREMIUM:
							case ItemCategory.CARD_PACK_SUPER:
							case ItemCategory.CARD_PACK_SPECIAL:
								{
									if (5 == chapData.RewardQuantity) reward = SelectMusicReward.TYPE.Premium_Cardpack_5;
									else if (10 == chapData.RewardQuantity) reward = SelectMusicReward.TYPE.Premium_Cardpack_10;
									else if (30 == chapData.RewardQuantity) reward = SelectMusicReward.TYPE.Premium_Cardpack_30;
									else reward = SelectMusicReward.TYPE.Premium_Cardpack_5;
								}
								break;
							case ItemCategory.CARD_INVENTORY_EXPAND:
								{
									reward = SelectMusicReward.TYPE.Gold;
								}
								break;
							case ItemCategory.DIAMOND:
								{
									reward = SelectMusicReward.TYPE.Cash;
								}
								break;
							case ItemCategory.RHYTHM_POINT:
								{
									reward = SelectMusicReward.TYPE.Gold;
								}
								break;
							case ItemCategory.HEADPHONE:
								{
									reward = SelectMusicReward.TYPE.Ticket;
								}
								break;
							case ItemCategory.NICKNAME_CHANGER:
								{
									reward = SelectMusicReward.TYPE.Gold;
								}
								break;
							case ItemCategory.SUBSCRIBE:
								{
									reward = SelectMusicReward.TYPE.Gold;
								}
								break;
							}
							DisplayList.Add(new Slot(CATEGORY.Chapter, TYPE.Reward, new FoldableRewardData(header, reward, chapData.RewardQuantity.Value)));
						}
						for (int j = 0; j < displayedMusics.Count; j++)
						{
							MusicControl.Data musicData = displayedMusics[j];
							var s = new Slot(header.Category, TYPE.Music, new MusicData(header, musicData));
							// Count is read before the slot is added, so the stored value is the
							// new slot's position. A song code appearing in two open chapters
							// would make Dictionary.Add throw.
							DisplayMusicMap.Add(musicData.Code, DisplayList.Count); // 미리 넣는다.
							DisplayList.Add(s);
						}
					}
				}
			}
		}


		public static int MusicCodeToDisplayIndex(short musicCode)
		{
			int foundIndex;
			// Returns -1 for songs in closed or skipped chapters and for songs that were filtered
			// out.
			if (DisplayMusicMap.TryGetValue(musicCode, out foundIndex))
			{
				return foundIndex;
			}
			else
			{
				return -1;
			}
		}
		public const int SEARCH_TYP_HEADER = 1;
		/// <summary>
		/// The flags are bits: header 1, music 2, reward 8, chapter category 128, opened 256,
		/// closed 512.
		/// </summary>
		public const int SEARCH_TYP_MUSIC = 1 << 1;
		public const int SEARCH_TYP_REWARD = 1 << 3;
		public const int SEARCH_TYP_OBJECT = SEARCH_TYP_HEADER | SEARCH_TYP_MUSIC | SEARCH_TYP_REWARD;
		/// <summary>
		/// SEARCH_TYP_ALL has the same value as SEARCH_TYP_OBJECT.
		/// </summary>
		public const int SEARCH_TYP_ALL = SEARCH_TYP_HEADER | SEARCH_TYP_MUSIC | SEARCH_TYP_REWARD;

		public const int SEARCH_CAT_CHAPTER = 1 << 7;
		public const int SEARCH_CAT_ALL = SEARCH_CAT_CHAPTER;

		public const int SEARCH_OPENED = 1 << 8;
		public const int SEARCH_CLOSED = 1 << 9;
		public const int SEARCH_OPENCLOSE = SEARCH_OPENED | SEARCH_CLOSED;

		public static int SearchIndex(int start, int count, int searchFlags)
		{
			// The scan stops at the list end, so a count past it is safe. Example: start 10 and
			// count 50 on a 30-slot list checks slots 10 to 29.
			int end = Mathf.Min(start + count, DisplayList.Count);
			for (int i = start; i < end; i++)
			{
				Slot s = DisplayList[i];
				// A slot is skipped when the bit for its type or its category is missing from
				// searchFlags.
				if ((searchFlags & SEARCH_TYP_HEADER) == 0 && s.Type == TYPE.Header)
				{
					continue;
				}
				else if ((searchFlags & SEARCH_TYP_MUSIC) == 0 && s.Type == TYPE.Music)
				{
					continue;
				}
				else if ((searchFlags & SEARCH_TYP_REWARD) == 0 && s.Type == TYPE.Reward)
				{
					continue;
				}
				else if ((searchFlags & SEARCH_CAT_CHAPTER) == 0 && s.Category == CATEGORY.Chapter)
				{
					continue;
				}
				// A header reads its own FoldableData. A music or reward slot reads the one of its
				// parent header.
				FoldableData fd = (s.Data as FoldableData) ?? (s.Data.Parent != null ? s.Data.Parent.Data as FoldableData : null);
				// Fold state is then filtered: opened chapters need SEARCH_OPENED and closed ones
				// need SEARCH_CLOSED.
				if ((searchFlags & SEARCH_OPENED) == 0 && fd.IsOpened)
				{
					continue;
				}
				else if ((searchFlags & SEARCH_CLOSED) == 0 && (!fd.IsOpened))
				{
					continue;
				}
				return i;
			}
			return -1;
		}

		public static int FindFirstOpenedHeaderIndex(int start, int count)
		{
			// Flags 1|128|256 skip songs, rewards and closed headers, so the first open chapter
			// header at or after start is returned, or -1.
			return SearchIndex(start, count, SEARCH_TYP_HEADER | SEARCH_CAT_ALL | SEARCH_OPENED);
		}

		public static int FindHeaderIndex(int folderTag)
		{
			// A linear scan over the list.
			for (int i = 0; i < DisplayList.Count; i++)
			{
				Slot s = DisplayList[i];
				if (s.Type != TYPE.Header) continue;
				FoldableData fd = s.Data as FoldableData;
				if (fd != null && fd.FolderTag == folderTag) return i;
			}
			return -1;
		}

		public static int FindMusicIndex(short musicCode)
		{
			// A linear scan; for displayed songs it gives the same index as the map lookup in
			// MusicCodeToDisplayIndex.
			for (int i = 0; i < DisplayList.Count; i++)
			{
				Slot s = DisplayList[i];
				if (s.Type != TYPE.Music) continue;
				MusicData m = s.Data as MusicData;
				if (m != null && m.Music.Code == musicCode) return i;
			}
			return -1;
		}

		public static int ToChapterFolderTag(MusicControl.Data md)
		{
			ChapterControl.Data cd = md.Chapter;
			if (cd != null)
			{
				return ChapterCodeToFolderTag(cd.Code);
			}
			else
			{
				// -1 is also the value that IsContains refuses to match.
				return -1;
			}
		}

		//------------------------------------------------------------------
		public abstract class Data
		{
			/// <summary>
			/// Parent is null for header slots and is the header slot for song and reward slots.
			/// </summary>
			public Data(Slot parent)
			{
				this.Parent = parent;
			}
			public Slot Parent { get; private set; }
		}

		public class MusicData : Data
		{
			public MusicData(Slot parent, MusicControl.Data music) : base(parent)
			{
				Music = music;
			}
			public MusicControl.Data Music { get; private set; }
		}

		public class FoldableData : Data
		{
			/// <summary>
			/// Fold state and star counts are fixed when the object is made; Open must run again to
			/// change them. SubSlotCount is the number of songs and leaves out the reward slot.
			/// </summary>
			public FoldableData(Slot parent, int folderTag, bool opened, int subSlotCount, int starCurrent, int starMax) : base(parent)
			{
				this.FolderTag = folderTag;
				this.IsOpened = opened;
				this.SubSlotCount = subSlotCount;
				this.StarCurrent = starCurrent;
				this.StarMax = starMax;
			}
			public int FolderTag { get; private set; }
			public bool IsOpened { get; private set; }
			public int SubSlotCount { get; private set; }
			public int StarCurrent { get; private set; }
			public int StarMax { get; private set; }
		}

		public class FoldableChapterData : FoldableData
		{
			public FoldableChapterData(Slot parent, int folderTag, bool opened, int subSlotCount, int starCurrent, int starMax, ChapterControl.Data chapData) :base(parent, folderTag, opened, subSlotCount, starCurrent, starMax)
			{
				ChapData = chapData;
			}
			public ChapterControl.Data ChapData { get; private set; }
		}

		public class FoldableRewardData : Data
		{
			public FoldableRewardData(Slot parent, SelectMusicReward.TYPE rewardType, int quantity) : base(parent)
			{
				RewardType = rewardType;
				Quantity = quantity;
			}

			public SelectMusicReward.TYPE RewardType { get; private set; }
			public int Quantity { get; private set; }
		}

		public class Slot
		{
			public Slot(CATEGORY category, TYPE type, Data data)
			{
				this.Category = category;
				this.Type = type;
				this.Data = data;
			}

			public CATEGORY Category { get; set; }
			public TYPE Type { get; set; }
			public Data Data { get; set; }

			public ChapterControl.Data Chapter
			{
				get
				{
					// A header reads its own chapter data, while song and reward slots read it
					// from their parent header.
					if (Category == CATEGORY.Chapter)
					{
						if (Type == TYPE.Header)
						{
							FoldableChapterData d = Data as FoldableChapterData;
							if (d != null) return d.ChapData;
						}
						if (Data.Parent != null)
						{
							FoldableChapterData d = Data.Parent.Data as FoldableChapterData;
							if (d != null) return d.ChapData;
						}
					}
					return null;
				}
			}

			public MusicControl.Data Music
			{
				get
				{
					// Returns the song only for Music slots, and null for headers and rewards.
					if (Type == TYPE.Music)
					{
						MusicData d = Data as MusicData;
						if (d != null) return d.Music;
					}
					return null;
				}
			}
		}
	}
}
