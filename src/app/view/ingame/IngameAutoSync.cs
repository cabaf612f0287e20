/*
 * Runs a timing-calibration tutorial as a state machine on State. Start copies the inspector sync
 * bounds into statics and enters Step0_Initial, and Update moves between states each frame by
 * polling IngameView.Instance and its State. During a play, each judged play note drives one
 * SyncNote marker and stores its signed timing offset. After the first play, CalculateTotalSyncSec
 * turns the valid offsets into one offset, which the player can apply to Setting.Calibration and
 * replay, or reset. SetState switches the visible step panels and touch handling, and the button
 * handlers start each new play.
 */
using System.Collections.Generic;
using UnityEngine;

using com.quaretra.superstar.app.view.main;
using Loca = com.quaretra.superstar.app;

namespace com.quaretra.superstar.app.view.ingame {
	public class IngameAutoSync : View {

		public enum STATE {
			Step0_Initial,
			Step1_CheckYourRhythm,
			Step1_CheckYourRhythmReady,
			Step2_DefaultPlay,
			Step3_Wait,
			Step3_WaitFinally,
			Step4_1_Nice,
			Step4_2_Bad,
			Step6_SyncPlay,
			Step7_SyncWait,
			Step8_Great,
		}

		/// <summary>
		/// Makes the league event fire at most once per instance, on the first entry into
		/// Step4_2_Bad or Step8_Great during tutorial play.
		/// </summary>
		private bool IsTutorialNotRequestLeague = true;

		public UIPanel Panel;

		public UICache Step1;
		public UICache Step1Touch;

		public UICache Step1TouchText;

		public UICache Step1TouchSync;
		public UICache Step1TouchSync_Kr;

		public UICache Step3;

		public UICache Step4_1;
		public UICache Step4_1Text;
		public UICache Step4_1Text_Kr;

		public UICache Step4_2;
		public UICache Step4_2Text;
		public UICache Step4_2Text_Kr;

		public UICache Step8;
		public UICache Step8Text;
		public UICache Step8Text_Kr;

		#region not editable

		/// <summary>
		/// Set in the inspector and copied into the statics in Start, so the nested SyncNote.SetPos
		/// can read the bounds without a reference to this view.
		/// </summary>
		public float SyncStart_;
		public float SyncCenter_;
		public static float SyncStart;
		public static float SyncCenter;

		[System.Serializable]
		public class SyncNote {

			public UICache Base;

			public UICache Note;
			public UICache Stop;
			public UICache Check;

			public AnimationClip TimingAppear;
			public AnimationClip TimingDisappear;

			private AnimationState TimingAppearState;
			private AnimationState TimingDisappearState;

			public UINumber TimingPos;
			public UINumber TimingNeg;

			[HideInInspector] public bool IsTimingAppear;
			[HideInInspector] public float DeltaSec;

			[HideInInspector] public bool IsValid;

			/// <summary>
			/// Caches the two animation states by clip name; Awake calls this for every note before
			/// any timing animation plays.
			/// </summary>
			public void Open() {
				TimingAppearState = Base.animation[TimingAppear.name];
				TimingDisappearState = Base.animation[TimingDisappear.name];
			}

			public void Hide() {
				Note.gameObject.SetActive(false);
				Stop.gameObject.SetActive(false);
				Check.gameObject.SetActive(false);
			}

			public void ShowNote() {
				Note.gameObject.SetActive(true);
				Stop.gameObject.SetActive(false);
				Check.gameObject.SetActive(false);
			}

			public void ShowStop() {
				Note.gameObject.SetActive(false);
				Stop.gameObject.SetActive(true);
				Check.gameObject.SetActive(false);
			}

			public void ShowCheck() {
				Note.gameObject.SetActive(false);
				Stop.gameObject.SetActive(false);
				Check.gameObject.SetActive(true);
			}

			/// <summary>
			/// Interpolates linearly from SyncStart at 0 to SyncCenter at 1; with SyncStart -100,
			/// SyncCenter 0 and t01 0.5, y becomes -50.
			/// </summary>
			public void SetPos(float t01) {
				Vector3 localPosition = Base.transform.localPosition;
				localPosition.y = SyncStart + (SyncCenter - SyncStart) * t01;
				Base.transform.localPosition = localPosition;
			}

			public void Invalid() {
				IsValid = false;
			}

