/*
 * Drives the app lifecycle from one scene object that survives scene loads and registers itself as
 * the static Instance. Awake registers the object, Start opens SystemControl with the UI camera
 * and starts the configured scene, and Update forwards every frame to SystemControl. Only the
 * object currently held in Instance pumps updates and closes SystemControl on destroy. Pause and
 * resume are passed on as suspend and resume, and quitting notifies the plugin SDK.
 */
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.view;
using sdkplugin;
using UnityEngine;

namespace com.quaretra.superstar.app
{
    public class Startup : MonoBehaviour
    {
        public static Startup Instance = null;


        public GamePanels GamePanelObj = null;
        public UICamera MainUICamera = null;
        
        public SceneControl.SCENE_TYPE StartSceneType = SceneControl.SCENE_TYPE.Entry;

        #region MonoBehaviour
        void Awake()
        {
            // This runs before the enabled check, so even a disabled component keeps its object
            // across scene loads, though it never becomes Instance.
            DontDestroyOnLoad(gameObject);
            if (enabled == false)
            {
                return;
            }
            
            Instance = this;

            // Called during Awake, so it runs before Start opens SystemControl.
            GamePanelObj.gameObject.ForceAwake();
        }

        void Start()
        {
			SystemControl.Open(MainUICamera);
            SystemControl.Start(StartSceneType);
        }

        void Update()
        {
            if (this != Instance)
            {
                return;
            }

            SystemControl.Update();
        }

        void OnDestroy()
        {
            // During a restart, Instance stays set and SystemControl is left open.
            if (Restart.IsRestarting)
            {
                return;
            }
            
            if (this != Instance)
            {
                return;
            }
            
            Instance = null;

            SystemControl.Close();
   }

        void OnApplicationPause(bool pause)
        {
            if(pause)
            {
                SystemControl.AppSuspend();
            }
            else
            {
                SystemControl.AppResume();
            }
        }

        void OnApplicationQuit()
        {
			string channelId = PluginUser.getInstance ().getChannelId ();
			if(channelId.Equals ("000255")){
			}
			PluginBridge.Log ("uc exit callback");
			PluginUser.getInstance ().exit ();
            // Reports a QUIT account operation using the current user's object ID and nickname.
            PluginAnalytics.getInstance().setAccount(UserControl.ObjectID.ToString(), UserControl.Nickname, string.Empty, anysdk.AccountOperate.QUIT);
        }

        #endregion
    }
}
