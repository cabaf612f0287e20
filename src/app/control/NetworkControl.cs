using UnityEngine;
using System;
using System.Collections;

using com.quaretra.superstar.client;
using Client = com.quaretra.superstar.client.Client;
using Type = com.quaretra.superstar.app.control.SceneControl.SCENE_TYPE;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control.external;
using com.quaretra.superstar.app.control.contents;


namespace com.quaretra.superstar.app.control {

/// NetworkControl
/// 
/// 네트워크 초기화 컨트롤러.
/// Open에서 필요한 데이터를 모두 체크하여 로그인을 할 수 있는 환경이 되었을 때
/// Complete 를 리턴한다.
/// 
/// 대략 아래와 같은 흐름.
/// 
/// 1. <color=blue>Url Check (서버 할당)</color>
/// 2. <color=blue>Server Check (정상 상태인지 체크)</color>
/// 3. <color=green>Complete (Login Enabled)</color>

public static class NetworkControl {
	private const string CLASSNAME = "NetworkControl";

	public enum STATE
	{
		None = 0,
		CheckServerUrl,
		CheckServerUrlFailed,
		CheckServerStatus,
		CheckServerStatusFailed,

		Complete
	}
	static Coroutine Co_;

	public static bool IsOpened { get; private set; }
	public static STATE State { get; private set; }
	public static bool IsDone { get; private set; }
	public static bool IsValid	{ get {	return STATE.Complete == State; }	}

	public static void Open() {
		// Close runs first so a repeated Open restarts the whole sequence from a clean state
		// instead of stacking a second coroutine on top of the first.
		Close ();

		IsOpened = true;
		//--- 항상 켠다.
		Client.instance.stopAll ();
		// stopAll leaves the client paused if it was paused, so the pause flag is cleared here or
		// no request would go out.
		if(Client.instance.isPaused) {
			Client.instance.pause(false);//stopAll을 하면 paused쪽도 false해줄 필요가 있다.
		}

		//--- 업데이트 에러 허용 체크
		Client.NetworkHandler.updateDisposeEnabled = true;

		LoginControl.Open();
		AnySdkControl.Open ();
		ApiExceptControl.Open ();
		// The signal passed in is never cancelled from here; the coroutine stops when Close
		// removes it through the task manager.
		Co_ = CoroutineTaskManager.AddTask(OnOpen(new CancellableSignal()));
	}

	public static void Close ()
	{
		if (IsOpened) {
			IsOpened = false;
			State = STATE.None;
			IsDone = false;
		
			if(null != Co_) {
				CoroutineTaskManager.RemoveTask(Co_);
				Co_ = null;
			}

			AnySdkControl.Close ();
			TimeControl.Close ();
			contents.UserControl.Close ();
			ApiExceptControl.Close ();

			// for check server check result
			ServerState = SERVER_STATE.Unknwon;

			// for timecheck
			NeedUpdateTimeControl = false;

			//--- 항상 끈다.
			Client.instance.stopAll();
		}
	}

	/// <summary>
	/// Each wait loop yields at least one frame, so event callbacks can set the endpoint or server
	/// state before the loop condition is checked again.
	/// </summary>
	static IEnumerator OnOpen(CancellableSignal signal)
	{
		//--- 1. 서버 접속을 위해서 할당된 URL을 받아온다.
		State = STATE.CheckServerUrl;
		// In selectable-server builds the endpoint stays null until the developer picks a server,
		// so this wait can last as long as the selection screen stays open.
		CheckServerUrl ();
		do {
			//--- 이벤트 받을수 있도록 대기
			yield return 0;
			//--- 종료 체크
			if(CancellableSignal.IsCanceled(signal)) yield break;
		} while(!ServerUrlChecked);
		//--- 종료 체크
		if(CancellableSignal.IsCanceled(signal)) yield break;



		//--- 2. 정상적인 상태인지 체크
		State = STATE.CheckServerStatus;
		// A cancelled time sync leaves ServerState at Unknwon, so this loop keeps waiting until
		// Close removes the coroutine.
		CheckServerStatus ();
		do {
			//--- 이벤트 받을수 있도록 대기
			yield return 0;
			//--- 종료 체크
			if(CancellableSignal.IsCanceled(signal)) yield break;
		} while(ServerState == SERVER_STATE.Unknwon);
		//-- 종료 체크
		if(CancellableSignal.IsCanceled(signal)) yield break;



		//--- 로그인 가능
		IsDone = true;
		// Clearing Co_ here keeps a later Close from removing a task that has already finished.
		Co_ = null;
	}
















