/*
 * Holds everything one loading pass produces for play: background, audio, cards, atlases, sound
 * effects, sequencer and notes, score and fever data, and the auto-sync objects. IsSucceed counts
 * a load as complete only once LoadedFeverTable is set. Clear closes or destroys the loaded
 * resources and restores every default, so one instance can be reused.
 */
using System.Collections.Generic;
using UnityEngine;

using com.quaretra.superstar.app.view.main;
using Loca = com.quaretra.superstar.app;

namespace com.quaretra.superstar.app.view.ingame {
	public class IngameLoadingDatas {

		#region Loaded

		public Texture2D LoadedBG;
		public MiniAudioCS LoadedAudio;

		public IngameLoadingGemData LoadedGemData;

		/// <summary>
		/// Created with capacity 64 and emptied by Clear instead of replaced.
		/// </summary>
		public FastArray<IngameView.IngameCard> LoadedCardList = new FastArray<IngameView.IngameCard>(64);
		public FastValueArray<int> LoadedCardRandomList = new FastValueArray<int>(64);
		public FastArray<UIAtlas.Sprite> LoadedCardAtlasSprites = new FastArray<UIAtlas.Sprite>(64);

		public IngameLoadingAsyncResources LoadedIngameResources;
		public UIAtlas LoadedIngameAtlas1;
		public UIAtlas LoadedIngameAtlas2;
		public UIAtlas LoadedIngameAtlas3;
		public UIAtlas LoadedIngameAtlas4;
		public UIAtlas LoadedIngameAtlas5;
		public UIAtlas LoadedIngameAtlas6;
		public UIAtlas LoadedIngameAtlas7;

		public FastArray<MiniAudioCS> LoadedIngameSfxs;

		public SEQ.SeqContext LoadedContext;
		public SEQ.SeqSequencer LoadedSequencer;

		public FastArray<IngameView.Note> LoadedNotes;
		public CachedList<IngameView.Note> LoadedBottomNotes;
		public CachedList<IngameView.LongNoteInfo> LoadedLongNotes;
		public FastArray<IngameView.Note> LoadedSingleNotes;
		public int LoadedPlayNoteCount = 0;
		public SEQ.SEQInfo LoadedSequenceInfo;
		public SEQ.SEQTempo LoadedTempo;

		public float LoadedSpeed = 1f;

		public IngameView.ScoreData LoadedScore;

		public IngameView.FeverTableData LoadedFeverTable;

		public IngameLoadingAsyncAutoSyncObj LoadedIngameAutoSyncObj;
		public IngameAutoSync LoadedIngameAutoSync;

		/// <summary>
		/// Clear restores -1 here and in LoadedRaveBonus.
		/// </summary>
		public int LoadedMissionValue = -1;

		public int LoadedRaveBonus = -1;

		#endregion

		/// <summary>
		/// Returns false for null data or a missing fever table, whatever else was loaded.
		/// </summary>
		public static bool IsSucceed(IngameLoadingDatas datas) {
			return null != datas && null != datas.LoadedFeverTable;
		}

		/// <summary>
		/// Closes the audio, sound effects, sequencer and context before dropping them. The atlas
		/// fields are only nulled, while the resources object that held them is destroyed.
		/// </summary>
		public void Clear() {
			if(LoadedBG) {
				Object.Destroy(LoadedBG);
				LoadedBG = null;
			}

			if(null != LoadedAudio) {
				LoadedAudio.Close();
				LoadedAudio = null;
			}

			LoadedCardList.Clear();
			LoadedCardRandomList.Clear();
			LoadedCardAtlasSprites.Clear();
			LoadedGemData = null;
			LoadedIngameAtlas1 = null;
			LoadedIngameAtlas2 = null;
			LoadedIngameAtlas3 = null;
			LoadedIngameAtlas4 = null;
			LoadedIngameAtlas5 = null;
			LoadedIngameAtlas6 = null;
			LoadedIngameAtlas7 = null;
			if(LoadedIngameResources) {
				// Destroys the whole GameObject, because the object was kept alive with
				// DontDestroyOnLoad.
				UnityExtension.Destroy(LoadedIngameResources.gameObject);
				LoadedIngameResources = null;
			}

			if(null != LoadedIngameSfxs) {
				for(int i = 0; i < LoadedIngameSfxs.Count; ++i) {
					MiniAudioCS sfx = LoadedIngameSfxs[i];
					if(null != sfx) {
						sfx.Close();
					}
				}
				LoadedIngameSfxs.Clear();
				LoadedIngameSfxs = null;
			}

			if(null != LoadedSequencer) {
				LoadedSequencer.Close();
				LoadedSequencer = null;
			}
			if(null != LoadedContext) {
				LoadedContext.Close();
				LoadedContext = null;
			}
			LoadedNotes = null;
			LoadedBottomNotes = null;
			LoadedLongNotes = null;
			LoadedSingleNotes = null;
			LoadedPlayNoteCount = 0;
			LoadedSpeed = 1f;
			LoadedScore = null;

			LoadedFeverTable = null;

			if(LoadedIngameAutoSyncObj) {
				UnityExtension.Destroy(LoadedIngameAutoSyncObj);
			}
			LoadedIngameAutoSyncObj = null;
			if(LoadedIngameAutoSync) {
				UnityExtension.Destroy(LoadedIngameAutoSync);
			}
			LoadedIngameAutoSync = null;

			LoadedMissionValue = -1;

			LoadedRaveBonus = -1;
		}
	}
}
