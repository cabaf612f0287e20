/*
 * Announces a new score record with the player's profile, nickname, league trophy and class,
 * score, album art and song name, using a gold-toned set of colors and the icon light for a world
 * record and white for a personal one. OnBuild fills the widgets from Params, centers the trophy
 * and class label, shows or hides the share buttons by PluginBridge.isOpe(), applies the colors
 * and queues AnimTask. AnimTask keeps the OK and back buttons locked until Body's animation stops.
 * Sharing reads GameControl.SelectedMusic, not Params.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using sdkplugin;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;

namespace com.quaretra.superstar.app.popup
{
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    // Music.NewRecordPopup
    
    public class NewRecordPopup : Popup
    {
        /// <summary>
        /// isWorldRecord picks the color set and whether IconLight shows; albumPath is handed to
        /// Album.SetTexture.
        /// </summary>
        public class Params : Popup.Params
        {
            public TexturePath profilePath;
            public bool isMark;
            public string nickname;
            public string score;
            public Texture2D leagueTrophy;
            public string leagueClass;
            public TexturePath albumPath;
            public string musicName;
            public bool isWorldRecord; // true 월드 기록갱신 ,  false 개인 기록갱신
        }
        #region Contents
        public UICache IconLight;
        public UICache Body;
        
        public Profile Profile;
        public UILabel NickName;
        
        public UICache LeagueTrophyBase; // 기본
        public UITexture LeagueTrophy; // 기존 송탈 이미지 출력 영역 -> 클럽 뱃지 출력 영역으로 수정됨
        public UICache LeagueClassBase; // 기본
        public UILabel LeagueClass;
        
        public UILabel Score;
        
        public UICache HaloBase;
        public UITexture HaloSprite;
        
        public UITexture Album;
        
        public UILabel MusicName;
        
        public UIButtonMessage wechat;
        public UIButtonMessage friends;

        /// <summary>
        /// World-record colors; the personal-record pair is plain white.
        /// </summary>
        private Color newWorldColor = SSColor.Convert(255, 210, 0);
        private Color newMyColor = Color.white;

        private Color haloWorldColor = SSColor.Convert(250, 160, 0);
        private Color haloMyColor = Color.white;

        ////////////////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        protected override void OnBuild()
        {
            Params param = (Params)ParamBuffer;
            
            Profile.UpdateFace(param.profilePath);
            Profile.UpdateMark(param.isMark);
            NickName.text = param.nickname;
            Score.text = param.score;

            LeagueTrophy.mainTexture    = param.leagueTrophy;
            LeagueClass.text = param.leagueClass;
            // Called after the class text is set, because it measures the class label's
            // relativeSize.
            ResetLeaguePosition();
            
            Album.SetTexture(param.albumPath);
            MusicName.text = param.musicName;

            // Share buttons are hidden when isOpe() is true and shown otherwise.
            if(PluginBridge.isOpe())
            {
				friends.gameObject.SetActive(false);
                wechat.gameObject.SetActive(false);
            }
            else
            {
				friends.gameObject.SetActive(true);
                wechat.gameObject.SetActive(true);
            }

            if (param.isWorldRecord)
            {
                IconLight.gameObject.SetActive(true);
                Icon.color = newWorldColor;   
                TitleLabel.color = newWorldColor;
                Score.color = newWorldColor;
                MusicName.color = newWorldColor;
                HaloSprite.color = haloWorldColor;
            }
            else
            {
                IconLight.gameObject.SetActive(false);
                Icon.color = newMyColor;
                TitleLabel.color = newMyColor;
                Score.color = newMyColor;
                MusicName.color = newMyColor;
                HaloSprite.color = haloMyColor;
            }
            
            CoroutineTaskManager.AddTask(AnimTask());
        }

        #region PUBLIC: Contents Control

        /// <summary>
        /// Centers the trophy and class label as one group: the trophy is pivoted right and the
        /// class left at a shared x of minus half their combined width plus the trophy's x scale.
        /// Example: class 60 and trophy 30 give -45 + 30 = -15. Nothing moves unless all four
        /// widgets are set.
        /// </summary>
        public void ResetLeaguePosition()
        {
            if(LeagueTrophyBase && LeagueTrophy && LeagueClassBase && LeagueClass)
            {
                LeagueTrophy.pivot  = UIWidget.Pivot.Right;
                LeagueClass.pivot        = UIWidget.Pivot.Left;
                
                Vector2 relativeSize      = LeagueClass.relativeSize;
                float iconXScale          = LeagueTrophy.cachedTransform.localScale.x;
                relativeSize.x           += iconXScale;
                
                Vector3 trophyBasePos           = LeagueTrophyBase.transform.localPosition;
                Vector3 classBasePos          = LeagueClassBase.transform.localPosition;
                
                trophyBasePos.x = classBasePos.x = -(relativeSize.x / 2.0f) + iconXScale;
                
                LeagueTrophyBase.transform.localPosition  = trophyBasePos;
                LeagueClassBase.transform.localPosition = classBasePos;
            }
        }

        /// <summary>
        /// The do-while waits at least one end of frame before checking Body's animation, then
        /// waits frame by frame until it stops; only then are the OK button and back button
        /// released.
        /// </summary>
        IEnumerator AnimTask()
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            BtnOkAsCommon.IsEnable  = false;
            ParamBuffer.backBtnLock = true;
            
            do { yield return wfef; } while(Body.animation.isPlaying);

            BtnOkAsCommon.IsEnable  = true;
            ParamBuffer.backBtnLock = false;
        }
        
        public void OnWeChat()
        {
            ToShare(PluginBridge.SHARE_TYPE.WeChat);
        }

        public void OnFriends()
        {
            ToShare(PluginBridge.SHARE_TYPE.Friends);
        }

        /// <summary>
        /// With no selected music the share still goes out, with an empty list, on the SCORE page.
        /// </summary>
        private void ToShare(PluginBridge.SHARE_TYPE type)
        {
            List<string> s = new List<string>();
            if(GameControl.SelectedMusic != null)
            {
                s.Add(GameControl.SelectedMusic.DisplayGroupName);
                s.Add(GameControl.SelectedMusic.MusicName);
            }
            PluginBridge.ToShare(type, PluginBridge.SHARE_PAGE.SCORE, s);
        }
        
        #endregion
    }
}