	#region 1. 서버 할당 체크

	public enum SERVER_STATE {
		Unknwon = 0,	// 초기화
		Online,			// 정상 상태
		Maintenance,	// 점검
		TimeOut,		// 타임아웃
		Updated,		// 업데이트 필요
		Error,			// 서버 문제
		Failed,			// 통신 문제 (Http Error)
	}
	/// <summary>
	/// The endpoint being non-empty is the only signal that step 1 is done; any non-empty value,
	/// including "error", ends the wait.
	/// </summary>
	public static bool ServerUrlChecked {
		get { return !string.IsNullOrEmpty (Client.endpoint); }
	}
	public static string ServerUrlCheckError { get; private set; }
	public static Exception ServerUrlCheckExcept { get; private set; }
	public static bool ServerUrlRedirectMode { get;	private set; }

	public static SERVER_STATE ServerState { get; private set; }
	public static int ServerStateErrCode { get; private set; }
	public static string ServerStateErrHttpStatus { get; private set; }

	static string URL_DEV		= "http://203.0.113.1:8888/api";
	static string URL_QA			= "http://203.0.113.2:8888";
	static string URL_REAL		= "http://server.game.example:8888/api";

	// CBT1 server url
	static string URL_FORMAL = "http://203.0.113.3:8888/api";

	// Submission server url
	static string URL_SUBMISSION = "http://203.0.113.4:8888";

	// CBT1 server url
	static string URL_CBT = "http://203.0.113.5:8888";

	// CBT2 server url
	static string URL_CBT2 = "http://203.0.113.6:8888/api";

	// Telecom server url
	static string URL_TELECOM = "http://203.0.113.7:8888/api";

	// Stress test server url
	static string URL_STRESS = "http://203.0.113.8:8888/api";

