using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.view.main;

namespace com.quaretra.superstar.app.view.ingame
{
	/// <summary>
	/// Draws what IngameView decides: notes on the lanes, judgements and effects, the top HUD and
	/// the card panel. It keeps the state of everything it shows; the note positions it computes
	/// (UpdateNotePosition) are also what the touch judgement reads.
	/// </summary>
	public class IngameRenderer : View
	{
		public enum GEM_EFFECT_TYPE { None, Normal, Special, Event1, Event2 }

		public UITexture BG;
		public FastArray<UIAtlas.Sprite> CardAtlasSprites = new FastArray<UIAtlas.Sprite>(64);
		public UIAtlas.Sprite[] CardStarSprites;
		public UIAtlas.Sprite DefaultCardSprite;
		public IngameCardObject FrontCard, RearCard, TempCard;
		public UILabel TopScoreLabel, ComboLabel;

		// Lane geometry in NGUI local units: 13 channels spread from the narrow top to the judgement line.
		public float TopY = 320f, BottomY = -220f;
		public float TopWidth = 240f, BottomWidth = 1040f;
		public float NoteWidth = 130f, NoteHeight = 40f, TouchHeight = 160f;
		public float Acceleration = 1f;
		public float CardChangeTime = 0.5f;

		public int TopScore { get; private set; }
		public uint TopMission { get; private set; }
		public uint TopRaveBonus { get; private set; }
		public bool IsTopRaveBonusVisible { get; private set; }
		public int RaveComplete { get; private set; }
		public int FeverIndex { get; private set; }
		public float Gauge { get; private set; }
		public uint Combo { get; private set; }
		public IngameView.JUDGEMENT LastJudgement { get; private set; }
		public uint CardBonus { get; private set; }
		public int CoolbombCount { get; private set; }
		public bool IsLongTouch { get; private set; }
		public int LongLeftChannel { get; private set; }
		public int LongRightChannel { get; private set; }
		public int CardTier { get; private set; }
		public int[] Card { get; private set; }
		public float SideBeat { get; private set; }
		public int MissShakeCount { get; private set; }
		public readonly List<int> GemTypes = new List<int>();
		public readonly List<GEM_EFFECT_TYPE> GemEffects = new List<GEM_EFFECT_TYPE>();
		public readonly HashSet<int> NoteGuides = new HashSet<int>();
		public readonly List<IngameView.Note> RenderedNotes = new List<IngameView.Note>();
		public int RenderedLongLines { get; private set; }
		public IngameView.TrackInfo.TRACK_STATE[] TrackStates { get; private set; }
		public readonly Dictionary<int, string[]> SpecialNoteAnimations = new Dictionary<int, string[]>();
		readonly Dictionary<int, string[]> pendingAnimations = new Dictionary<int, string[]>();
		float cardChangeStart = -1f;

		public void Clear()
		{
			TopScore = 0;
			TopRaveBonus = 0;
			IsTopRaveBonusVisible = false;
			RaveComplete = 0;
			FeverIndex = 0;
			Gauge = 0f;
			Combo = 0;
			LastJudgement = IngameView.JUDGEMENT.None;
			CardBonus = 0;
			CoolbombCount = 0;
			IsLongTouch = false;
			// -1 means no channel is held.
			LongLeftChannel = LongRightChannel = -1;
			MissShakeCount = 0;
			GemTypes.Clear();
			GemEffects.Clear();
			NoteGuides.Clear();
			RenderedNotes.Clear();
			RenderedLongLines = 0;
			cardChangeStart = -1f;
			SetLabel(ComboLabel, string.Empty);
		}

		static void SetLabel(UILabel label, string text) { if (label) label.text = text; }

		#region Cards
		public void LoadCardSprites(int count)
		{
			// The capacity is at least 1, so a count of zero or less gives an empty array that can
			// still grow.
			CardAtlasSprites = new FastArray<UIAtlas.Sprite>(Mathf.Max(1, count));
			for (int i = 0; i < count; ++i) CardAtlasSprites.Add(DefaultCardSprite);
		}

		public void LoadCardSprites_FromLoadedData(FastArray<UIAtlas.Sprite> sprites)
		{
			CardAtlasSprites = sprites;
		}

