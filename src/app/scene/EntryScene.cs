/*
 * Runs the entry sequence before the title screen as a chain of states, each installing a check
 * through StateTask that moves to the next state. Ready waits 0.3 seconds. Play starts the view's
 * intro and a logo sound until the view clears Play. Wait shows the rear panel and title movie and
 * hides the background until emblems are loaded and networking is done. Complete opens the title
 * scene.
 */
using UnityEngine;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.scene;

namespace com.quaretra.superstar.app.scene
{
	/// <summary>
	/// 게임 진입전, 로딩 처리를 담당합니다.
	/// </summary>
	public class EntryScene : com.quaretra.superstar.app.control.based.Scene
	{
		#region Private - Values
		public enum STATE
		{
			None,
			Ready,
			Play,
			Wait,
			Complete
		}
		#endregion

		#region Overridings
		protected override void OnOpen()
		{
			// UI 클래스 캐싱.
			MainView = (EntryView)MainViewComponent;

			SleepTimeoutWrapper.SetNeverSleep();
			GamePanels.Instance.ResetAll();
			GameControl.IsSkipTitleLoading = false;

			// 캐릭터 뷰 사전 로딩. portrait백그라운드 로딩때문에 필요함.
			MainView.AddEvent((int)EntryView.GUI_EVT.OPEN_CHARACTER, (evt, go) => {
				// Emblem building is cancelled through a signal that reports true once this scene
				// is no longer open.
				view.EmblemInfo.BuildEmblemsRuntime(new CancellableSignal(() => !IsOpened));
			});
			
			SetStateReady();

			SceneControl.IsEnableBackButton = false;
		}
		
		protected override void OnClose()
		{
			MainView = null;

			// 씬 전환.
			SceneControl.IsUpdateGC = true;
		}

		protected override void OnBack()
		{
			// 앱에서 나가시겠습니까?
			ViewControl.OpenExitPopup();
		}
		#endregion
		
		#region Private - Setup State
		private void SetStateReady()
		{
			SetState((int)STATE.Ready);
			ReadyWaitDelay = 0.3f;
			ReadyStart = Time.time;
			
			StateTask(() => {
				var current = Time.time;
				var elapsed = current - ReadyStart;
				

				// Example: a start at 12.0 s and a check at 12.31 s give 0.31 elapsed, which
				// reaches the 0.3 delay and moves on to Play.
				if (elapsed >= ReadyWaitDelay)
				{
					SetStatePlay();
				}
			});
		}
		
		private void SetStatePlay()
		{
			SetState((int)STATE.Play);
			MainView.Play = true;
			
			SoundFx.Play(AssetControl.SOUND_DALCOM_LOGO, 1f, 0.08f);

			StateTask(() => {
				// The view clears Play itself when its intro ends; until then this check does
				// nothing.
				if (!MainView.Play)
				{
					SetStateWait();
				}
			});
		}

		private void SetStateWait()
		{
			SetState((int)STATE.Wait);
			
			var panels = GamePanels.Instance;
			panels.RearPanel.Show();
			panels.Movie.Open((int)ViewControl.GetMovieType(SceneControl.SCENE_TYPE.Title), true);
			panels.Movie.Show();

			MainView.bg.SetActive(false);

			StateTask(() => {
				// Both emblem loading and networking must be done; the check repeats until they
				// are, with no time limit.
				if (IsAllCompleted)
				{
					SetStateComplete();
				}
			});
		}

		bool IsAllCompleted
		{
			get
			{
				return
					view.EmblemInfo.IsLoaded &&
					NetworkControl.IsDone;
			}
		}
		
		private void SetStateComplete()
		{
			SetState((int)STATE.Complete);

			// The title scene is opened with an empty delegate and a null third argument.
			SetStateOpenScene(SceneControl.SCENE_TYPE.Title,
				delegate {

				}, null);
		}
		#endregion

		
		#region Variables
		private EntryView MainView = null;
		private float ReadyWaitDelay = 0.3f;
		private float ReadyStart = 0f;
		#endregion
	}
}