			/// <summary>
			/// Shows the sign, whole seconds and truncated hundredths separately: deltaSec -0.137
			/// gives sign 1, whole 0 and hundredths 13. Marks the note valid so
			/// CalculateTotalSyncSec counts it.
			/// </summary>
			public void PlayTimingAppear(float deltaSec) {
				TimingPos.SelectedSign = (0f <= deltaSec ? 0 : 1);
				float f = Mathf.Abs(deltaSec);
				uint u00 = (uint) f;
				uint u01 = (uint) ((f - (float) u00) * 100);
				TimingPos.ForceSetValue(u00);
				TimingNeg.ForceSetValue(u01);

				Base.ChangeAnimByClipAndState(TimingAppear, TimingAppearState);
				Base.animation.ForcePlay();

				DeltaSec = deltaSec;
				IsValid = true;
				IsTimingAppear = true;
			}

			public void PlayTimingDisappear() {
				Base.ChangeAnimByClipAndState(TimingDisappear, TimingDisappearState);
				Base.animation.ForcePlay();

				IsTimingAppear = false;
			}

		}
		public SyncNote[] SyncNotes;

		/// <summary>
		/// Orders notes by ascending DeltaSec, so the gap list below runs from the earliest offset
		/// to the latest.
		/// </summary>
		static int SyncNoteSortComparer(SyncNote l, SyncNote r) {
			return l.DeltaSec > r.DeltaSec ? 1 : l.DeltaSec < r.DeltaSec ? -1 : 0;
		}
		private FastArray<SyncNote> SortedSyncNotes;

		private struct DistanceInfo { 
			public float Start; public float End; public float Distance;
		}
		private FastValueArray<DistanceInfo> Distances;

		public UICache TotalSync;
		public UINumber TotalSyncPos;
		public UINumber TotalSyncNeg;

		[HideInInspector] public float TotalSyncSec;

		/// <summary>
		/// Fails when fewer than six notes are valid. Otherwise it sorts the offsets, builds the
		/// gaps between neighbours and drops the two largest gaps. The rest must span under 0.2 s,
		/// and the result is the middle of that span. Example offsets -0.05, -0.02, 0, 0.01, 0.03,
		/// 0.15 give gaps 0.03, 0.02, 0.01, 0.02, 0.12. Dropping 0.12 and 0.03 leaves a span from
		/// -0.02 to 0.03, which is 0.05 wide, so TotalSyncSec is 0.005.
		/// </summary>
		private void CalculateTotalSyncSec() {
			int cnt = 8;
			for(int i = 0; i < SyncNotes.Length; ++i) {
				if(SyncNotes[i].IsValid) {
					--cnt;
				}
			}
			if(2 < cnt) {
				IsAutoSyncSucceed = false;
				TotalSyncSec = 0f;
				return;
			}

			SortedSyncNotes.Clear();
			for(int i = 0; i < SyncNotes.Length; ++i) {
				if(SyncNotes[i].IsValid) {
					SortedSyncNotes.Add(SyncNotes[i]);
				}
			}
			SortedSyncNotes.Sort(SyncNoteSortComparer);

			Distances.Clear();
			for(int i = 0; i < SortedSyncNotes.Count - 1; ++i) {
				DistanceInfo info = new DistanceInfo();
				info.Start = SortedSyncNotes[i].DeltaSec;
				info.End = SortedSyncNotes[i + 1].DeltaSec;
				info.Distance = info.End - info.Start;
				Distances.Add(info);
			}

			// Strict > keeps the first index on ties; when all gaps are zero, index 0 is removed.
			for(int J = 0; J < 2; ++J) {
				float maxDelta = 0f;
				int maxIndex = 0;
				for(int i = 0; i < Distances.Count; ++i) {
					DistanceInfo distance = Distances[i];
					if(distance.Distance > maxDelta) {
						maxDelta = distance.Distance;
						maxIndex = i;
					}
				}
				Distances.RemoveAt(maxIndex);
			}

			// Uses the start of the first remaining gap and the end of the last one, so dropped
			// gaps at either end trim outlying offsets from the span.
			float maxValue = Distances[Distances.Count - 1].End - Distances[0].Start;
			IsAutoSyncSucceed = (0.2f > maxValue);
			if(IsAutoSyncSucceed) {
				const float ValueMax = 0.2f;
				float midStart = Distances[0].Start + maxValue * 0.5f;
				TotalSyncSec = Mathf.Clamp(midStart, -ValueMax, ValueMax);
			}
			else {
				TotalSyncSec = 0f;
			}
		}

