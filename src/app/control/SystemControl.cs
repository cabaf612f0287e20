/*
 * Brings the app's subsystems up and down in a fixed order and drives them every frame. Open
 * starts the native, cipher, font, audio, video and file layers through OpenFramework, then the
 * version, observer, debug, locale, view, network and scene controls. It also attaches a time-sync
 * check to every scene change. Close shuts these down roughly in reverse. Update always ticks
 * network and time, and ticks the rest only while opened. Suspend and resume pause audio and the
 * scene, and a long pause outside gameplay triggers a restart.
 */
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.control
{
    public static class SystemControl
    {
        #region VAR 변수선언
        private const String CLASSNAME = "SystemControl";
        #endregion

        public static bool IsOpened { get; private set; }
        /// <summary>
        /// Calls Close first so reopening runs the full teardown. VersionControl opens before its
        /// versions are read for WWWFile and Store.
        /// </summary>
        public static void Open(UICamera cam)
        {
            Close();
            IsOpened = true;

            OpenFramework();

            VersionControl.Open();

            WWWFile.Location.BuiltInVersion = VersionControl.VersionBuiltIn;
            Store.orderBase = long.Parse(0L.ToZeroFilledString(16, (long)VersionControl.ServerNumber, true));

            ObserverMap.Open();

            DebugControl.Open();
            LocaleControl.Open();
            ViewControl.Open(cam);

            NetworkControl.Open();
            SceneControl.Open();

            // Set after SceneControl.Open because Open clears both scene listeners.
            SceneControl.ChangingListener = () =>
            {
                NetworkControl.CheckTimeSync();
            };
        }

        /// <summary>
        /// Open does not open AssetControl, so Close either closes it fully or closes only its
        /// storages, depending on whether it is open.
        /// </summary>
        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;

                SceneControl.Close();
                ViewControl.Close();
                LocaleControl.Close();
                if (AssetControl.IsOpened)
                {
                    AssetControl.Close();
                }
                else
                {
                    AssetControl.CloseAssetStorages();
                }

                NetworkControl.Close();

                ObserverMap.Close();

                // Framework libraries close after the controls that use them, and DebugControl
                // closes last.
                CloseFramework();

                DebugControl.Close();
            }
        }

        /// <summary>
        /// Only issues OpenScene; the scene itself arrives over later Update calls.
        /// </summary>
        public static void Start(SceneControl.SCENE_TYPE sceneType)
        {
            SceneControl.OpenScene(sceneType, null, null);
        }

        private static void OpenFramework()
        {
            SSNative.Setup();

            Cipher.open();
            CipherSimple.open();

            FenmevanFont.Open();

            pthread_win.Setup();

            MiniAudioCS.StartUp(Debug.isDebugBuild, Debug.Log, Debug.LogWarning, Debug.LogWarning);
            BgmPlayer.Create(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_BGM));
            SoundFx.Create(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX));

            // seq
            int seqStatus = SEQ.seq.seq_open(2, 2, 2);
            if (0 > seqStatus) { Debug.LogError(String.Format("seq.seq_open = {0}", seqStatus)); }
            SEQ.SeqContext.OpenJni("com.unity3d.player.UnityPlayer");

            // => 비디오
            if (!VideoTexCS.Open(2)) { Debug.LogError("VideoTexCS.Open Error"); }

            // MemoryCapacity is 64 MiB, which is 67,108,864.
            WWWFile.Capacity = 1024;
            WWWFile.MemoryCapacity = 64 * 1024 * 1024;

            SSFiveRocks.SetUserCohortVariable(1, "Android");
            SSFiveRocks.SetAppDataVersion(VersionControl.VersionClientAsset.ToString());
        }

        /// <summary>
        /// Releases the libraries roughly in reverse of OpenFramework, then unloads unused assets
        /// and forces a collection.
        /// </summary>
        private static void CloseFramework()
        {
            WWWFile.Terminate();

            VideoTexCS.Close();

            SEQ.SeqContext.CloseJni();
            SEQ.seq.seq_close();

            SoundFx.Destroy();
            BgmPlayer.Destroy();
            MiniAudioCS.StopAll();
            MiniAudioCS.CleanUp();

            Cipher.close();
            CipherSimple.close();

            FenmevanFont.Close();
            Resources.UnloadUnusedAssets();

            GC.Collect();
        }

        /// <summary>
        /// Network and time tick even when closed. Errors in the rest only log a warning, so the
        /// Escape check still runs.
        /// </summary>
        public static void Update()
        {
            //	언제나 돈다...
            NetworkControl.Update();
            TimeControl.Update();

            if (!IsOpened) { return; }
            try
            {
                MiniAudioCS.Update(UnityEngine.Time.deltaTime);
                // => 비디오
                if (SceneControl.SceneId != SceneControl.SCENE_TYPE.Ingame)
                {
                    VideoTexCS.Update(Time.deltaTime);
                    // => WWW
                    WWWFile.Update();

                    // => SOUND
                    BgmPlayer.Update();
                    UserControl.UpdateHeadphone();
                }

                SceneControl.Update();
            }
            catch (Exception e) { Debug.LogWarning(e); }

            // Unity also reports the Android back button as Escape.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneControl.Back();
            }
        }

        public static bool IsPaused { get; private set; }
        /// <summary>
        /// Records the suspend moment that CheckRestart measures from.
        /// </summary>
        public static void AppSuspend()
        {
            if (!IsPaused)
            {
                IsPaused = true;

                RestartTimer = DateTime.UtcNow;

                BgmPlayer.PauseAll();
                SceneControl.AppSuspend();
            }
        }

        /// <summary>
        /// Audio is restored first. If CheckRestart or NetworkControl.CheckTimeSync returns true,
        /// resume ends there and SceneControl stays suspended.
        /// </summary>
        public static void AppResume()
        {
            if (IsPaused)
            {
                IsPaused = false;
                MiniAudioCS.mina_restore();

                BgmPlayer.ResumeAll();
                if (CheckRestart()) { return; }

                if (NetworkControl.CheckTimeSync()) { return; }

                SceneControl.AppResume();
            }
        }

        #region RESTART

        public static void Quit()
        {
            UnityExtension.Quit2();
        }

        public static void Reset()
        {
            Restart.Open();
        }

        /// <summary>
        /// In seconds: 20 × 60 = 1200, which is 20 minutes.
        /// </summary>
        public static float RestartDelay = 20 * 60;
        private static DateTime RestartTimer = DateTime.UtcNow;
        private static bool CheckRestart()
        {
            //	인게임이면 종료를 건너띄어버림....
            if (SceneControl.SceneId != SceneControl.SCENE_TYPE.Ingame
          && SceneControl.SceneId != SceneControl.SCENE_TYPE.IngameLoading)
            {
                // Abs covers a clock that moved backwards. For example, a pause of 25 minutes
                // gives 1500 > 1200, so Reset runs, but not during Ingame or IngameLoading.
                float secs = Mathf.Abs((float)(DateTime.UtcNow - RestartTimer).TotalSeconds);
                if (RestartDelay < secs)
                {
                    Reset();
                    return true;
                }
            }
            return false;
        }
        #endregion

    }
}