	/// <summary>
	/// An unrecognised server name leaves RedirectedServerType unchanged but still sets the
	/// redirected flag and the endpoint.
	/// </summary>
	static void SetupRedirection() {
		// 선택한 서버 정보로 버전과 데이터를 동기화 시킨다.
		VersionControl.IsRedirectedServerDatas = true;

		switch(ServerSetManager.serverName) {
		case "dev"		: VersionControl.RedirectedServerType = VersionControl.SERVER_TYPE.Dev; break;
		case "qa"		: VersionControl.RedirectedServerType = VersionControl.SERVER_TYPE.Qa; break;
			// Submission
		case "submission":
			VersionControl.RedirectedServerType = VersionControl.SERVER_TYPE.Submission; break;	
		case "cbt"		: VersionControl.RedirectedServerType = VersionControl.SERVER_TYPE.CBT; break;
		case "cbt2"		: VersionControl.RedirectedServerType = VersionControl.SERVER_TYPE.CBT2; break;
			// CBT1 server
		case "formal"		: VersionControl.RedirectedServerType = VersionControl.SERVER_TYPE.Formal; break;
			// Telecom server
		case "telecom"		: VersionControl.RedirectedServerType = VersionControl.SERVER_TYPE.Telecom; break;
		case "stress"		: VersionControl.RedirectedServerType = VersionControl.SERVER_TYPE.StressTest; break;
		}
		Client.endpoint = ServerSetManager.serverURL;
	}
	/// <summary>
	/// Clearing the endpoint first makes ServerUrlChecked false until a new address is chosen, so a
	/// stale address cannot end step 1 early.
	/// </summary>
	static void CheckServerUrl() {
		// 초기화
		Client.endpoint = null;

		ServerUrlCheckError = null;
		ServerUrlCheckExcept = null;
		ServerUrlRedirectMode = false;


		if (VersionControl.IsSelectableServer) {
			// 서버 체크
			if(string.IsNullOrEmpty(ServerSetManager.serverURL)) {
				// 서버 추가
				ServerSetManager.AddServerSet("dev"		, URL_DEV);
				ServerSetManager.AddServerSet("qa"		, URL_QA);
				// Submission
				ServerSetManager.AddServerSet("submission"		, URL_SUBMISSION);
				ServerSetManager.AddServerSet("cbt"		, URL_CBT);
				ServerSetManager.AddServerSet("cbt2"	, URL_CBT2);
				// CBT1
				ServerSetManager.AddServerSet("formal"		, URL_FORMAL);
				// Telecom
				ServerSetManager.AddServerSet("telecom"		, URL_TELECOM);
				ServerSetManager.AddServerSet("stress"	, URL_STRESS);

				ServerSetManager.OpenGUI(()=>SetupRedirection());
			}
			else {
				SetupRedirection();
			}

		} else {
			// A server type not listed here leaves the endpoint null, so step 1 would wait
			// forever.
			switch (VersionControl.ServerType) {
			case VersionControl.SERVER_TYPE.Dev:
				Client.endpoint = URL_DEV;
				break;
			case VersionControl.SERVER_TYPE.Qa:
				Client.endpoint = URL_QA;
				break;
			case VersionControl.SERVER_TYPE.Real:
				Client.endpoint = URL_REAL;
				break;
			case VersionControl.SERVER_TYPE.Submission:
				Client.endpoint = URL_SUBMISSION;
				break;
			case VersionControl.SERVER_TYPE.CBT:
				Client.endpoint = URL_CBT;
				break;
			case VersionControl.SERVER_TYPE.CBT2:
				Client.endpoint = URL_CBT2;
				break;
			case VersionControl.SERVER_TYPE.Formal:
				Client.endpoint = URL_FORMAL;
				break;
			case VersionControl.SERVER_TYPE.Telecom:
				Client.endpoint = URL_TELECOM;
				break;				
			case VersionControl.SERVER_TYPE.StressTest:
				Client.endpoint = URL_STRESS;
				break;				
			}
		}
	}
	#endregion
	#region 2. 서버 상태 체크
	static void CheckServerStatus() {
		// 서버 URL FailAction에서 서버 점검으로 처리되는 버그 픽스
		if ("error" == Client.endpoint) {
			ServerState = SERVER_STATE.Failed;
			ServerStateErrHttpStatus = "vc not found";
			return;
		}

		// Reset before the request so the step 2 wait loop blocks until the callback sets a final
		// state.
		ServerState = SERVER_STATE.Unknwon;

		// 시간 동기화는 반드시 먼저 들어가야 한다. (UpdateCheck에서 종료시키기 때문에)
		TimeControl.Open ((Client.NetworkHandler handle) => {
			//--- 상태 설정
			State = (handle.isSucceed) ? STATE.Complete : STATE.CheckServerStatusFailed;

			//--- 결과 해석
			if(handle.isSucceed) {
				// Play count and time are sent only after the server answers, so they reach
				// analytics only once the connection works.
				ServerState = SERVER_STATE.Online;

				// 게임 플레이 정보가 있으면 보낸다.
				if(GameControl.PlayCount > 0 || GameControl.PlayTime > 0) {
					SSFiveRocks.TrackEvent("OncePlay","Count",(long)GameControl.PlayCount);
					SSFiveRocks.TrackEvent("OncePlay","Time",GameControl.PlayTime);
				}

			} else if(handle.isCanceled) {
				ServerState = SERVER_STATE.Unknwon;
			} else if(handle.isFailed) {
				//--- 코드 통일
				ServerStateErrCode = handle.code;
				Debug.LogWarning (string.Format ("ERROR:{0}", handle));
				
				if(handle.status == Client.NetworkHandler.STATUS.FailedHttp) {
					// Http 통신 오류
					ServerState = SERVER_STATE.Failed;
					ServerStateErrHttpStatus = handle.httpErrorStatus;
                }
                else if (handle.status == Client.NetworkHandler.STATUS.FailedTimeout)
                {
                    ServerState = SERVER_STATE.TimeOut;
                }
				else if(handle.code == -2003) {
					ServerState = SERVER_STATE.Updated;
				} else {
					// 서버 통신 오류
					ServerState = SERVER_STATE.Error;
					ServerStateErrCode = handle.code;
				}
			} else {
				ServerState = SERVER_STATE.Unknwon;
			}
		});
	}
	#endregion