		/// <summary>Card number, grade (tier) and level of the front, rear and next card.</summary>
		public void ResetCardImage(int front, int frontGrade, int frontLevel, int rear, int rearGrade, int rearLevel, int temp, int tempGrade, int tempLevel)
		{
			// The layout is three triples of card number, grade and level, in the order front,
			// rear, next.
			Card = new[] { front, frontGrade, frontLevel, rear, rearGrade, rearLevel, temp, tempGrade, tempLevel };
			if (FrontCard) FrontCard.Refresh(this, front, frontGrade, frontLevel);
			if (RearCard) RearCard.Refresh(this, rear, rearGrade, rearLevel);
			if (TempCard) TempCard.Refresh(this, temp, tempGrade, tempLevel);
		}

		public void SetCardTierColor(int tier) { CardTier = tier; }

		public void PlayCardChange() { cardChangeStart = Time.time; }

		public bool IsPlayCardChangeEnd()
		{
			// A change that never started (-1) counts as ended. Started at 10.0 with
			// CardChangeTime 0.5, it ends at 10.5.
			return 0f > cardChangeStart || Time.time - cardChangeStart >= CardChangeTime;
		}
		#endregion

		#region Special notes
		public void SetupSpecialNoteAnimations(int slot, string a1, string a2, string a3, string a4, string a5, string a6, string a7, string a8, string a9, string a10, string a11, string a12)
		{
			// Slots are staged and only become visible on ApplySpecialNoteAnimations. Setting one
			// slot twice keeps the last call.
			pendingAnimations[slot] = new[] { a1, a2, a3, a4, a5, a6, a7, a8, a9, a10, a11, a12 };
		}

		public void ApplySpecialNoteAnimations()
		{
			// Slots not staged since the last apply keep their earlier animations.
			foreach (var pair in pendingAnimations) SpecialNoteAnimations[pair.Key] = pair.Value;
			pendingAnimations.Clear();
		}

		public void ShowGemUI(int specialType, int index, GEM_EFFECT_TYPE effect)
		{
			// Both lists are padded with -1 and None up to the index, so gems can arrive in any
			// order and the two lists keep the same length.
			while (GemTypes.Count <= index) { GemTypes.Add(-1); GemEffects.Add(GEM_EFFECT_TYPE.None); }
			GemTypes[index] = specialType;
			GemEffects[index] = effect;
		}
		#endregion

		#region HUD
		public void RenderTopView(int score)
		{
			TopScore = score;
			SetLabel(TopScoreLabel, score.ToCommaSeparatedString());
		}

		public void SetTopMission(uint mission) { TopMission = mission; }

		public void SetTopRaveBonus(uint bonus)
		{
			TopRaveBonus = bonus;
			IsTopRaveBonusVisible = true;
		}

		public void HideTopRaveBonus(bool isAnimation) { IsTopRaveBonusVisible = false; }

		public void PlayRaveComplete(int bonus) { RaveComplete = bonus; }

		public void RenderFeverAndLifeGauge(int feverIndex, float gauge, bool isAnimation)
		{
			FeverIndex = feverIndex;
			Gauge = gauge;
		}

		public void PlayMissShake() { ++MissShakeCount; }
		#endregion