		/// <summary>
		/// Uses the same sign, whole-second and hundredths split as PlayTimingAppear.
		/// </summary>
		private void AppearTotalSync(bool isGood) {
			UICache self = TotalSync;
			UINumber pos = TotalSyncPos;
			UINumber neg = TotalSyncNeg;

			pos.SelectedSign = (0f <= TotalSyncSec ? 0 : 1);
			float f = Mathf.Abs(TotalSyncSec);
			uint u00 = (uint) f;
			uint u01 = (uint) ((f - (float) u00) * 100);
			pos.ForceSetValue(u00);
			neg.ForceSetValue(u01);

			self.AnimationPlayAndShow(true, true);
		}

		#endregion

		#region AutoSyncWaitingState

		private float AutoSyncWaitingStartSec;
		private int AutoSyncWaitingStep;

		private bool IsAutoSyncSucceed;

		#endregion


		/// <summary>
		/// Shows the default text variants and hides the _Kr ones. It sizes the sort and gap
		/// buffers to SyncNotes, which bounds how many valid notes they hold.
		/// </summary>
		private void Awake() {
			IngameView.IsTutorialNext = false;

			Step1TouchSync.gameObject.SetActive(true);
			Step1TouchSync_Kr.gameObject.SetActive(false);

			Step4_1Text.gameObject.SetActive(true);
			Step4_1Text_Kr.gameObject.SetActive(false);

			Step4_2Text.gameObject.SetActive(true);
			Step4_2Text_Kr.gameObject.SetActive(false);

			Step8Text.gameObject.SetActive(true);
			Step8Text_Kr.gameObject.SetActive(false);

			// setup
			SortedSyncNotes = new FastArray<SyncNote>(SyncNotes.Length);
			Distances = new FastValueArray<DistanceInfo>(SyncNotes.Length - 1);

			// open
			for(int i = 0; i < SyncNotes.Length; ++i) {
				SyncNote note = SyncNotes[i];
				note.Open();
			}
		}

		/// <summary>
		/// Step0_Initial hits the default case in SetState, so only State is set; Update then waits
		/// for IngameView.Instance.
		/// </summary>
		private void Start() {
				SyncStart = SyncStart_;
				SyncCenter = SyncCenter_;

			SetState(STATE.Step0_Initial);
		}

		#region Funcs

		private void ClearSyncNotes() {
			for (int i = 0; i < SyncNotes.Length; ++i) {
				SyncNote note = SyncNotes[i];
				note.SetPos(0f);
				note.Hide();
			}
		}

		private void DisappearSyncNoteTimings() {
			for (int i = 0; i < SyncNotes.Length; ++i) {
				SyncNote note = SyncNotes[i];
				note.PlayTimingDisappear();
			}
		}


		/// <summary>
		/// Uses step codes 1, 3, 7, 41, 42 and 8, and step 3 and 7 share one panel. UICamera touch
		/// processing is on only for the interactive steps 1, 41, 42 and 8, so it is off during
		/// plays and waits.
		/// </summary>
		private void SetStep(int step) {
			Step1.gameObject.SetActive(1 == step);

			Step3.gameObject.SetActive(step == 3 || 7 == step);

			Step4_1.gameObject.SetActive(41 == step);
			Step4_2.gameObject.SetActive(42 == step);

			Step8.gameObject.SetActive(8 == step);

			UICamera.EnableProcessTouch = (step == 1 || step == 41 || step == 42 || 8 == step);
		}

		public STATE State;

		private void SetState(STATE state) {
			State = state;

			switch (State) {
				case STATE.Step1_CheckYourRhythm: {
					SetStep(1);

					TotalSync.AnimationPlayAndShow(false, true);

					Step1Touch.gameObject.SetActive(false);
					Step1TouchText.AnimationPlayAndShow(false, true);

					ClearSyncNotes();

					// Clears calibration and resyncs the notes so the first play measures
					// uncalibrated timing.
					Setting.Calibration = 0f;
					IngameView mainView = IngameView.Instance;
					if (mainView) {
						mainView.ResyncNotes();
					}
					break;
				}
				case STATE.Step1_CheckYourRhythmReady: {
					Step1Touch.gameObject.SetActive(true);
					Step1TouchText.AnimationPlayAndShow(true, true);
					break;
				}
				case STATE.Step2_DefaultPlay:
				case STATE.Step6_SyncPlay: {
					SetStep(STATE.Step2_DefaultPlay == state ? 2 : 6);

					IngameView mainView = IngameView.Instance;
					if (mainView) {
						mainView.GameFireRun();
					}
					break;
				}
				case STATE.Step3_Wait:
				case STATE.Step7_SyncWait: {
					SetStep(STATE.Step3_Wait == state ? 3 : 7);

					DisappearSyncNoteTimings();
					break;
				}
				// Records the start time for the timed compute-then-result steps in Update.
				case STATE.Step3_WaitFinally: {
					AutoSyncWaitingStartSec = Time.time;
					AutoSyncWaitingStep = 0;
					break;
				}
				case STATE.Step4_1_Nice: {
					SetStep(41);

					AppearTotalSync(true);
					break;
				}
				case STATE.Step4_2_Bad:
				case STATE.Step8_Great: {
					SetStep(State == STATE.Step4_2_Bad ? 42 : 8);
					
					if(IngameView.IsTutorialPlay && IsTutorialNotRequestLeague) {
						IsTutorialNotRequestLeague = false;
						IngameView mainView = IngameView.Instance;
						if (mainView) {
							mainView.DoEvent((int) IngameView.EVENT.DeprecatedInterface_SendLeague);
						}
					}
					break;
				}

				default:
					break;
			}
		}

