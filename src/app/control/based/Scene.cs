using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.view;
using Object = UnityEngine.Object;
using Collider2D = UnityEngine.Collider2D;
using Component = UnityEngine.Component;
using GameObject = UnityEngine.GameObject;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using Rect = UnityEngine.Rect;
using Transform = UnityEngine.Transform;
using Vector3 = UnityEngine.Vector3;

namespace com.quaretra.superstar.app.control.based {
    /// <summary>
    /// Scene Object
    /// </summary>
    public abstract class Scene {
        /// <summary>
        /// 상태 함수
        /// </summary>
        private Action StateFunctor;

        /// <summary>
        /// 능력
        /// </summary>
        private Dictionary<String, String> Capabilities_ = new Dictionary<String, String>();

        /// <summary>
        /// 복수 작업들
        /// </summary>
        private event Action MultipleTasks;

        /// <summary>
        /// 기본 생성자
        /// </summary>
        protected Scene() {
        }

        /// <summary>
        /// MainView
        /// </summary>
        public MainView MainViewComponent { get; private set; }

        /// <summary>
        /// Scene 오픈 상태
        /// </summary>
        public bool IsOpened {
            get {
                return (null != MainViewComponent) ? true : false;
            }
        }

        /// <summary>
        /// Scene 오픈
        /// </summary>
        public void Open(MainView mainView) {
            // The scene counts as open from here, before the events are added and before OnOpen
            // runs.
            MainViewComponent = mainView;

            // Each Open adds three more handlers to the view, so opening twice on the same view
            // would call Back and the others twice.
            MainViewComponent
            .AddEvent(
                (int)ViewType.SceneEvent.BACK,
                (evt, go) => {
                    Back();
                }
            );

            MainViewComponent
            .AddEvent(
                (int)ViewType.SceneEvent.APP_SUSPEND,
                (evt, go) => {
                    AppSuspend();
                }
            );

            MainViewComponent
            .AddEvent(
                (int)ViewType.SceneEvent.APP_RESUME,
                (evt, go) => {
                    AppResume();
                }
            );

            OnOpen();
        }

        /// <summary>
        /// Scene 클로즈
        /// </summary>
        public void Close() {
            // OnClose runs while MainViewComponent is still set, so overrides can still reach the
            // view.
            OnClose();

            MainViewComponent = null;
            StateFunctor = null;
            // Clearing these stops later Update calls from running tasks of a closed scene.
            MultipleTasks = null;
        }

        /// <summary>
        /// Scene 상태
        /// </summary>
        public int State { get; private set; }

        /// <summary>
        /// Scene 갱신
        /// </summary>
        public void Update() {
            // Order per frame is OnUpdate, then the current state task, then all multiple tasks.
            OnUpdate();
            if(null != StateFunctor) {
                // A task that calls SetState clears StateFunctor for the following frames, but not
                // for the call that is already running.
                StateFunctor();
            }

            if(null != MultipleTasks) {
                MultipleTasks();
            }
        }

        /// <summary>
        /// 상태 설정
        /// </summary>
        protected void SetState(int state) {
            State = state;
            // A new state always drops the old task, so StateTask must be called after SetState.
            StateFunctor = null;
        }

        /// <summary>
        /// 상태에 따른 상태 작업 지정
        /// </summary>
        protected void StateTask(Action task) {
            StateFunctor = task;
        }

        /// <summary>
        /// 상태 설정, Scene 열기
        /// </summary>
        public void SetStateOpenScene(SceneControl.SCENE_TYPE sceneType, SceneControl.OnOpenComplete callback = null, SceneControl.OnOpenChanging changing = null) {
            // The state is reset before opening, so the old scene's task cannot run during the
            // transition.
            State = (int)SceneControl.STATE.NONE;
            StateFunctor = null;
            SceneControl.OpenScene(sceneType, callback, changing);
        }

        /// <summary>
        /// 여러 작업 추가
        /// </summary>
        protected void AddMultipleTask(Action task) {
            // Multicast delegate: adding the same task twice makes it run twice each frame.
            MultipleTasks += task;
        }

        /// <summary>
        /// 여러 작업 삭제
        /// </summary>
        protected void RemoveMultipleTask(Action task) {
            // Removes one subscription; removing a task that was never added is a no-op.
            MultipleTasks -= task;
        }

        /// <summary>
        /// Scene 되돌리기
        /// </summary>
        public void Back() {
            OnBack();
        }

        /// <summary>
        /// Scene 앱 정지
        /// </summary>
        public void AppSuspend() {
            OnAppSuspend();
        }

        /// <summary>
        /// Scene 앱 복귀
        /// </summary>
        public void AppResume() {
            OnAppResume();
        }

        /// <summary>
        /// 열기 고리
        /// </summary>
        protected virtual void OnOpen() {
        }

        /// <summary>
        /// 닫기 고리
        /// </summary>
        protected virtual void OnClose() {
        }

        /// <summary>
        /// 갱신 고리
        /// </summary>
        protected virtual void OnUpdate() {
        }

        /// <summary>
        /// 되돌리기 고리
        /// </summary>
        protected virtual void OnBack() {
        }

        /// <summary>
        /// 앱 정지 고리
        /// </summary>
        protected virtual void OnAppSuspend() {
        }

        /// <summary>
        /// 앱 복귀 고리
        /// </summary>
        protected virtual void OnAppResume() {
        }

        /// <summary>
        /// 능력 얻기
        /// </summary>
        public Dictionary<String, String> Capabilities {
            get {
                return Capabilities_;
            }
        }
    }
}
