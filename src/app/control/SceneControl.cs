/*
 * Drives scene changes as a static state machine polled by Update each frame. OpenScene records
 * the target and first loads the level named "NextScene". When that load is done, OnNextScene
 * fires the changing callbacks and starts loading the target level. When the target level is done,
 * Update finds the root object named after it, strips its cameras, builds the matching Scene and
 * opens it, then fires the completion callback and listener. A request made while either load is
 * pending is parked in WaitScene and replayed after the current change completes.
 */
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.app.view;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.control
{

    public static class SceneControl
    {
        /// <summary>
        /// Key sent through BroadcastTunnel with false when ShowScene makes the scene root visible
        /// again.
        /// </summary>
        public const int SCREEN_LOCK = 7775;

        /// <summary>
        /// Each value is also an index into SceneName, so the order here must match SceneName's
        /// order; every value except None is also a key in SingleFactory.
        /// </summary>
        public enum SCENE_TYPE
        {
            None,

            Entry,
            Title,
            Lobby,
            Inventory,
            SelectMusic,
            IngameLoading,
            Ingame,
            Result
        }

        public enum STATE
        {
            NONE = -1,
        }

        public delegate void OnOpenChanging();
        public delegate void OnOpenChangingListener();
        public delegate void OnOpenComplete();
        public delegate void OnOpenCompleteListener();

        private const String CLASSNAME = "SceneControl";

        /// <summary>
        /// Backing field for IsUpdateGC. ClearValues writes true through the property and then
        /// false here, so the value ends as false.
        /// </summary>
        private static bool IsUpdateGC_ = false;


        /// <summary>
        /// Indexed by (int)SCENE_TYPE and used twice: OnNextScene loads the level with this name,
        /// and Update finds the root GameObject with the same name. For example, Lobby is 3 and
        /// maps to "LobbyScene".
        /// </summary>
        public static readonly String[] SceneName = new String[]
        {
            "Game",
            "EntryScene",
            "TitleScene",
            "LobbyScene",
            "InventoryScene",
            "SelectMusicScene",
            "IngameLoadingScene",
            "IngameScene",
            "ResultScene",
        };

        private delegate Scene FactoryFunc();

        /// <summary>
        /// Builds a fresh Scene each time Update finishes loading a level; None has no entry.
        /// </summary>
        private static Dictionary<SCENE_TYPE, FactoryFunc> SingleFactory = new Dictionary<SCENE_TYPE, FactoryFunc> {
			{SCENE_TYPE.Entry,           ()=> new EntryScene        () },
			{SCENE_TYPE.Title,           ()=> new TitleScene        () },
			{SCENE_TYPE.Lobby,           ()=> new LobbyScene        () },
			{SCENE_TYPE.Inventory,       ()=> new InventoryScene    () },
			{SCENE_TYPE.SelectMusic,     ()=> new SelectMusicScene  () },
			{SCENE_TYPE.IngameLoading,   ()=> new IngameLoadingScene() },
			{SCENE_TYPE.Ingame,          ()=> new IngameScene       () },
			{SCENE_TYPE.Result,          ()=> new ResultScene       () },
		};

        public static bool IsOpened { get; private set; }

        /// <summary>
        /// Called after the request's own Callback in Update. ClearValues nulls it, so Open and
        /// Close drop any listener set earlier.
        /// </summary>
        public static OnOpenCompleteListener CompleteListener = null;

        public static OnOpenChangingListener ChangingListener = null;

        /// <summary>
        /// Calls Close first so a repeated Open tears down the current scene; ClearValues then
        /// resets state even when Close did nothing.
        /// </summary>
        public static void Open()
        {
            Close();
            IsOpened = true;

            ClearValues();

            IsEnableBackButton = true;
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;

                if (SceneObject) { GameObject.Destroy(SceneObject); }

                // Both ids go back to None, so a later OpenScene records None as the previous
                // scene.
                PrevSceneId = SceneId = SCENE_TYPE.None;
                SceneObject = null;
                if (SceneInstance != null)
                {
                    SceneInstance.Close();
                    SceneInstance = null;
                }

                ClearValues();
            }
        }

        /// <summary>
        /// Resets all transition, hide, suspend and queue state, including both listeners.
        /// </summary>
        private static void ClearValues()
        {
            IsUpdateGC = true;
            IsSceneChanging = false;

            HideCount = 0;
            Callback = null;
            ChangingCallback = null;
            AsyncManager = null;
            AsyncManagerNext = null;
            WaitScene = null;

            ChangingListener = null;
            CompleteListener = null;

            IsUpdateGC_ = false;

            IsSuspended = false;
            IsResumeStart = false;
        }

        // => waiting
        public class WaitData
        {
            public SCENE_TYPE SceneId;
            public OnOpenComplete Callback;
            public OnOpenChanging Changing;

            public WaitData(SCENE_TYPE sceneId, OnOpenComplete callback, OnOpenChanging changing)
            {
                SceneId = sceneId;
                Callback = callback;
                Changing = changing;
            }
        }
        /// <summary>
        /// Holds at most one queued request; a second one is logged and dropped, so the first
        /// queued request wins.
        /// </summary>
        private static WaitData WaitScene = null;

        // => current scene
        public static SCENE_TYPE PrevSceneId { get; private set; }
        public static SCENE_TYPE SceneId { get; private set; }
        public static GameObject SceneObject { get; private set; }
        public static Scene SceneInstance { get; private set; }
        public static OnOpenComplete Callback { get; private set; }
        public static OnOpenChanging ChangingCallback { get; private set; }
        public static AsyncOperation AsyncManager { get; private set; }
        public static AsyncOperation AsyncManagerNext { get; private set; }
        public static bool IsSceneChanging { get; private set; }
        public static bool IsUpdateGC
        {
            get => IsUpdateGC_;
            set => IsUpdateGC_ = value;
        }

        private static void OpenSceneWait(SCENE_TYPE sceneId, OnOpenComplete callback = null, OnOpenChanging changing = null)
        {
            if (WaitScene != null)
            {
                Debug.LogError("OPEN_SCENE_DUPLICATED_EXCEPTION#1:" + sceneId + ", WAIT:" + WaitScene.SceneId + ", CURRENT:" + SceneId);
                return;
            }
            WaitScene = new WaitData(sceneId, callback, changing);
        }
        /// <summary>
        /// A change runs in two loads, "NextScene" first and then the target in OnNextScene; while
        /// either load is pending, the request is queued instead of started.
        /// </summary>
        public static void OpenScene(SCENE_TYPE sceneId, OnOpenComplete callback = null, OnOpenChanging changing = null)
        {
            // 다음씬을 로딩중일경우...
            if (AsyncManagerNext != null) { OpenSceneWait(sceneId, callback, changing); return; }
            // 이전씬을 종료중일경우...
            if (AsyncManager != null) { OpenSceneWait(sceneId, callback, changing); return; }

            if (WaitScene != null)
            {
                Debug.LogError("OPEN_SCENE_DUPLICATED_EXCEPTION#2:" + sceneId + ", WAIT:" + WaitScene.SceneId + ", CURRENT:" + SceneId);
                return;
            }

            // PrevSceneId takes the old id before it is overwritten.
            PrevSceneId = SceneId;
            SceneId = sceneId;

            // A null SceneObject sends Update back into its loading branch; unlike Close, the old
            // root object is not destroyed here.
            SceneObject = null;
            if (SceneInstance != null)
            {
                SceneInstance.Close();
                SceneInstance = null;
            }

            Callback = callback;
            ChangingCallback = changing;

            // Stays true until Update fires the completion callbacks for this change.
            IsSceneChanging = true;

            AsyncManagerNext = Application.LoadLevelAsync("NextScene");
        }

        /// <summary>
        /// Runs once per change, from Update. The per-request changing callback is cleared after
        /// use, but the listener stays. Prefs are saved and WWWFile's RAM cache is cleared before
        /// the target load starts.
        /// </summary>
        private static void OnNextScene()
        {
            if (ChangingCallback != null) { ChangingCallback(); }
            ChangingCallback = null;
            if (ChangingListener != null) { ChangingListener(); }

            PlayerPrefs.Save();

            WWWFile.RemoveUnusedRamCacheAll();

            AsyncManager = Application.LoadLevelAsync(SceneName[(int)SceneId]);
        }

        /// <summary>
        /// Order each frame: advance the loads, create the Scene, handle resume, fire completion,
        /// update the Scene, replay a queued request.
        /// </summary>
        public static void Update()
        {
            if (null == SceneObject)
            {

                // Until the intermediate load ends, Update returns here, skipping resume handling
                // and the completion step.
                if (AsyncManagerNext != null)
                {
                    if (AsyncManagerNext.isDone)
                    {
                        AsyncManagerNext = null;
                        OnNextScene();
                    }
                    return;   // 다음씬이 로딩될때까지 업데이트안함...
                }
                else if (AsyncManager != null && AsyncManager.isDone)
                {
                    // If no object has this name, the completion below still fires and
                    // AsyncManager is cleared, so no Scene is created for that level.
                    SceneObject = GameObject.Find(SceneName[(int)SceneId]);
                    if (SceneObject)
                    {
                        // UI가 구동되지 않도록....
                        Camera[] cams = SceneObject.GetComponentsInChildren<Camera>();
                        foreach (Camera cam in cams)
                        {
                            if (cam && cam.gameObject)
                            { GameObject.Destroy(cam.gameObject); }
                        }

                        // A HideScene made while loading still hides the new root.
                        if (0 < HideCount) { SceneObject.transform.HideTransform(); }

                        SceneInstance = SingleFactory[SceneId]();
                        SceneInstance.Open(SceneObject.GetComponent<MainView>());

                        ViewControl.UpdateScene(SceneId);
                    }
                }
            }

            // Resume is applied on the first Update after AppResume. While suspended without a
            // resume, Update stops here, so completion and queued requests wait.
            if (IsResumeStart)
            {
                IsSuspended = false;
                IsResumeStart = false;
                if (SceneInstance != null) { SceneInstance.AppResume(); }
            }
            else if (IsSuspended)
            {
                return;
            }

            bool isRun = false;
            if (AsyncManager != null)
            {
                if (AsyncManager.isDone)
                {
                    isRun = true;
                    // Callback runs before CompleteListener, and both run while AsyncManager is
                    // still set. A callback that calls OpenScene is therefore queued and then
                    // replayed below in the same Update.
                    if (Callback != null) { Callback(); }
                    Callback = null;
                    if (CompleteListener != null) { CompleteListener(); }

                    AsyncManager = null;

                    IsSceneChanging = false;
                }
            }

            if (SceneInstance != null)
            {
                SceneInstance.Update();
            }

            // 데이터가 예약되어 있을경우...
            if (isRun && WaitScene != null)
            {
                WaitData request = WaitScene;
                WaitScene = null;

                OpenScene(request.SceneId, request.Callback, request.Changing);
            }
        }

        // => scene visiblity control
        public static bool IsHideScene { get { return 0 < HideCount; } }
        /// <summary>
        /// Nesting counter, so HideScene and ShowScene calls must pair. For example, two hides and
        /// one show leave it at 1 and the scene hidden.
        /// </summary>
        public static int HideCount { get; private set; }

        /// <summary>
        /// Only the first of nested hides touches the root and the layout.
        /// </summary>
        public static void HideScene()
        {
            ++HideCount;

            if (HideCount == 1)
            {
                if (SceneObject)
                { SceneObject.transform.HideTransform(); }

                ViewControl.HideSceneLayout();
            }
        }

        public static void ShowScene()
        {
            --HideCount;
            // Clamped at zero, so an extra ShowScene at 0 does not go negative but still reruns
            // the show steps.
            if (0 > HideCount) { HideCount = 0; }

            if (HideCount == 0)
            {
                if (SceneObject && SceneObject.transform)
                {
                    SceneObject.transform.ShowTransform();
                    // ScreenLock가 핸들링 못하는 상황이면 여기서 직접 Unlock..
                    BroadcastTunnel<int, bool>.Notify(SceneControl.SCREEN_LOCK, false);
                }

                ViewControl.ShowSceneLayout();
            }
        }

        // => suspend, resume
        public static bool IsSuspended { get; private set; }
        public static bool IsResumeStart { get; private set; }
        public static bool IsEnableBackButton { get; set; }

        /// <summary>
        /// Does nothing while a Wait, Fade or LoadingIndicator is active; otherwise the focused
        /// popup takes the back press ahead of the scene.
        /// </summary>
        public static void Back()
        {
            // 백버튼 사용x
            if (!IsEnableBackButton) { return; }

            // 마이페이지로 이동 후 돌아가기 버튼을 눌리면 강제종료처리가 됨.
            // 이런식으로 하는 부분들이 많아서 Wait 팝업 체크처리 해미...
            if (!Wait.IsActive && !Fade.IsActive && !LoadingIndicator.IsActive)
            {
                if (Popup.Focused) { Popup.Focused.OnBack(); return; }

                if (SceneInstance != null)
                {
                    SceneInstance.Back();
                }
            }

        }

        /// <summary>
        /// Repeated suspends are ignored, so Scene.AppSuspend runs once per suspension.
        /// </summary>
        public static void AppSuspend()
        {
            if (IsSuspended) { return; }
            IsSuspended = true;

            if (SceneInstance != null)
            {
                SceneInstance.AppSuspend();
            }
        }

        /// <summary>
        /// Only sets a flag; IsSuspended stays true until Update consumes the flag and calls
        /// Scene.AppResume.
        /// </summary>
        public static void AppResume()
        {
            if (!IsSuspended) { return; }
            IsResumeStart = true;
        }
    }
}