		#endregion

		/// <summary>
		/// Advances the state machine and, during plays, maps the running notes onto SyncNotes.
		/// </summary>
		private void Update() {
			switch (State) {
				case STATE.Step0_Initial: {
					IngameView mainView = IngameView.Instance;
					if (mainView) {
						// Reparents under mainView.Root while keeping the local position and
						// resetting the scale.
						Vector3 p = CachedTransform.localPosition;
						CachedTransform.parent = mainView.Root.transform;
						CachedTransform.localScale = Vector3.one;
						CachedTransform.localPosition = p;
						
						Panel.ResetRoot();
						
						SetState(STATE.Step1_CheckYourRhythm);
					}
					break;
				}
				
				case STATE.Step1_CheckYourRhythm:
				{
					IngameView mainView = IngameView.Instance;
					if (mainView && IngameView.STATE.ReadyToStart == mainView.State) {
						SetState(STATE.Step1_CheckYourRhythmReady);
					}
					break;
				}
				
				case STATE.Step1_CheckYourRhythmReady:
					break;
				
				case STATE.Step2_DefaultPlay:
				case STATE.Step6_SyncPlay: {
					IngameView mainView = IngameView.Instance;
					if(mainView) {
						if(IngameView.STATE.Stopped == mainView.State) {
							mainView.Reset();
							SetState(STATE.Step2_DefaultPlay == State ? STATE.Step3_Wait : STATE.Step7_SyncWait);
						}
						else if(IngameView.STATE.Running == mainView.State) {
							FastArray<IngameView.Note> notes = mainView.Notes;

							// Counts play notes in order, counting a long note only at its start.
							// That count is the SyncNotes index, so SyncNotes needs at least that
							// many entries.
							int syncNoteIndex = -1;
							for(int i = 0; i < notes.Count; ++i) {
								IngameView.Note note = notes[i];
								if(!note.IsPlayNote) {
									continue;
								}
								if(note.IsLongNote && !note.IsLongStart) {
									continue;
								}
								++syncNoteIndex;

								SyncNote sn = SyncNotes[syncNoteIndex];
								// An active Stop marks a note that was already judged, so its
								// marker stays where it stopped.
								if(sn.Stop.gameObject.activeSelf) {
									continue;
								}

								// make
								float t01 = note.PosCali01;
								// Maps t01 from [0.875, 1] onto [0, 1]; t01 0.9375 gives 0.5, and
								// anything earlier stays 0 and hidden.
								float syncT01 = (0.875f <= t01 ? ((t01 - 0.875f) * 8) : 0);
								// show
								if(syncT01 > 0) {
									if(!sn.Note.gameObject.activeSelf) {
										sn.ShowNote();
									}

									sn.SetPos(syncT01);

									if(IngameView.JUDGEMENT.None != note.Judge) {
										sn.ShowStop();

										// d is the judged tick minus the calibrated tick.
										// TickToSec gets its magnitude, and the sign is put back
										// when the timing is shown.
										int d = (note.JudgeTick - note.TickCali);
										float deltaSec = mainView.Context.TickToSec(0 < d ? d : -d);

										// Offsets beyond 0.2 s, or a Miss judgement, are excluded
										// from the calculation.
										if(IngameView.JUDGEMENT.Miss == note.Judge || 0.2f < deltaSec || -0.2f > deltaSec) {
											sn.Invalid();
										}
										else {
											sn.PlayTimingAppear(0 < d ? deltaSec : -deltaSec);
										}

										// Dismisses the other timing popups, so only the latest
										// judged note shows one.
										for(int j = 0; j < SyncNotes.Length; ++j) {
											if(j == syncNoteIndex) continue;

											if(SyncNotes[j].IsTimingAppear) {
												SyncNotes[j].PlayTimingDisappear();
											}
										}
									}
								}
							}
						}
					}
					break;
				}
				
				case STATE.Step3_Wait:
				case STATE.Step7_SyncWait: {
					bool isAllMoved = true;
					for(int i = 0; i < SyncNotes.Length; ++i) {
						SyncNote sn = SyncNotes[i];

						if(sn.Check.gameObject.activeSelf) {
							continue;
						}

						isAllMoved = false;

						// Moves each marker 0.5 units per frame toward SyncCenter, so the speed
						// depends on frame rate. It snaps on arrival and shows the check, and once
						// every marker is checked the state moves on.
						Vector3 localPosition = sn.Base.transform.localPosition;
						if(localPosition.y < SyncCenter) {
							localPosition.y += 0.50f;
							if(localPosition.y >= SyncCenter) {
								localPosition.y = SyncCenter;

								sn.ShowCheck();
							}
						}
						else {
							localPosition.y -= 0.50f;
							if(localPosition.y <= SyncCenter) {
								localPosition.y = SyncCenter;

								sn.ShowCheck();
							}
						}
						sn.Base.transform.localPosition = localPosition;
					}
					if(isAllMoved) {
						SetState(STATE.Step3_Wait == State ? STATE.Step3_WaitFinally : STATE.Step8_Great);
					}

					break;
				}

				case STATE.Step3_WaitFinally: {
					float sec = Time.time - AutoSyncWaitingStartSec;

					// Computes the result 0.25 s after the wait starts and shows it at 0.5 s. The
					// step counter makes each action run only once.
					if(0 == AutoSyncWaitingStep && 0.25f <= sec) {
						AutoSyncWaitingStep = 1;
						CalculateTotalSyncSec();
					}
					else if(1 == AutoSyncWaitingStep && 0.50f <= sec) {
						AutoSyncWaitingStep = 2;

						if(IsAutoSyncSucceed) {
							SetState(STATE.Step4_1_Nice);
						}
						else {
							SetState(STATE.Step4_2_Bad);
						}
					}

					break;
				}

				case STATE.Step8_Great: {
					break;
				}
			}
		}

