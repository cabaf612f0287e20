/*
 * Shows a song and its world ranking in a popup that builds ranking rows lazily as the list is
 * scrolled. OnBuild stores the ranking data, widens the panel's culling padding, sets the share
 * buttons by BrokenRecord, fills the music view, creates the first ten rows and stretches the
 * background and OK button for long lists. Update turns the panel's scroll offset into a row index
 * and asks CreateRankingItems to build up to ten rows past it. lastCreateIndex is the cursor
 * shared by those calls, and the share handlers send the song's group and title to PluginBridge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using sdkplugin;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;

namespace com.quaretra.superstar.app.popup
{
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        // Music.RecordPopup

        public class MusicRecordPopup : Popup
        {
                /// <summary>
                /// rankingData must not be null: OnBuild reads its List without a check; musicData
                /// is read by OnBuild and ToShare.
                /// </summary>
                public class Params : Popup.Params
                {
                        public MusicControl.Data musicData = null;
                        public MusicRankingControl.Data rankingData = null;
                        
                        public bool BrokenRecord;
                }
                
                #region Contents
                // nGUIContents
                public MusicObject Music;

                public UICache WorldRecordBase;
                public UILabel WorldRecordText;
        
                public Transform WorldRanking;
                /// <summary>
                /// Reallocated in OnBuild with one slot per ranking entry; slots stay null until
                /// CreateRankingItems builds that row.
                /// </summary>
                public RankingObject[] WorldRankingObjects;
        
                private MusicRankingControl.Data rankingData = null;
                private List<MusicRankingControl.Ranking> rankingList = null;
                
                public UIButtonMessage wechat;
                public UIButtonMessage friends;
                
                // 랭킹 아이템 겹침 설정
                public Vector3 RankingItemInterval = new Vector3(0f, 92f, 0f);
                /// <summary>
                /// Rows below this index have been built; the next build starts here.
                /// </summary>
                private int lastCreateIndex = 0;

                // 창 크기 설정
                public float StartHeight = 205f;
                public float EndHeight = 116f;
                
                /// <summary>
                /// OK button y is placed at minus (dialog height minus this value) when the dialog
                /// grows.
                /// </summary>
                public float ButtonBottomHeight = 360f;
                /// <summary>
                /// Panel local y that Update treats as zero scroll.
                /// </summary>
                private float BaseY = 345f;
                ////////////////////////////////////////////////////////////////////////////////////////////////////
                #endregion

                protected override void OnStart()
                {
                        base.transform.HideTransform();
                }

                

                protected override void OnBuild()
                {
                        base.OnBuild();
                        // The cursor is reset along with the new WorldRankingObjects array so a
                        // rebuilt popup starts again at row 0.
                        lastCreateIndex =0;
                        Params param = (Params)ParamBuffer;
                        
                        // 랭킹 데이터
                        rankingData = param.rankingData;
                        rankingList = param.rankingData.List;
            
                        // Culling 범위 확장
                        DraggablePanel.panel.ResetRectCulling();
                        // Padding is set before any row is registered with AddCullingObject.
                        DraggablePanel.panel.rectCulling.Padding = new Vector2(0f, 400f);
                        
                        if (param.BrokenRecord)
                        {
                            if (sdkplugin.PluginBridge.isOpe())
                            {
                                friends.gameObject.SetActive(true);
                                wechat.gameObject.SetActive(true);
                            }
                            else
                            {
                                friends.gameObject.SetActive(true);
                                wechat.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            wechat.gameObject.SetActive(false);
                            friends.gameObject.SetActive(false);
                        }


                        MusicObject.Params music = ViewControl.GetMusicObjectViewData(param.musicData);
                        Music.Refresh(music);
            
                        // 월드 랭킹 Ranking 아이템 로딩
                        WorldRankingObjects = new RankingObject[rankingList.Count];
            
                        // 기존 초기 10개 생성
                        CreateRankingItems(rankingList, 0, 10);
            
                        // 창 크기 조정
                        float middleSize = rankingList.Count * RankingItemInterval.y;
                        // With the default sizes, 5 entries give 205 + 5*92 + 116 = 781, above
                        // 590, so the background y scale becomes 781 and the OK button y becomes
                        // -(781 - 360) = -421; 2 entries give 505 and leave both unchanged. The
                        // height counts every entry, not only rows built so far.
                        float dialogSize = StartHeight + middleSize + EndHeight;
                        if(dialogSize > 590) {
                            Vector3 bgVec = Bg.transform.localScale;
                            bgVec.y = dialogSize;
                            Bg.transform.localScale = bgVec;
                    
                            Vector3 btnVec = BtnOkBase.transform.localPosition;
                            btnVec.y = -(dialogSize - ButtonBottomHeight);
                            BtnOkBase.transform.localPosition = btnVec;
                        }
                }

                // 슬롯에서 새로 생성 (index 위치 부터, range -> 해당 위치으로부터 몇개나 더)
                private void CreateRankingItems(List<MusicRankingControl.Ranking> items, int index, int range = 1)
                {
                    // index is only an upper bound: building runs from lastCreateIndex to
                    // min(index + range, Count). With lastCreateIndex 10, a call (12, 1) builds
                    // rows 10, 11 and 12. The cursor is set to toOffset even when that is lower,
                    // and the null check keeps already-built rows from being created twice.
                    int toOffset = Mathf.Min(index + range, items.Count);
                        
                    for (int i = lastCreateIndex; i < toOffset; ++i)
                    {
                        if (WorldRankingObjects[i] == null)
                        {
    
                            GameObject resource = Resources.Load<GameObject>(View.RankingObjectPath);
                            GameObject itemObject = GameObject.Instantiate(resource) as GameObject;
                            // The row stays inactive while it is named, parented, placed and
                            // registered for culling, and is activated only afterwards.
                            itemObject.SetActive(false);
                            itemObject.name = i.ToString();
    
                            itemObject.transform.parent = WorldRanking;
                            itemObject.transform.localScale = Vector3.one;
                            // y is negated so rows stack downward: row 3 sits at y = -276 with the
                            // default interval.
                            itemObject.transform.localPosition = new Vector3(i * RankingItemInterval.x, i * -RankingItemInterval.y, i * RankingItemInterval.z);
                            itemObject.transform.localRotation = Quaternion.identity;
    
                            DraggablePanel.panel.AddCullingObject(itemObject);
                            itemObject.SetActive(true);
    
                            WorldRankingObjects[i] = itemObject.GetComponent<RankingObject>() as RankingObject;
            
                            RankingObject.Params item = ViewControl.GetMusicRankingObjectViewData(items[i], rankingData);
                            WorldRankingObjects[i].Refresh(item);
                        }
                    }
                        
                    // 마지막 생성 카운트
                    lastCreateIndex = toOffset;
                }
    
                // 업데이트를 통해 (범위로 제어)
                private void Update()
                {
                    // offsetY is how far the panel has moved from BaseY; below zero nothing is
                    // built. Example: y 575 gives offset 230 and row index 2, so rows through 12
                    // get built.
                    Vector3 pos = DraggablePanel.transform.localPosition; // y++
                    float offsetY = (pos.y - BaseY);
        
                    if (offsetY >= 0)
                    {
                        int currentIndex = (int)(offsetY / RankingItemInterval.y);
                        
                        CreateRankingItems(rankingList, (currentIndex + 10), 1);
                    }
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
                /// Sends the group name then the song name, in that order, with the MUSIC share
                /// page.
                /// </summary>
                private void ToShare(PluginBridge.SHARE_TYPE type)
                {
                    List<string> s = new List<string>();
                    Params param = (Params)ParamBuffer;
                    s.Add(param.musicData.DisplayGroupName);
                    s.Add(param.musicData.MusicName);
                    PluginBridge.ToShare(type, PluginBridge.SHARE_PAGE.MUSIC, s);
                }
        }
}