	#region 3. 기타 처리
	/// <summary> 시간 보정이 업데이트 되어야 함을 명시. </summary>
	static public bool NeedUpdateTimeControl = false;

	/// <summary> 시간 보정 (초) 단위, 20초보다 더 차이가 날경우 업데이트. </summary>
	static public float TimeSyncCheckRange = 20f;

	/// <summary>
	/// Call once per frame so network errors that were held back get disposed.
	/// </summary>
	public static void Update() {
		// 에러 처리 대기 체크
		Client.NetworkHandler.updateDispose ();
	}

	/// <summary> 시간 동기화를 체크하여 적당한 시점에 동기화 되도록 UPDATE 처리 합니다. (동기화 할 때는 네트워크 업데이트가 이루어지지 않습니다.) </summary>
	public static bool CheckTimeSync() {

		// Nothing is checked before the network is opened, so a closed network never reports a
		// pending sync.
		if(!IsOpened)
			return false;

		// Drift is the absolute gap between server-corrected time and device time; for example 25
		// s apart exceeds the 20 s range and triggers a resync.
		float diff = Mathf.Abs((float)(TimeControl.RealTime - TimeControl.RealTimeBySystem).TotalSeconds);

		// A refresh is also forced when NeedUpdateTimeControl is set, even if the drift is within
		// range.
		if(TimeSyncCheckRange < diff	// 체크 오차 범위보다 오래 있는 경우, 업데이트 처리
			|| NeedUpdateTimeControl	// 상태 갱신 시, 업데이트 처리
			) {
			//--- network조건 넣기
			//--- 인게임은 제외 해야한다.
			if(LoginControl.IsLogined &&						// 로그인 됐는지 체크
				SceneControl.SceneId != Type.Ingame &&			// 인게임이 아님
				SceneControl.SceneId !=Type.IngameLoading &&	// 인게임로딩 아님
				SceneControl.SceneId != Type.Entry				// 첫화면 아님
				) {

				//--- 연결 블로킹
				SceneControl.AppSuspend();
				// The app stays suspended with the indicator shown until the refresh succeeds; a
				// failed refresh leaves both as they are and keeps the flag set.
				LoadingIndicator.ActiveTwo();
				// 처리. 순서 정렬 처리에 이벤트 적용
				TimeControl.Refresh((Client.NetworkHandler handler) => {
					if(handler.isSucceed) {
						//--- 연결 블로킹 해제
						SceneControl.AppResume();
						LoadingIndicator.CompleteTwo();
						NeedUpdateTimeControl = false;
					}
				} , false);
				return true;
			}
			// Where a refresh is not allowed (not logged in, in game, loading or on the entry
			// screen), the need is remembered so a later call retries.
			NeedUpdateTimeControl = true;
			return true;

		}
		return NeedUpdateTimeControl;
	}
	#endregion
}


}
