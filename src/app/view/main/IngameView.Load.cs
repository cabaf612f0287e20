using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.view.main
{
	public partial class IngameView
	{
		/// <summary>
		/// Lanes of the chart: type 113 has 13 keys, 107 has 7 and any other 4; 0 takes the type of
		/// the loaded chart. The lane rects of that key count become the touch tracks, and the
		/// stride maps lane i onto channel i * stride of the 13 channels.
		/// </summary>
		unsafe void LoadTrackInfo(int type)
		{
			if (0 == type) type = null != Context && null != Context.Info ? Context.Info->type : 0;
			BoxCollider2D[] lanes, sides;
			switch (type)
			{
				case (int)MODE._13K: Mode = MODE._13K; lanes = TouchTrackRects13Key; sides = TouchTrackRects13KeySide; break;
				case (int)MODE._7K: Mode = MODE._7K; lanes = TouchTrackRects7Key; sides = TouchTrackRects7KeySide; break;
				default: Mode = MODE._4K; lanes = TouchTrackRects4Key; sides = TouchTrackRects4KeySide; break;
			}
			TouchTrackRectsSelected = lanes ?? new BoxCollider2D[0];
			TouchTrackRectsSideSelected = sides ?? new BoxCollider2D[0];
			TouchTrackRects = ToTrackRects(TouchTrackRectsSelected, 0);
			TouchTrackSideRects = ToTrackRects(TouchTrackRectsSideSelected, 2);
			int count = TouchTrackRects.Length;
			TouchTrackStride = 1 < count ? (TRACK_MAX_NUM - 1) / (count - 1) : 1;
			if (null != TouchTrackInfo)
			{
				for (int i = 0; i < TouchTrackInfo.Length; ++i) if (null != TouchTrackInfo[i]) TouchTrackInfo[i].Clear();
			}
		}

		/// <summary>A collider's area in its parent's space, from its position, size and scale.</summary>
		static Rect[] ToTrackRects(BoxCollider2D[] colliders, int minCount)
		{
			var rects = new Rect[Mathf.Max(minCount, colliders.Length)];
			for (int i = 0; i < colliders.Length; ++i)
			{
				var c = colliders[i];
				if (!c) continue;
				var t = c.transform;
				float w = c.size.x * t.localScale.x, h = c.size.y * t.localScale.y;
				rects[i] = new Rect(t.localPosition.x - w * 0.5f, t.localPosition.y - h * 0.5f, w, h);
			}
			return rects;
		}

		/// <summary>Channels played in a chart of the given type (the rest are background events).</summary>
		static bool IsPlayChannel(int type, int channel)
		{
			if ((int)MODE._13K == type) return 0 <= channel && channel < TRACK_MAX_NUM;
			int stride = (int)MODE._7K == type ? 2 : 4;
			return 0 <= channel && channel < TRACK_MAX_NUM && 0 == channel % stride;
		}

		/// <summary>
		/// Loads a chart without the loading scene: the one given on the tool's command line, or
		/// else the test chart of the difficulty from the streaming assets.
		/// </summary>
		unsafe void LoadSequencer_Test()
		{
			string patternUri, audioUri = null;
			int startTick;
			IsLoadFromTool = LoadFromTool(out patternUri, out startTick);
			if (!IsLoadFromTool) LoadTestUnity(out patternUri, out audioUri);
			if (null != audioUri) Audio = MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(audioUri), false);

			Context = new SEQ.SeqContext();
			Context.OpenFromUri(MakeFileUrl.Rebuild(patternUri));
			Sequencer = new SEQ.SeqSequencer();
			Sequencer.Open(Context, 0, 256);
			SequenceInfo = *Context.Info;
			Tempo = *Context.GetTempo(0);
			if (IsLoadFromTool && 0 < Tempo.tickPerSec) TestPlayTime = (float)(startTick / Tempo.tickPerSec);

			LoadTrackInfo(0);

			int count = SequenceInfo.eventCount;
			Notes = new FastArray<Note>(count, count);
			BottomNotes = new CachedList<Note>(count);
			LongNotes = new CachedList<LongNoteInfo>(Mathf.Max(4, count / 2));
			SingleNotes = new FastArray<Note>(count);
			PlayNoteCount = 0;
			for (int i = 0; i < count; ++i)
			{
				var e = Context.GetEvent(i);
				bool isPlay = IsPlayChannel(SequenceInfo.type, e->channelId);
				var note = new Note(Context, e, isPlay, NoteSyncSec, CalibrationSec);
				Notes[i] = note;
				if (!isPlay) continue;
				++PlayNoteCount;
				if (Note.NOTE_TYPE.Default == note.NoteType) SingleNotes.Add(note);
			}
			for (int i = 0; i < count; ++i)
			{
				if (Notes[i].IsLongStart) LongNoteInfo.Create(Notes[i], Notes);
			}
			SpecialNotesBuffer = new CachedList<Note>(SingleNotes.Count);
			Score = new ScoreData(PlayNoteCount, null != Cards ? Cards.Count : 1, Difficult, 0);
			FeverTable = new FeverTableData(PlayNoteCount);
		}
	}
}