		#region Hits

		private void OnTouchToStart(GameObject go) {
			IngameView mainView = IngameView.Instance;
			if(mainView) {
				mainView.PlaySfx(IngameView.INGAME_SFX.SELECT);
			}

			SetState(STATE.Step2_DefaultPlay);
		}

		/// <summary>
		/// Applies the computed offset, resyncs the notes and starts the second, calibrated play.
		/// </summary>
		private void OnReplayAndSyncApply(GameObject go) {
			Setting.Calibration = TotalSyncSec;
			IngameView mainView = IngameView.Instance;
			if(mainView) {
				mainView.ResyncNotes();
				mainView.PlaySfx(IngameView.INGAME_SFX.SELECT);
			}

			ClearSyncNotes();
			SetState(STATE.Step6_SyncPlay);
		}
		private void OnReset(GameObject go) {
			// Zeroes both the calibration and the result, then repeats the first play.
			Setting.Calibration = TotalSyncSec = 0f;
			IngameView mainView = IngameView.Instance;
			if(mainView) {
				mainView.ResyncNotes();
				mainView.PlaySfx(IngameView.INGAME_SFX.CANCEL);
			}

			TotalSync.AnimationPlayAndShow(false, true);

			ClearSyncNotes();
			SetState(STATE.Step2_DefaultPlay);
		}
		private void OnNext(GameObject go) {
			IngameView mainView = IngameView.Instance;
			if(null == mainView) {
				return;
			}
			mainView.PlaySfx(IngameView.INGAME_SFX.SELECT);

			// After the fade, a tutorial play polls each wait tick until IsTutorialNext becomes
			// true before clearing the tutorial; otherwise it clears right away.
			Fade.Out(Color.black, 0.6f, delegate() {
				if(IngameView.IsTutorialPlay && !IngameView.IsTutorialNext) {
					Wait.ActiveWithProgress(1e8f, true, delegate(Wait.Data waitData) {
						if(!LoadingIndicator.IsActive) {
							LoadingIndicator.Active();
						}
						if(IngameView.IsTutorialNext) {
							LoadingIndicator.Complete();
							Wait.Complete(waitData);

							mainView.DoEvent((int) IngameView.EVENT.DeprecatedInterface_ClearTutorial);
						}
					});
				}
				else {
					mainView.DoEvent((int) IngameView.EVENT.DeprecatedInterface_ClearTutorial);
				}
			});
		}
		#endregion
	}
}