		#region Notes
		/// <summary>
		/// Places a note on its lane. Pos01 runs from 0 where the note appears (viewEnd ticks ahead)
		/// to 1 on the judgement line; the Cali values use the calibrated tick.
		/// </summary>
		public void UpdateNotePosition(IngameView.Note note, float viewEnd, int duration)
		{
			// Durations of zero or less are treated as 1 to avoid dividing by zero. With viewEnd
			// 1000 and duration 400, a note at tick 800 has Pos01 = 0.5 and one at tick 600 has
			// Pos01 = 1.
			float d = Mathf.Max(1, duration);
			note.PosOrigin01 = (viewEnd - note.TickOrigin) / d;
			note.Pos01 = (viewEnd - note.Tick) / d;
			note.PosCali01 = (viewEnd - note.TickCali) / d;
			note.PosAccel01 = Accelerate(note.Pos01);
			note.PosCaliAccel01 = Accelerate(note.PosCali01);
			note.Pos2d = LanePoint(note.ChannelId, note.PosAccel01);
			note.PosCali2d = LanePoint(note.ChannelId, note.PosCaliAccel01);
			// The size follows the lane width at the note's depth: 240 / 1040 ≈ 0.23 at the top
			// and 1 on the line. At 0.5 the scale is 640 / 1040 ≈ 0.62, so the note is about 80 ×
			// 25.
			float scale = Mathf.Lerp(TopWidth, BottomWidth, note.PosAccel01) / BottomWidth;
			note.Size2d = new Vector2(NoteWidth * scale, NoteHeight * scale);
			note.RenderSize2d = note.Size2d;
			note.Rect2d = new Rect(note.Pos2d.x - note.Size2d.x * 0.5f, note.Pos2d.y - note.Size2d.y * 0.5f, note.Size2d.x, note.Size2d.y);
			// The touch area has the note's width but the taller TouchHeight, centered on the same
			// point, so touches slightly off the note still hit it.
			note.TouchSize2d = new Vector2(NoteWidth * scale, TouchHeight * scale);
			note.TouchRect2d = new Rect(note.Pos2d.x - note.TouchSize2d.x * 0.5f, note.Pos2d.y - note.TouchSize2d.y * 0.5f, note.TouchSize2d.x, note.TouchSize2d.y);
		}

		/// <summary>
		/// Only positive positions are raised to the power, since a fractional power of a negative
		/// number is NaN. With Acceleration 2, 0.5 becomes 0.25, so notes start slow and speed up.
		/// </summary>
		float Accelerate(float pos01) { return 0f < pos01 ? Mathf.Pow(pos01, Acceleration) : pos01; }

		Vector2 LanePoint(int channel, float pos01)
		{
			// The channel is clamped into range and mapped to -0.5..0.5 across the lane. With 13
			// tracks, channel 6 is the center and channel 0 sits at x -120 at the top and -520 on
			// the line.
			float x01 = Mathf.Clamp(channel, 0, IngameView.TRACK_MAX_NUM - 1) / (float)(IngameView.TRACK_MAX_NUM - 1) - 0.5f;
			// The unclamped lerp lets notes past the judgement line (pos01 > 1) keep moving below
			// BottomY instead of piling up on it.
			return new Vector2(Mathf.LerpUnclamped(x01 * TopWidth, x01 * BottomWidth, pos01), Mathf.LerpUnclamped(TopY, BottomY, pos01));
		}

		public void BeginRender()
		{
			// This runs before each frame's RenderNote and RenderLongLine calls, so the lists hold
			// only the current frame.
			RenderedNotes.Clear();
			RenderedLongLines = 0;
		}

		public void RenderNote(IngameView.Note note, float beat01) { RenderedNotes.Add(note); }

		public void RenderLongLine(IngameView.Note from, IngameView.Note to, float beat01, bool isMiss) { ++RenderedLongLines; }

		public void RenderSide(float beat01) { SideBeat = beat01; }

		public void EndRender(IngameView.TrackInfo[] tracks)
		{
			if (null == tracks) return;
			// The state array is reallocated only when the track count changes.
			if (null == TrackStates || TrackStates.Length != tracks.Length) TrackStates = new IngameView.TrackInfo.TRACK_STATE[tracks.Length];
			for (int i = 0; i < tracks.Length; ++i) TrackStates[i] = null != tracks[i] ? tracks[i].State : IngameView.TrackInfo.TRACK_STATE.None;
		}

		public void RenderNoteGuide(IngameView.Note note) { NoteGuides.Add(note.Id); }

		public void HideNoteGuide(IngameView.Note note) { NoteGuides.Remove(note.Id); }

		public void RenderJudgement(IngameView.Note note, uint combo, bool isFirst)
		{
			LastJudgement = note.Judge;
			Combo = combo;
			// A combo of 0 clears the label instead of showing "0".
			SetLabel(ComboLabel, 0 < combo ? combo.ToString() : string.Empty);
		}

		public void RenderCardBonus(IngameView.Note note, uint bonus) { CardBonus = bonus; }

		public void RenderCoolbomb(IngameView.Note note, bool isFirst) { ++CoolbombCount; }

		public void RenderLongCoolbomb(bool isLongTouch, int leftChannel, int rightChannel)
		{
			IsLongTouch = isLongTouch;
			LongLeftChannel = leftChannel;
			LongRightChannel = rightChannel;
		}
		#endregion
	}
}
