/*
 * Runs a tabbed fandom popup. A row of menu buttons picks one of five content views (info, donate,
 * cheer, shop, join queue) or starts a fandom search, and SetState hides every view, shows the
 * chosen one and resizes the background to fit it. Each button handler reads an index from a
 * GameObject name, looks up data in the static controls, asks for confirmation through nested
 * popups, then calls an asynchronous FandomControl request behind the loading indicator. Every
 * result code is mapped to a notice popup or to a refresh through SetState(Type). The current tab
 * in Type is the only state these flows share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;

using LocaleApiControl = com.quaretra.superstar.app.control.LocaleControl;
using LoadingView = com.quaretra.superstar.app.view.LoadingIndicator;
using ViewControl = com.quaretra.superstar.app.control.ViewControl;
using AssetControl = com.quaretra.superstar.app.control.AssetControl;
using ApiExceptControl = com.quaretra.superstar.app.control.ApiExceptControl;

using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.popup
{
    /// <summary>
    /// Builds on the inherited Bg, DraggablePanel, IconName, TitleText, Hide, Show and Close. Most
    /// flows call Hide before opening a dialog and call Show from that dialog's callback.
    /// </summary>
    public class FandomPopup : Popup
    {
        /// <summary>
        /// Tab identifiers. Each value's integer is also the index of its entry in Menus and the
        /// numeric name the matching menu button's GameObject must carry for OnMenu, so the order
        /// Info = 0 through Search = 5 must not change.
        /// </summary>
        public enum TYPE
        {
            Info,
            Donate,
            Cheer,
            Shop,
            Join,
            /// <summary>
            /// Search is never a real tab. OnMenu sends index 5 straight to SetState_Search, and
            /// SetState does nothing for it beyond restyling the buttons.
            /// </summary>
            Search,
        }

        /// <summary>
        /// One menu button as wired in the inspector. It is marked Serializable so Unity can show
        /// and store the elements of the Menus list.
        /// </summary>
        [Serializable]
        public class Menu
        {
            /// <summary>
            /// Root object of the whole entry. SetState toggles it only for the join-approval
            /// entry, Menus[4].
            /// </summary>
            public UICache Base;
            /// <summary>
            /// Highlight that SetState turns on for the selected entry only.
            /// </summary>
            public UICache Box;
            /// <summary>
            /// Label whose text is set once in OnBuild. SetState colours it black when the entry is
            /// selected and white otherwise.
            /// </summary>
            public UILabel Text;
        }

        /// <summary>
        /// Must hold at least six entries in TYPE order: OnBuild writes Menus[0] through Menus[5],
        /// and SelectedMenu indexes it by (int)Type.
        /// </summary>
        public List<Menu> Menus;

        /// <summary>
        /// Content views for the five real tabs. SetState deactivates all of them, then the
        /// matching SetState_ method activates the one it fills.
        /// </summary>
        public FandomMenuInfo Info;
        public FandomMenuDonate Donate;
        public FandomMenuCheer Cheer;
        public FandomMenuShop Shop;
        public FandomMenuJoin Join;

        /// <summary>
        /// Row spacing. It goes into the Info and Join view params and into GetHeight when those
        /// two tabs measure their lists.
        /// </summary>
        public float IntervalPosY = 92.0f;

        /// <summary>
        /// Fixed height above the Info tab's member list. The background height for Info is this
        /// value plus the list height plus EndHeight.
        /// </summary>
        public float InfoStartHeight = 619.0f;
        /// <summary>
        /// Fixed height above the Join tab's queue list, used the same way as InfoStartHeight.
        /// </summary>
        public float JoinStartHeight = 229.0f;

        /// <summary>
        /// Bottom margin added after the list height on the Info and Join tabs.
        /// </summary>
        public float EndHeight = 60.0f;
        /// <summary>
        /// Works out to (55.5 + 474.5) + 60 = 590. Donate, Cheer and Shop use it as is, and Info
        /// and Join use it as the floor. It is private, so unlike the public heights it cannot be
        /// set from the inspector.
        /// </summary>
        private float BgMinHeight = (55.5f + 474.5f) + 60.0f;

        /// <summary>
        /// Currently selected tab. SetState assigns it first so that view-data builders such as
        /// GetMemberViewData read the new value, and the many result callbacks reuse it through
        /// SetState(Type) to rebuild the same tab. It is Info (0) until OnBuild runs.
        /// </summary>
        private TYPE Type;

        /// <summary>
        /// Menu entry for the current Type. SetState compares it by reference against each element
        /// of Menus to find the one to highlight.
        /// </summary>
        private Menu SelectedMenu
        {
            get { return Menus[(int)Type];  }
        }

        /// <summary>
        /// Setup when the popup is built: reset the culling rectangle, pad it, label the six
        /// buttons from locale strings, and open on the Info tab.
        /// </summary>
        protected override void OnBuild()
        {
            // 컬링 처리 결정
            DraggablePanel.panel.ResetRectCulling();
            // Widens culling vertically by 400 and not horizontally. It is set after the reset
            // here, while SetState calls ResetRectCulling again on every tab change and never sets
            // the padding.
            DraggablePanel.panel.rectCulling.Padding = new Vector2(0.0f, 400.0f);

            // Button Default String
            Menus[0].Text.text = LocaleApiControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_MENU_1);     // 정보
            Menus[1].Text.text = LocaleApiControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_MENU_2);     // 후원하기
            Menus[2].Text.text = LocaleApiControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_MENU_3);     // 응원하기
            Menus[3].Text.text = LocaleApiControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_MENU_4);     // 상점
            Menus[4].Text.text = LocaleApiControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_MENU_5);     // 가입 승인
            Menus[5].Text.text = LocaleApiControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_MENU_6);     // 팬덤 검색

            // Opens on Info, so the first build reads MyFandomInfo through SetState_Info.
            SetState(TYPE.Info);
        }

        /// <summary>
        /// Switches tab in a fixed order: record Type, restyle all buttons, show or hide the join
        /// entry, deactivate every view, reset culling, then let the per-tab method activate its
        /// view and size Bg. ResetRectCulling runs before the per-tab build, whose Info and Join
        /// create callbacks call AddCullingObject for each row they make.
        /// </summary>
        private void SetState(TYPE type)
        {
            Type = type;

            // Exactly one entry is styled as selected, the one SelectedMenu returns; all the
            // others get the unselected look.
            foreach (Menu m in Menus)
            {
                if (SelectedMenu == m)
                {
                    m.Box.gameObject.SetActive(true);
                    m.Text.color = UnityEngine.Color.black;
                } else
                {
                    m.Box.gameObject.SetActive(false);
                    m.Text.color = UnityEngine.Color.white;
                }
            }

            // 일반 회원이면 가입 승인 메뉴 비활성화
            bool master = FandomControl.MyType == com.quaretra.superstar.client.model.type.FandomMemberType.MEMBER;
            // The local named master is true for a plain MEMBER, so Menus[4], the join-approval
            // entry, is shown only to other member types. It is re-evaluated on every SetState, so
            // a change in MyType shows after the next refresh.
            Menus[4].Base.gameObject.SetActive(master==false);

            // All five views are switched off before the switch. After a Search call, or while the
            // Join request is still pending, no view is active.
            Info.gameObject.SetActive(false);
            Donate.gameObject.SetActive(false);
            Cheer.gameObject.SetActive(false);
            Shop.gameObject.SetActive(false);
            Join.gameObject.SetActive(false);

            DraggablePanel.panel.ResetRectCulling();

            // Each real tab has its own builder. The builders for Info, Donate, Cheer and Shop
            // finish synchronously, while Join waits for a server answer.
            switch (type)
            {
                case TYPE.Info: SetState_Info(); break;
                case TYPE.Donate: SetState_Donate(); break;
                case TYPE.Cheer: SetState_Cheer(); break;
                case TYPE.Shop: SetState_Shop(); break;
                case TYPE.Join: SetState_Join(); break;
                // Nothing is built for Search. When a search returns, SetState(Type) restores the
                // tab that was open before, because the search path never changes Type.
                case TYPE.Search: break;
            }
        }

        /// <summary>
        /// Fills the Info view from MyFandomInfo, toggles the message-write button by role, and
        /// sizes the background to the member list.
        /// </summary>
        private void SetState_Info()
        {
            Info.gameObject.SetActive(true);
            Info.Refresh(GetInfoViewData(FandomControl.MyFandomInfo));

            // 메시지 수정
            bool isStaff = FandomControl.MyType == com.quaretra.superstar.client.model.type.FandomMemberType.MEMBER;
            // isStaff is true for a plain MEMBER, so the write button is shown only to other
            // types. GetInfoViewData splits the same way with MyType > MEMBER for isModifyMessage.
            Info.BtnWrite.gameObject.SetActive(isStaff==false);

            float height = Info.GetHeight(IntervalPosY);
            // Worked example with the defaults: if GetHeight(92) returns 460, the background is
            // max(590, 619 + 460 + 60) = 1139. Because 619 + 60 = 679 already exceeds 590, the
            // floor only applies if GetHeight returns less than -89.
            float final = Math.Max(BgMinHeight, InfoStartHeight + height + EndHeight);
            SetState_Complete(final);
        }

        /// <summary>
        /// The join queue comes from the server. The view stays hidden until GetJoinQueueList
        /// answers Ok, then SetState_Join_Complete builds it. Any other result only closes the
        /// loading indicator, leaving no view active and Bg at its previous height.
        /// </summary>
        private void SetState_Join()
        {
            LoadingView.Active();

            FandomControl.GetJoinQueueList((result) =>
            {
                LoadingView.Complete();

                switch (result)
                {
                    case FandomControl.GET_JOIN_QUEUE_LIST_RESULT.Ok: { SetState_Join_Complete(); } break;
                }
            });
        }

        /// <summary>
        /// Builds the Join view from FandomControl.DisplayJoinMemberList, the same list OnAccept
        /// and OnDenied index into, and then sizes the background.
        /// </summary>
        private void SetState_Join_Complete()
        {
            Join.gameObject.SetActive(true);
            Join.Refresh(GetJoinViewData(FandomControl.DisplayJoinMemberList));

            float height = Join.GetHeight(IntervalPosY);
            // Example: an empty queue whose GetHeight returns 0 gives max(590, 229 + 0 + 60) =
            // 590, so the floor applies. A list measuring 400 gives 229 + 400 + 60 = 689.
            float final = Math.Max(BgMinHeight, JoinStartHeight + height + EndHeight);
            SetState_Complete(final);
        }

        /// <summary>
        /// Donate rows are filled lazily through the view's refreshCallback. The background uses
        /// the fixed 590.
        /// </summary>
        private void SetState_Donate()
        {
            Donate.gameObject.SetActive(true);
            Donate.Refresh(GetDonateViewData());

            SetState_Complete(BgMinHeight);
        }

        /// <summary>
        /// Same as Donate, with cheer products and the remaining cheer count.
        /// </summary>
        private void SetState_Cheer()
        {
            Cheer.gameObject.SetActive(true);
            Cheer.Refresh(GetCheerViewData());

            SetState_Complete(BgMinHeight);
        }

        /// <summary>
        /// Shop rows are locked or unlocked against the fandom level read in GetShopViewData. The
        /// background uses the fixed 590.
        /// </summary>
        private void SetState_Shop()
        {
            Shop.gameObject.SetActive(true);
            // GetShopViewData reads fandomInfo.Group.Level without a null check, so this tab needs
            // MyFandomInfo to be non-null.
            Shop.Refresh(GetShopViewData(FandomControl.MyFandomInfo));

            SetState_Complete(BgMinHeight);
        }

        /// <summary>
        /// Applies the height as the y component of Bg's local scale rather than as a widget size,
        /// keeping x and z, then calls UpdateDragArea so the drag area follows the new background.
        /// Every tab except Search ends here; Join reaches it only on an Ok result.
        /// </summary>
        private void SetState_Complete(float height)
        {
            Vector3 s = Bg.transform.localScale;
            s.y = height;
            Bg.transform.localScale = s;

            UpdateDragArea();
        }

        /// <summary>
        /// Search runs across three popups: this one is hidden, the artist popup picks a group,
        /// that group's fandom list is fetched, and the first-fandom popup shows it before control
        /// returns here. Cancelling the artist popup just shows this popup again on its current
        /// tab.
        /// </summary>
        private void SetState_Search()
        {
            Hide();

            FandomArtistPopup.Params param = new FandomArtistPopup.Params()
            {
                icon = LocaleApiControl.GetString(LocaleCodes.FANDOM_POP_ICON),
                title = LocaleApiControl.GetString(LocaleCodes.FANDOM_POP_TITLE),
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_ARTIST_GROUP_LIST_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_ARTIST_GROUP_LIST_POP_OK),
                btnCancelText = LocaleApiControl.GetString(LocaleCodes.FANDOM_ARTIST_GROUP_LIST_POP_CANCEL),
            };

            // Ex.type is set after the initializer and opens the artist popup in its Select mode.
            param.Ex.type = FandomArtistPopup.TYPE.Select;

            Popup.Open("Popup_Fandom_Artist", param, (pop, btn) =>
            {
                if (btn.isOk)
                {
                    // The chosen group is stored in FandomControl.SelectGroupID, and
                    // OpenFandomList_Step1 passes it to GetList.
                    FandomControl.SelectGroupID = ((FandomArtistPopup)pop).State.selectGroupID;

                    OpenFandomList_Step1();
                }
                else
                {
                    Show();
                }
            });
        }

        /// <summary>
        /// Loads the fandom list for SelectGroupID. Ok and OkEnd both continue to the list popup.
        /// Empty clears FandomControl.Map first and then continues the same way. Any other result
        /// only closes the loading indicator, and this popup stays hidden.
        /// </summary>
        private void OpenFandomList_Step1()
        {
            LoadingView.Active();

            FandomControl.GetList(false, FandomControl.SelectGroupID, (result) =>
            {
                LoadingView.Complete();

                switch (result)
                {
                    case FandomControl.GET_LIST_RESULT.Ok:
                    case FandomControl.GET_LIST_RESULT.OkEnd:
                    OpenFandomList_Final();
                    break;

                    case FandomControl.GET_LIST_RESULT.Empty:
                    FandomControl.Map.Clear();
                    OpenFandomList_Final();
                    break;
                }
            });
        }

        /// <summary>
        /// However the first-fandom popup closes, this popup is shown again and the tab in Type is
        /// rebuilt.
        /// </summary>
        private void OpenFandomList_Final()
        {
            FandomFirstPopup.Params param = new FandomFirstPopup.Params()
            {
                icon = LocaleApiControl.GetString(LocaleCodes.FANDOM_POP_ICON),
                title = LocaleApiControl.GetString(LocaleCodes.FANDOM_POP_TITLE),
            };

            Popup.Open("Popup_Fandom_First", param, (pop, btn) =>
            {
                Show();
                SetState(Type);
            });
        }

        /// <summary>
        /// The button's GameObject name must be a decimal string equal to a TYPE value; for
        /// example, "3" opens Shop. int.Parse throws FormatException on anything else. Index 5 goes
        /// to SetState_Search and every other index to SetState.
        /// </summary>
        private void OnMenu(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            int idx = int.Parse(go.name);

            if (idx == (int)TYPE.Search)
            {
                SetState_Search();
            }
            else
            {
                SetState((TYPE)idx);
            }
        }

        /// <summary>
        /// Swaps the static message display for the input field and caps its length at
        /// FandomControl.MaxFandomMessage. OnConfirm swaps the two back.
        /// </summary>
        private void OnWrite()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            Info.DefaultMsgBase.gameObject.SetActive(false);
            Info.InputMsg.gameObject.SetActive(true);
            Info.InputMsg.maxChars = FandomControl.MaxFandomMessage;
        }

        /// <summary>
        /// Restores the display before anything else. ModifyMessage is sent only when the input is
        /// non-empty and differs from the stored group message, so an empty or unchanged input
        /// makes no request. With a null MyFandomInfo only the swap happens.
        /// </summary>
        private void OnConfirm()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            Info.DefaultMsgBase.gameObject.SetActive(true);
            Info.InputMsg.gameObject.SetActive(false);

            FandomControl.FandomInfo fandomInfo = FandomControl.MyFandomInfo;

            if (fandomInfo != null)
            {
                string newMessage = Info.InputMsg.text;

                if (string.IsNullOrEmpty(newMessage) == false && fandomInfo.Group.Message != newMessage)
                {
                    LoadingView.Active();

                    FandomControl.ModifyMessage(newMessage, (result) =>
                    {
                        LoadingView.Complete();

                        switch (result)
                        {
                            // On Ok the current tab is rebuilt, so the Info view is refilled from
                            // MyFandomInfo. Each error code maps to its own Except_ handler.
                            case FandomControl.MODIFY_MESSAGE_RESULT.Ok: { SetState(Type); } break;

                            case FandomControl.MODIFY_MESSAGE_RESULT.Unregist: { Except_Unusual(); } break;
                            case FandomControl.MODIFY_MESSAGE_RESULT.NotExistMember: { Except_NotExistMember(); } break;
                            case FandomControl.MODIFY_MESSAGE_RESULT.PermissionDenied: { Except_Permission_Denied(); } break;
                            case FandomControl.MODIFY_MESSAGE_RESULT.NotExistFandom: { Except_NotExistFandom(); } break;
                        }
                    });
                }
            }
            else
            {

            }
        }

        /// <summary>
        /// Row buttons are children of a row object whose name is that member's index in
        /// MemberList, so the index is parsed from the parent, not the button. The popup is hidden
        /// before the IsAppoint check. When IsAppoint is false, the exceed-max-staff notice
        /// replaces the confirmation, and its OK shows this popup again.
        /// </summary>
        private void OnAppoint(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            Transform parentInfoObj = go.transform.parent;
            int idx = int.Parse(parentInfoObj.name);

            FandomControl.FandomInfo fandomInfo = FandomControl.MyFandomInfo;
            if (fandomInfo != null)
            {
                Hide();

                if (fandomInfo.IsAppoint)
                {
                    // For example, a parent row named "2" selects MemberList[2], whose Name fills
                    // the confirmation text and whose ObjectID is sent.
                    FandomControl.MemberInfo memberInfo = fandomInfo.MemberList[idx];

                    Params param = new Params()
                    {
                        icon = IconName,
                        title = TitleText,
                        message = string.Format(LocaleApiControl.GetString(LocaleCodes.FANDOM_APPOINT_POP_MSG), memberInfo.Name),
                        btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_APPOINT_POP_BTN1),
                        btnCancelText = LocaleApiControl.GetString(LocaleCodes.FANDOM_APPOINT_POP_BTN2),
                    };

                    Popup.Open("Popup_Notice_2Btn", param, (pop, btn) =>
                    {
                        if (btn.isOk)
                        {
                            LoadingView.Active();

                            // Show runs before the result switch, so on Ok the rebuilt tab is
                            // visible. Error handlers that call Hide take it down again for their
                            // notice.
                            FandomControl.AppointStaff(memberInfo.ObjectID, (result) =>
                            {
                                LoadingView.Complete();

                                Show();

                                switch (result)
                                {
                                    case FandomControl.APPOINT_STAFF_RESULT.Ok: { SetState(Type); } break;

                                    case FandomControl.APPOINT_STAFF_RESULT.Unregist: { Except_Unusual(); } break;
                                    case FandomControl.APPOINT_STAFF_RESULT.AllocateFailed: { Except_AllocateFailed(); } break;
                                    case FandomControl.APPOINT_STAFF_RESULT.PermissionDenied: { Except_Permission_Denied(); } break;
                                    case FandomControl.APPOINT_STAFF_RESULT.ExceedMaxStaff: { Except_ExceedMaxStaff(); } break;
                                    case FandomControl.APPOINT_STAFF_RESULT.UserNotFound: { Except_UserNotFound(); } break;
                                }
                            });
                        }
                        else
                        {
                            Show();
                        }
                    });
                }
                else
                {
                    Except_ExceedMaxStaff();
                }
            }
            else
            {

            }
        }

        /// <summary>
        /// Same flow as OnAppoint without the IsAppoint gate. GetMemberViewData offers this button
        /// only when the viewer is MASTER and the row's Role is STAFF.
        /// </summary>
        private void OnDismissal(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            Transform parentInfoObj = go.transform.parent;
            int idx = int.Parse(parentInfoObj.name);

            FandomControl.FandomInfo fandomInfo = FandomControl.MyFandomInfo;
            if (fandomInfo != null)
            {
                Hide();

                FandomControl.MemberInfo memberInfo = fandomInfo.MemberList[idx];

                Params param = new Params()
                {
                    icon = IconName,
                    title = TitleText,
                    message = string.Format(LocaleApiControl.GetString(LocaleCodes.FANDOM_DISMISSAL_POP_MSG), memberInfo.Name),
                    btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_DISMISSAL_POP_BTN1),
                    btnCancelText = LocaleApiControl.GetString(LocaleCodes.FANDOM_DISMISSAL_POP_BTN2),
                };

                Popup.Open("Popup_Notice_2Btn", param, (pop, btn) =>
                {
                    if (btn.isOk)
                    {
                        LoadingView.Active();

                        // Sends the chosen member's ObjectID. The result codes map to the same
                        // shared handlers the appoint flow uses, with NotExistMember closing this
                        // popup.
                        FandomControl.DismissalStaff(memberInfo.ObjectID, (result) =>
                        {
                            LoadingView.Complete();

                            Show();

                            switch (result)
                            {
                                case FandomControl.DISMISSAL_STAFF_RESULT.Ok: { SetState(Type); } break;

                                case FandomControl.DISMISSAL_STAFF_RESULT.Unregist: { Except_Unusual(); } break;
                                case FandomControl.DISMISSAL_STAFF_RESULT.AllocateFailed: { Except_AllocateFailed(); } break;
                                case FandomControl.DISMISSAL_STAFF_RESULT.NotExistMember: { Except_NotExistMember(); } break;
                                case FandomControl.DISMISSAL_STAFF_RESULT.PermissionDenied: { Except_Permission_Denied(); } break;
                                case FandomControl.DISMISSAL_STAFF_RESULT.UserNotFound: { Except_UserNotFound(); } break;
                            }
                        });
                    }
                    else
                    {
                        Show();
                    }
                });
            }
            else
            {

            }
        }

        /// <summary>
        /// Hides the popup first. Every type other than MASTER takes the plain confirm-and-leave
        /// path; MASTER goes through Leave_Master, which may hand over the role first.
        /// </summary>
        private void OnLeave(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            Hide();

            var myFandom = FandomControl.MyFandomInfo;
            var myType = FandomControl.MyType;

            if (myType != com.quaretra.superstar.client.model.type.FandomMemberType.MASTER)
            {
                Leave_Member(myFandom);
            }
            else
            {
                Leave_Master(myFandom);
            }
        }

        /// <summary>
        /// Confirms with the fandom's group name and then leaves, or shows this popup again on
        /// cancel. With a null info nothing is opened, and the popup stays hidden from OnLeave.
        /// </summary>
        private void Leave_Member(FandomControl.FandomInfo info)
        {
            if (info != null)
            {
                Params param = new Params()
                {
                    icon = IconName,
                    title = TitleText,
                    message = string.Format(LocaleApiControl.GetString(LocaleCodes.FANDOM_MEMBER_LEAVE_POP_MSG), info.Group.Name),
                    btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_MEMBER_LEAVE_POP_BTN1),
                    btnCancelText = LocaleApiControl.GetString(LocaleCodes.FANDOM_MEMBER_LEAVE_POP_BTN2),
                };

                Popup.Open("Popup_Notice_2Btn", param, (pop, btn) =>
                {
                    if (btn.isOk)
                    {
                        Leave_Final();
                    }
                    else
                    {
                        Show();
                    }
                });
            }
            else
            {

            }
        }

        /// <summary>
        /// A master has three cases. With a member count of 1 (the master alone), the master
        /// confirms and leaves. With 5 members of whom 2 are staff, a staff member is chosen to
        /// become master before leaving. With 5 members and no staff, only the MasterCanNotLeave
        /// notice is shown.
        /// </summary>
        private void Leave_Master(FandomControl.FandomInfo info)
        {
            if(info != null)
            {
                if(info.MemberList.Count == 1)
                {
                    Leave_Master_Step1(info.Group.Name, (isOk) =>
                    {
                        if(isOk)
                        {
                            Leave_Final();
                        }
                        else
                        {
                            Show();
                        }
                    });
                }
                else if(0 < info.StaffList.Count)
                {
                    FandomChangeMasterPopup.Params param = new FandomChangeMasterPopup.Params()
                    {
                        icon = IconName,
                        title = TitleText,
                        message = LocaleApiControl.GetString(LocaleCodes.FANDOM_CHANGE_MASTER_POP_MSG),
                        btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_CHANGE_MASTER_POP_BTN1),
                        btnCancelText = LocaleApiControl.GetString(LocaleCodes.FANDOM_CHANGE_MASTER_POP_BTN2),
                        
                        btnSelectText = LocaleApiControl.GetString(LocaleCodes.FANDOM_CHANGE_MASTER_POP_BTN_SELECT),
                        btnDselectText = LocaleApiControl.GetString(LocaleCodes.FANDOM_CHANGE_MASTER_POP_BTN_DSELECT),
                    };

                    // Captured by both lambdas: the change-master popup reports each selection
                    // through selectMemberCallback, and the OK path reads the last reported value
                    // as an index into StaffList. It starts at -1, so the OK path needs the popup
                    // to have reported a valid staff index first.
                    int selectIndex = -1;
                    param.selectMemberCallback = (idx) =>
                    {
                        selectIndex = idx;
                    };

                    Popup.Open("Popup_Fandom_Change_Master", param, (pop, btn) =>
                    {
                        if(btn.isOk)
                        {
                            // The master sees the same leave confirmation as in the single-member
                            // case before the hand-over request is sent.
                            Leave_Master_Step1(info.Group.Name, (isOk) =>
                            {
                                if (isOk)
                                {
                                    FandomControl.MemberInfo memberInfo = info.StaffList[selectIndex];
                                    // ChangeMaster runs first, and Leave_Final follows only on its
                                    // Ok result.
                                    Leave_Master_Step2(memberInfo.ObjectID);
                                }
                                else
                                {
                                    Show();
                                }
                            });
                        }
                        else
                        {
                            Show();
                        }
                    });
                }
                else
                {
                    Except_MasterCanNotLeave();
                }
            }
            else
            {

            }
        }

        /// <summary>
        /// Confirmation only: it makes no request and passes btn.isOk to callback. A null callback
        /// is tolerated. Nothing is shown or hidden here, so each caller handles Show on cancel.
        /// </summary>
        private void Leave_Master_Step1(string fandomName, Action<bool> callback)
        {
            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = string.Format(LocaleApiControl.GetString(LocaleCodes.FANDOM_MASTER_LEAVE_POP_MSG), fandomName),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_MASTER_LEAVE_POP_BTN1),
                btnCancelText = LocaleApiControl.GetString(LocaleCodes.FANDOM_MASTER_LEAVE_POP_BTN2),
            };

            Popup.Open("Popup_Notice_2Btn", param, (pop, btn) =>
            {
                if(callback != null)
                    callback(btn.isOk);
            });
        }

        /// <summary>
        /// fanID is the ObjectID of the staff member chosen as the new master. Ok goes on to
        /// Leave_Final; the other results go to the shared Except_ handlers, and the popup stays
        /// hidden until one of them shows it again.
        /// </summary>
        private void Leave_Master_Step2(long fanID)
        {
            LoadingView.Active();

            FandomControl.ChangeMaster(fanID, (result) =>
            {
                LoadingView.Complete();

                switch (result)
                {
                    case FandomControl.CHANGE_MASTER_RESULT.Ok:
                    Leave_Final();
                    break;

                    case FandomControl.CHANGE_MASTER_RESULT.Unregist: { Except_Unusual(); } break;
                    case FandomControl.CHANGE_MASTER_RESULT.AllocateFailed: { Except_AllocateFailed(); } break;
                    case FandomControl.CHANGE_MASTER_RESULT.NotExistMember: { Except_NotExistMember(); } break;
                    case FandomControl.CHANGE_MASTER_RESULT.PermissionDenied: { Except_Permission_Denied(); } break;
                    case FandomControl.CHANGE_MASTER_RESULT.UserNotFound: { Except_UserNotFound(); } break;
                }
            });
        }

        /// <summary>
        /// Last step of every leave path. Ok closes this popup instead of showing it again, and
        /// each listed failure goes to its Except_ handler.
        /// </summary>
        private void Leave_Final()
        {
            LoadingView.Active();

            FandomControl.Leave((result) =>
            {
                LoadingView.Complete();

                switch (result)
                {
                    case FandomControl.LEAVE_RESULT.Ok:
                    Close();
                    break;

                    case FandomControl.LEAVE_RESULT.Unregist: { Except_Unusual(); } break;
                    case FandomControl.LEAVE_RESULT.NotExistMember: { Except_NotExistMember(); } break;
                    case FandomControl.LEAVE_RESULT.PermissionDenied: { Except_Permission_Denied(); } break;
                    // Except_MasterCanNotLeave does not call Hide itself. On this path the popup
                    // is already hidden from OnLeave.
                    case FandomControl.LEAVE_RESULT.MasterCanNotLeave: { Except_MasterCanNotLeave(); } break;
                    case FandomControl.LEAVE_RESULT.UserNotFound: { Except_UserNotFound(); } break;
                }
            });
        }

        /// <summary>
        /// Same shape as OnDismissal. GetMemberViewData offers ban on any other row whose Role
        /// compares below MyType, whatever the viewer's type.
        /// </summary>
        private void OnBan(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            Transform parentInfoObj = go.transform.parent;
            int idx = int.Parse(parentInfoObj.name);

            FandomControl.FandomInfo fandomInfo = FandomControl.MyFandomInfo;
            if (fandomInfo != null)
            {
                Hide();

                FandomControl.MemberInfo memberInfo = fandomInfo.MemberList[idx];

                Params param = new Params()
                {
                    icon = IconName,
                    title = TitleText,
                    message = string.Format(LocaleApiControl.GetString(LocaleCodes.FANDOM_BAN_POP_MSG), memberInfo.Name),
                    btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_BAN_POP_BTN1),
                    btnCancelText = LocaleApiControl.GetString(LocaleCodes.FANDOM_BAN_POP_BTN2),
                };

                Popup.Open("Popup_Notice_2Btn", param, (pop, btn) =>
                {
                    if (btn.isOk)
                    {
                        LoadingView.Active();

                        FandomControl.Ban(memberInfo.ObjectID, (result) =>
                        {
                            LoadingView.Complete();

                            Show();

                            switch (result)
                            {
                                case FandomControl.BAN_RESULT.Ok: { SetState(Type); } break;

                                // SelfKick is grouped with Unregist, so both end in Except_Unusual
                                // and from there in ApiExceptControl.Except(0).
                                case FandomControl.BAN_RESULT.Unregist:
                                case FandomControl.BAN_RESULT.SelfKick: { Except_Unusual(); } break;
                                case FandomControl.BAN_RESULT.NotExistMember: { Except_NotExistMember(); } break;
                                case FandomControl.BAN_RESULT.PermissionDenied: { Except_Permission_Denied(); } break;
                                // Except_MasterCanNotLeave does not call Hide, so here it opens
                                // while this popup is already shown again.
                                case FandomControl.BAN_RESULT.MasterCanNotLeave: { Except_MasterCanNotLeave(); } break;
                                case FandomControl.BAN_RESULT.UserNotFound: { Except_UserNotFound(); } break;
                            }
                        });
                    }
                    else
                    {
                        Show();
                    }
                });
            }
            else
            {

            }
        }

        /// <summary>
        /// Accept and deny neither hide the popup nor ask for confirmation. The index is parsed
        /// from the parent row's name and used in DisplayJoinMemberList, the list the Join view was
        /// built from. A null entry sends nothing.
        /// </summary>
        private void OnAccept(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            Transform parentInfoObj = go.transform.parent;
            int idx = int.Parse(parentInfoObj.name);

            FandomControl.JoinMember joinMemberInfo = FandomControl.DisplayJoinMemberList[idx];

            if (joinMemberInfo != null)
            {
                LoadingView.Active();

                // Accept sends both the queue entry's ObjectID and the applicant's UserObjectID;
                // OnDenied sends only ObjectID.
                FandomControl.AcceptJoin(joinMemberInfo.ObjectID, joinMemberInfo.UserObjectID, (result) =>
                {
                    LoadingView.Complete();

                    switch (result)
                    {
                        // Ok rebuilds the Join tab through SetState(Type), which requests the
                        // queue from the server again.
                        case FandomControl.ACCEPT_JOIN_RESULT.Ok: { SetState(Type); } break;

                        case FandomControl.ACCEPT_JOIN_RESULT.Unregist: { Except_Unusual(); } break;
                        case FandomControl.ACCEPT_JOIN_RESULT.AlreadyJoinFandom: { Except_AlreadyJoinFandom(); } break;
                        case FandomControl.ACCEPT_JOIN_RESULT.NotExistMember: { Except_NotExistMember(); } break;
                        case FandomControl.ACCEPT_JOIN_RESULT.PermissionDenied: { Except_Permission_Denied(); } break;
                        case FandomControl.ACCEPT_JOIN_RESULT.NotExistFandom: { Except_NotExistFandom(); } break;
                        case FandomControl.ACCEPT_JOIN_RESULT.ExceedMaxMember: { Except_MaxMember(); } break;
                        case FandomControl.ACCEPT_JOIN_RESULT.NotExistJoinQueue: { Except_NotExistJoin(); } break;
                        case FandomControl.ACCEPT_JOIN_RESULT.AlreadyAcceptJoin: { Except_AlreadyAcceptJoin(); } break;
                        case FandomControl.ACCEPT_JOIN_RESULT.AlreadyOtherFandomJoin: { Except_AlreadyOtherFandomJoin(); } break;
                    }
                });
            }
        }

        /// <summary>
        /// Mirror of OnAccept for rejecting a join request, with a smaller set of result codes.
        /// </summary>
        private void OnDenied(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            Transform parentInfoObj = go.transform.parent;
            int idx = int.Parse(parentInfoObj.name);

            FandomControl.JoinMember joinMemberInfo = FandomControl.DisplayJoinMemberList[idx];

            if (joinMemberInfo != null)
            {
                LoadingView.Active();

                FandomControl.DeniedJoin(joinMemberInfo.ObjectID, (result) =>
                {
                    LoadingView.Complete();

                    switch (result)
                    {
                        case FandomControl.DENIED_JOIN_RESULT.Ok: { SetState(Type); } break;
                        
                        case FandomControl.DENIED_JOIN_RESULT.Unregist: { Except_Unusual(); } break;
                        case FandomControl.DENIED_JOIN_RESULT.NotExistMember: { Except_NotExistMember(); } break;
                        case FandomControl.DENIED_JOIN_RESULT.PermissionDenied: { Except_Permission_Denied(); } break;
                        case FandomControl.DENIED_JOIN_RESULT.NotExistFandom: { Except_NotExistFandom(); } break;
                        case FandomControl.DENIED_JOIN_RESULT.NotExistJoinQueue: { Except_NotExistJoin(); } break;
                        case FandomControl.DENIED_JOIN_RESULT.AlreadyAcceptJoin: { Except_AlreadyAcceptJoin(); } break;
                    }
                });
            }
        }

        /// <summary>
        /// The parent row's name becomes a short passed to FandomDonateControl.Find. The row's
        /// FandomItemObject supplies the button label and icon sprites, so the confirm popup
        /// matches the row. If Find returns null, nothing happens and the popup stays visible.
        /// </summary>
        private void OnDonate(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            Transform parentInfoObj = go.transform.parent;
            int idx = int.Parse(parentInfoObj.name);

            FandomItemObject itemObject = parentInfoObj.GetComponent<FandomItemObject>();
            FandomDonateControl.Data data = FandomDonateControl.Find((short)idx);

            if (data != null)
            {
                Hide();

                // exp and fandomPoint both show Quantity + BonusQuantity. For example, 100 + 20
                // gives 120 for both, the same sum GetDonateItemObjectViewData puts on the row.
                FandomBuyPopup.Params param = new FandomBuyPopup.Params()
                {
                    icon = IconName,
                    title = TitleText,
                    message = LocaleApiControl.GetString(LocaleCodes.FANDOM_DONATE_CONFIRM_POP_MSG),
                    btnCancelText = LocaleApiControl.GetString(LocaleCodes.FANDOM_DONATE_CONFIRM_POP_BTN_CANCEL),

                    exp = data.Quantity + data.BonusQuantity,
                    fandomPoint = data.Quantity + data.BonusQuantity,
                    price = data.Price,
                    btnStr = itemObject.PriceBtn.Label.text,
                    iconName = itemObject.IconSprite.spriteName,
                    priceIconName = itemObject.PriceBtn.PriceIcon.sprite.spriteName,
                };

                Popup.Open("Popup_Fandom_Buy", param, (pop, btn) =>
                {
                    if (btn.isOk)
                    {
                        // Local balance check before any request: PaymentType 0 is compared with
                        // RhythmPoint, 1 with Diamond, and other values skip the check. A shortage
                        // opens the matching shop path instead of calling Donate. The server can
                        // still report a shortage, which the switch below handles the same way.
                        if(data.PaymentType == 0 && UserControl.RhythmPoint < data.Price)
                        {
                            Failed_RhythmPoint_Shortage();
                        }
                        else if (data.PaymentType == 1 && UserControl.Diamond < data.Price)
                        {
                            Failed_Diamond_Shortage();
                        }
                        else
                        {
                            LoadingView.Active();

                            FandomControl.Donate(data, (result) =>
                            {
                                LoadingView.Complete();

                                switch (result)
                                {
                                    // Success and frequency-excess both go through
                                    // Open_Result_Notice_Popup, whose OK shows this popup and
                                    // rebuilds the tab.
                                    case FandomControl.DONATE_RESULT.Ok:
                                    Open_Result_Notice_Popup(LocaleApiControl.GetString(LocaleCodes.FANDOM_DONATE_SUCCEED_POP_MSG));
                                    break;

                                    case FandomControl.DONATE_RESULT.DiamondShortage: { Failed_Diamond_Shortage(); } break;
                                    case FandomControl.DONATE_RESULT.RhythmPointShortage: { Failed_RhythmPoint_Shortage(); } break;

                                    case FandomControl.DONATE_RESULT.NotExistMember: { Except_NotExistMember(); } break;
                                    case FandomControl.DONATE_RESULT.NotExistFandom: { Except_NotExistFandom(); } break;
                                    case FandomControl.DONATE_RESULT.DonateFrequencyExcess:
                                    Open_Result_Notice_Popup(LocaleApiControl.GetString(LocaleCodes.FANDOM_DONATE_FAILED_POP_MSG));
                                    break;

                                    // Any result not listed goes to ApiExceptControl.Except(0),
                                    // and this popup is not shown again from here.
                                    default:
                                    ApiExceptControl.Except(0);
                                    break;
                                }
                            });
                        }
                    }
                    else
                    {
                        Show();
                    }
                });
            }
            else
            {

            }
        }

        /// <summary>
        /// Unlike OnDonate, a product that Find does not return makes the method exit before Hide,
        /// and cheer availability is checked only after Hide. When IsAvailableCheer is false, the
        /// cheer failure notice is shown, and its OK shows and refreshes this popup.
        /// </summary>
        private void OnCheer(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            Transform parentInfoObj = go.transform.parent;
            int idx = int.Parse(parentInfoObj.name);
            
            FandomCheerControl.Data data = FandomCheerControl.Find((short)idx);

            if(data == null)
            {
                return;
            }

            Hide();

            if(FandomControl.IsAvailableCheer)
            {
                FandomItemObject itemObject = parentInfoObj.GetComponent<FandomItemObject>();

                FandomBuyPopup.Params popParam = new FandomBuyPopup.Params()
                {
                    icon = IconName,
                    title = TitleText,
                    message = LocaleApiControl.GetString(LocaleCodes.FANDOM_CHEER_CONFIRM_POP_MSG),
                    btnCancelText = LocaleApiControl.GetString(LocaleCodes.FANDOM_CHEER_CONFIRM_POP_BTN_CANCEL),

                    exp = data.Quantity + data.BonusQuantity,
                    fandomPoint = data.Quantity + data.BonusQuantity,
                    price = data.Price,
                    btnStr = itemObject.PriceBtn.Label.text,
                    iconName = itemObject.IconSprite.spriteName,
                    priceIconName = itemObject.PriceBtn.PriceIcon.sprite.spriteName,
                };

                Popup.Open("Popup_Fandom_Buy", popParam, (pop, btn) =>
                {
                    if (btn.isOk)
                    {
                        // FLOWER is paid from RhythmPoint, while FAN_LETTER and HEART are paid
                        // from Diamond. Because && binds tighter than ||, the second test reads
                        // (FAN_LETTER and short) or (HEART and short).
                        if(data.PaymentType == com.quaretra.superstar.client.model.type.CheerType.FLOWER && UserControl.RhythmPoint < data.Price)
                        {
                            Failed_RhythmPoint_Shortage();
                        }
                        else if (data.PaymentType == com.quaretra.superstar.client.model.type.CheerType.FAN_LETTER && UserControl.Diamond < data.Price ||
                                 data.PaymentType == com.quaretra.superstar.client.model.type.CheerType.HEART && UserControl.Diamond < data.Price)
                        {
                            Failed_Diamond_Shortage();
                        }
                        else
                        {
                            LoadingView.Active();

                            FandomControl.Cheer(data, (result) =>
                            {
                                LoadingView.Complete();

                                switch (result)
                                {
                                    case FandomControl.CHEER_RESULT.Ok:
                                    // The success text depends on user status, and IsSuper is
                                    // tested before IsSpecial. A user who is both gets the first
                                    // message.
                                    if(UserControl.IsSuper)
                                    {
                                        Open_Result_Notice_Popup(LocaleApiControl.GetString(LocaleCodes.FANDOM_CHEER_SUCCEED_POP_MSG1));
                                    }
                                    else if(UserControl.IsSpecial)
                                    {
                                        Open_Result_Notice_Popup(LocaleApiControl.GetString(LocaleCodes.FANDOM_CHEER_SUCCEED_POP_MSG2));
                                    }
                                    else
                                    {
                                        Open_Result_Notice_Popup(LocaleApiControl.GetString(LocaleCodes.FANDOM_CHEER_SUCCEED_POP_MSG3));
                                    }
                                    break;

                                    case FandomControl.CHEER_RESULT.DiamondShortage: { Failed_Diamond_Shortage(); } break;
                                    case FandomControl.CHEER_RESULT.RhythmPointShortage: { Failed_RhythmPoint_Shortage(); } break;

                                    case FandomControl.CHEER_RESULT.NotExistMember: { Except_NotExistMember(); } break;
                                    case FandomControl.CHEER_RESULT.NotExistFandom: { Except_NotExistFandom(); } break;
                                    case FandomControl.CHEER_RESULT.CheerFrequencyExcess:
                                    Open_Result_Notice_Popup(LocaleApiControl.GetString(LocaleCodes.FANDOM_CHEER_FAILED_POP_MSG));
                                    break;

                                    // Unlisted results go to ApiExceptControl.Except(0) without
                                    // showing this popup.
                                    default:
                                    ApiExceptControl.Except(0);
                                    break;
                                }
                            });
                        }
                    }
                    else
                    {
                        Show();
                    }
                });
            }
            else
            {
                Open_Result_Notice_Popup(LocaleApiControl.GetString(LocaleCodes.FANDOM_CHEER_FAILED_POP_MSG));
            }
        }

        /// <summary>
        /// Shared one-button notice for donate and cheer outcomes. Its OK callback shows this popup
        /// and runs SetState(Type) unconditionally, so for example the cheer count text is re-read
        /// from RemainingCheerCount. The button label comes from the donate result locale key even
        /// for cheer messages.
        /// </summary>
        private void Open_Result_Notice_Popup(string msg)
        {
            Popup.Params param = new Params()
            {
                icon = LocaleApiControl.GetString(LocaleCodes.FANDOM_POP_ICON),
                title = LocaleApiControl.GetString(LocaleCodes.FANDOM_POP_TITLE),
                message = msg,
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_DONATE_RESULT_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn1) =>
            {
                Show();
                SetState(Type);
            });
        }

        /// <summary>
        /// Insufficient-diamond notice. Its OK leads on to the shop's Cash tab instead of straight
        /// back here.
        /// </summary>
        private void Failed_Diamond_Shortage()
        {
            Popup.Params param = new Popup.Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FAILED_BUY_POP_MSG_DIAMONDS),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FAILED_BUY_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Failed_Diamond_Shortage_Final();
            });
        }

        /// <summary>
        /// Collects every product image on the diamond store's display list through AddPathSafe and
        /// preloads them behind the loading indicator, then opens the shop by scene on TYPE.Cash.
        /// Closing the shop shows this popup without SetState, so the tab keeps the data it had. An
        /// empty display list passes an empty path list to PreloadTexture.
        /// </summary>
        private void Failed_Diamond_Shortage_Final()
        {
            List<WWWFile.DownloadPath> paths = new List<WWWFile.DownloadPath>();
            for (int i = 0; i < DiamondStoreControl.DisplayList.Count; ++i)
            {
                DiamondStoreControl.Data data = DiamondStoreControl.DisplayList[i];
                AssetControl.AddPathSafe(paths, data.ProductImageDownloadPath);
            }

            LoadingView.Active();

            AssetControl.PreloadTexture(paths, () =>
            {
                LoadingView.Complete();

                ShopPopup.Params param = new ShopPopup.Params()
                {
                    icon = LocaleApiControl.GetString(LocaleCodes.SHOP_POP_ICON),
                    title = LocaleApiControl.GetString(LocaleCodes.SHOP_POP_TITLE),
                    type = ShopPopup.TYPE.Cash,
                };

                Popup.OpenByScene("Popup_Shop", param, (pop, btn) =>
                {
                    Show();
                });
            });
        }

        /// <summary>
        /// Insufficient-RhythmPoint notice. Its OK leads on to the shop's Gold tab.
        /// </summary>
        private void Failed_RhythmPoint_Shortage()
        {
            Popup.Params param = new Popup.Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FAILED_BUY_POP_MSG_GOLDS),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FAILED_BUY_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Failed_Cash_RhythmPoint_Final();
            });
        }

        /// <summary>
        /// Same as Failed_Diamond_Shortage_Final, but with RhythmPointStoreControl's display list
        /// and ShopPopup.TYPE.Gold.
        /// </summary>
        private void Failed_Cash_RhythmPoint_Final()
        {
            List<WWWFile.DownloadPath> paths = new List<WWWFile.DownloadPath>();
            for (int i = 0; i < RhythmPointStoreControl.DisplayList.Count; ++i)
            {
                RhythmPointStoreControl.Data data = RhythmPointStoreControl.DisplayList[i];
                AssetControl.AddPathSafe(paths, data.ProductImageDownloadPath);
            }

            LoadingView.Active();

            AssetControl.PreloadTexture(paths, () =>
            {
                LoadingView.Complete();

                ShopPopup.Params param = new ShopPopup.Params()
                {
                    icon = LocaleApiControl.GetString(LocaleCodes.SHOP_POP_ICON),
                    title = LocaleApiControl.GetString(LocaleCodes.SHOP_POP_TITLE),
                    type = ShopPopup.TYPE.Gold,
                };

                Popup.OpenByScene("Popup_Shop", param, (pop, btn) =>
                {
                    Show();
                });
            });
        }

        /// <summary>
        /// Here the index is parsed from the clicked object's own name, not its parent's, and used
        /// as a FandomStoreControl key. The product image is preloaded before the confirm popup
        /// opens, because that popup displays it through itemPath.
        /// </summary>
        private void OnBuy(GameObject go)
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            int idx = int.Parse(go.name);

            FandomStoreControl.Data data = FandomStoreControl.Find((short)idx);

            if (data != null)
            {
                Hide();

                List<WWWFile.DownloadPath> paths = new List<WWWFile.DownloadPath>();
                AssetControl.AddPathSafe(paths, data.ProductImageDownloadPath);

                LoadingView.Active();

                AssetControl.PreloadTexture(paths, () =>
                {
                    LoadingView.Complete();

                    ConfirmPurchasePopup.Params confirmParam = new ConfirmPurchasePopup.Params()
                    {
                        icon = IconName,
                        title = TitleText,
                        message = LocaleApiControl.GetString(LocaleCodes.ITEM_BUY_CONFIRM_POP_MSG),
                        btnOkText = LocaleApiControl.GetString(LocaleCodes.ITEM_BUY_CONFIRM_POP_BTN1),
                        btnCancelText = LocaleApiControl.GetString(LocaleCodes.ITEM_BUY_CONFIRM_POP_BTN2),
                        itemPath = new TexturePath(data.ProductImageDownloadPath),
                    };

                    Popup.Open("Popup_Confirm_Purchase", confirmParam, (pop, btn) =>
                    {
                        if (btn.isOk)
                        {
                            // Local fandom-point check. The server's FandomPointShortage result
                            // goes to the same notice.
                            if (UserControl.FandomPoint < data.Price)
                            {
                                Buy_Failed_Fandom_Point_Shortage();
                            }
                            else
                            {
                                LoadingView.Active();

                                FandomControl.Buy(data, (result, provides) =>
                                {
                                    LoadingView.Complete();

                                    switch (result)
                                    {
                                        case FandomControl.BUY_RESULT.Ok:
                                        {
                                            // Clear runs before AddRewards, so the reward display
                                            // holds only this purchase's provides. Open's
                                            // completion callback then chains to the success
                                            // notice.
                                            ProvideControl.Clear();
                                            ProvideControl.AddRewards(provides);

                                            string icon = LocaleApiControl.GetString(LocaleCodes.FANDOM_POP_ICON);
                                            string title = LocaleApiControl.GetString(LocaleCodes.FANDOM_POP_TITLE);
                                            string btnText = LocaleApiControl.GetString(LocaleCodes.SUCCEED_BUY_POP_BTN1);

                                            // Configures the reward display with the fandom icon
                                            // and title and the purchase-success button text.
                                            ProvideControl.AddParams(new ProvideControl.Params(
                                                ProvideControl.TYPE.All,
                                                icon,
                                                title,
                                                btnText,
                                                null,
                                                -1,
                                                null
                                            ));

                                            ProvideControl.Open(() =>
                                            {
                                                Buy_Succeed();
                                            });
                                        } break;

                                        case FandomControl.BUY_RESULT.FandomPointShortage: { Buy_Failed_Fandom_Point_Shortage(); } break;
                                        case FandomControl.BUY_RESULT.NotExistFandom: { Except_NotExistFandom(); } break;

                                        // Unlisted results go to ApiExceptControl.Except(0) and
                                        // leave this popup hidden.
                                        default:
                                        ApiExceptControl.Except(0);
                                        break;
                                    }
                                });
                            }
                        }
                        else
                        {
                            Show();
                        }
                    });
                });
            }
            else
            {

            }
        }

        /// <summary>
        /// Fandom-point shortage notice. OK only shows the popup again, without rebuilding the tab.
        /// </summary>
        private void Buy_Failed_Fandom_Point_Shortage()
        {
            Popup.Params param = new Popup.Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_BUY_FAILED_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_BUY_FAILED_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Show();
            });
        }

        /// <summary>
        /// OK shows the popup and rebuilds the tab, so the shop's pointValue is read again from
        /// UserControl.FandomPoint.
        /// </summary>
        private void Buy_Succeed()
        {
            Popup.Params param = new Popup.Params()
            {
                icon = LocaleApiControl.GetString(LocaleCodes.FANDOM_POP_ICON),
                title = LocaleApiControl.GetString(LocaleCodes.FANDOM_POP_TITLE),
                message = LocaleApiControl.GetString(LocaleCodes.SUCCEED_BUY_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.SUCCEED_BUY_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Show();
                SetState(Type);
            });
        }
        
        /// <summary>
        /// Each Except_ handler opens a one-button notice and differs from the others only in its
        /// text and in what OK does. Here OK hands over to ApiExceptControl.Except(0), and this
        /// popup is not shown again.
        /// </summary>
        private void Except_Unusual()
        {
            Hide();

            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_UNUSUAL_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_UNUSUAL_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                ApiExceptControl.Except(0);
            });
        }

        /// <summary>
        /// OK shows the popup and switches to the Info tab, whatever tab was open.
        /// </summary>
        private void Except_AlreadyJoinFandom()
        {
            Hide();

            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_ALREADY_JOIN_FANDOM_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_ALREADY_JOIN_FANDOM_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Show();
                SetState(TYPE.Info);
            });
        }

        /// <summary>
        /// OK only shows the popup again, leaving the current view as it was.
        /// </summary>
        private void Except_AllocateFailed()
        {
            Hide();

            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_ALLOCATE_FAILED_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_ALLOCATE_FAILED_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Show();
            });
        }

        /// <summary>
        /// OK closes this popup instead of showing it again.
        /// </summary>
        private void Except_NotExistMember()
        {
            Hide();

            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_NOT_EXIST_MEMBER_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_NOT_EXIST_MEMBER_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Close();
            });
        }

        /// <summary>
        /// OK returns to Info, which also re-evaluates the join entry and the write button against
        /// the current MyType.
        /// </summary>
        private void Except_Permission_Denied()
        {
            Hide();

            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_PERMISSION_DENIED_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_PERMISSION_DENIED_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Show();
                SetState(TYPE.Info);
            });
        }

        /// <summary>
        /// Also reached from OnAppoint when IsAppoint is false, without any request being made.
        /// </summary>
        private void Except_ExceedMaxStaff()
        {
            Hide();

            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_EXCEED_MAX_STAFF_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_EXCEED_MAX_STAFF_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Show();
            });
        }

        /// <summary>
        /// Like NotExistMember, OK closes this popup.
        /// </summary>
        private void Except_NotExistFandom()
        {
            Hide();

            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_NOT_EXIST_FANDOM_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_NOT_EXIST_FANDOM_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Close();
            });
        }

        /// <summary>
        /// Join-accept limit notice. OK shows the popup without rebuilding the tab.
        /// </summary>
        private void Except_MaxMember()
        {
            Hide();

            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_MAX_MEMBER_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_MAX_MEMBER_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Show();
            });
        }

        /// <summary>
        /// OK rebuilds the current tab. On Join this requests the queue again, so the missing entry
        /// is dropped from the list shown.
        /// </summary>
        private void Except_NotExistJoin()
        {
            Hide();

            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_NOT_EXIST_JOIN_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_NOT_EXIST_JOIN_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Show();
                SetState(Type);
            });
        }

        /// <summary>
        /// Same handling as Except_NotExistJoin: OK shows the popup and rebuilds the current tab.
        /// </summary>
        private void Except_AlreadyAcceptJoin()
        {
            Hide();

            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_ALREADY_ACCEPT_JOIN_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_ALREADY_ACCEPT_JOIN_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Show();
                SetState(Type);
            });
        }

        /// <summary>
        /// Same handling again: OK shows the popup and rebuilds the current tab.
        /// </summary>
        private void Except_AlreadyOtherFandomJoin()
        {
            Hide();

            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_ALREADY_OTHER_FANDOM_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_ALREADY_OTHER_FANDOM_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Show();
                SetState(Type);
            });
        }

        /// <summary>
        /// The only handler that does not call Hide. Callers reached through OnLeave have already
        /// hidden the popup; from OnBan's result it opens over the shown popup. Its OK calls Show.
        /// </summary>
        private void Except_MasterCanNotLeave()
        {
            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_MASTER_CAN_NOT_LEAVE_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_MASTER_CAN_NOT_LEAVE_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Show();
            });
        }

        /// <summary>
        /// OK only shows the popup again.
        /// </summary>
        private void Except_UserNotFound()
        {
            Hide();

            Params param = new Params()
            {
                icon = IconName,
                title = TitleText,
                message = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_USER_NOT_FOUND_POP_MSG),
                btnOkText = LocaleApiControl.GetString(LocaleCodes.FANDOM_EXCEPT_USER_NOT_FOUND_POP_BTN1),
            };

            Popup.Open("Popup_Notice_1Btn", param, (pop, btn) =>
            {
                Show();
            });
        }

        /// <summary>
        /// With a null fandomInfo, only target and intervalPosY are set. Otherwise the member list
        /// is virtual: length gives the row count and refreshCallback builds one row's params on
        /// request, returning null past the end. Both lambdas capture this fandomInfo instance, so
        /// later refreshes read that same object.
        /// </summary>
        private FandomMenuInfo.Params GetInfoViewData(FandomControl.FandomInfo fandomInfo)
        {
            var retVal = new FandomMenuInfo.Params();

            // The popup's own GameObject is handed to the view as target.
            retVal.target = gameObject;

            retVal.intervalPosY = IntervalPosY;

            if (fandomInfo != null)
            {
                retVal.level = fandomInfo.Group.Level.ToString();

                retVal.emblem = ViewControl.ToEmblemPath(fandomInfo.Group.GroupID);

                retVal.name = fandomInfo.Group.Name;
                
                if (fandomInfo.Group.IsMaxLevel)
                {
                    retVal.isMaxLevel = true;
                    retVal.maxText = LocaleApiControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_MAX);
                }
                else
                {
                    retVal.isMaxLevel = false;
                    retVal.pointCount = fandomInfo.Group.Exp;
                    retVal.pointMaxCount = fandomInfo.Group.TargetExp;
                }
                // At max level the bar is full (1.0) and the max text replaces the point counts.
                // Below max, pointCount and pointMaxCount are Exp and TargetExp, and the bar uses
                // ExpProgress.
                retVal.pointProgress = fandomInfo.Group.IsMaxLevel ? 1.0f : fandomInfo.Group.ExpProgress;
                

                // Any type that compares above MEMBER may edit the message. SetState_Info uses the
                // same split for BtnWrite.
                retVal.isModifyMessage = FandomControl.MyType > com.quaretra.superstar.client.model.type.FandomMemberType.MEMBER;
                retVal.message = fandomInfo.Group.Message;

                retVal.memberCount = fandomInfo.MemberList.Count;
                retVal.memberMaxCount = fandomInfo.Group.MaxMember;
                // The user's own entry comes from MyFandom and uses Type, which is already Info
                // because SetState assigns Type before calling SetState_Info.
                retVal.myParams = GetMemberViewData(FandomControl.MyFandom, Type);

                retVal.length = fandomInfo.MemberList.Count;

                retVal.createCallback = (idx, go) =>
                {
                    // Each created row is registered with the culling panel and then activated.
                    // The Join view uses the same callback.
                    DraggablePanel.panel.AddCullingObject(go, true);

                    go.SetActive(true);
                };

                retVal.refreshCallback = (idx) =>
                {
                    if (idx < fandomInfo.MemberList.Count)
                    {
                        return GetMemberViewData(fandomInfo.MemberList[idx], Type);
                    }
                    else
                    {
                        return null;
                    }
                };
            }
            else
            {

            }

            return retVal;
        }

        /// <summary>
        /// A null or invalid member gives default params. Action flags start false and are set only
        /// on the Info tab. A row whose Role compares below MyType gets isBan, and if the viewer is
        /// MASTER the row also gets isAppoint when its Role is MEMBER or isDismissal when it is
        /// STAFF. Rows with an equal or higher Role get no action, and the user's own row gets only
        /// isLeave.
        /// </summary>
        private FandomMemberObject.Params GetMemberViewData(FandomControl.MemberInfo memberInfo, TYPE type)
        {
            var retVal = new FandomMemberObject.Params();

            if (memberInfo != null && memberInfo.IsValid)
            {
                // A row is the user's own when its UserObjectID equals UserControl.ObjectID.
                bool isMe = UserControl.ObjectID == memberInfo.UserObjectID;

                retVal.isMe = isMe;
                retVal.role = memberInfo.RoleValue;
                retVal.numberCount = memberInfo.NumberCount;
                retVal.profilePath = ViewControl.ToProfilePath(memberInfo.ProfileArtistCode);
                retVal.isMark = memberInfo.IsSuper;
                retVal.roleText = memberInfo.RoleText;
                retVal.nickname = memberInfo.Name;
                retVal.score = memberInfo.Point;

                retVal.isAppoint = false;
                retVal.isDismissal = false;
                retVal.isBan = false;
                retVal.isLeave = false;

                if (type == TYPE.Info)
                {
                    if (isMe == false)
                    {
                        if (memberInfo.Role < FandomControl.MyType)
                        {
                            if (FandomControl.MyType == com.quaretra.superstar.client.model.type.FandomMemberType.MASTER)
                            {
                                if (memberInfo.Role == com.quaretra.superstar.client.model.type.FandomMemberType.MEMBER)
                                {
                                    retVal.isAppoint = true;
                                }
                                else if (memberInfo.Role == com.quaretra.superstar.client.model.type.FandomMemberType.STAFF)
                                {
                                    retVal.isDismissal = true;
                                }
                            }

                            retVal.isBan = true;
                        }
                    }
                    else
                    {
                        retVal.isLeave = true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Sets the view to not-existing, with the no-user text and no callbacks, when joinList is
        /// null or empty. Otherwise the count text formats the queue size with
        /// FandomControl.MaxFandomJoin; for example, 3 requests against a maximum of 10 passes (3,
        /// 10) to the localized pattern.
        /// </summary>
        private FandomMenuJoin.Params GetJoinViewData(FastArray<FandomControl.JoinMember> joinList)
        {
            FandomMenuJoin.Params retVal = new FandomMenuJoin.Params();

            retVal.target = gameObject;

            retVal.intervalPosY = IntervalPosY;

            // Logs the list reference on every Join build.
            Debug.Log("joinList = " + joinList);
            if (joinList != null && 0 < joinList.Count)
            {
                int maxCount = FandomControl.MaxFandomJoin;
                int count = joinList.Count;

                retVal.isExist = true;

                retVal.verify = LocaleApiControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_ACCEPT_VERIFY);
                retVal.count = string.Format(LocaleApiControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_ACCEPT_COUNT), count, maxCount);

                retVal.length = count;

                retVal.createCallback = (idx, go) =>
                {
                    DraggablePanel.panel.AddCullingObject(go, true);

                    go.SetActive(true);
                };

                retVal.refreshCallback = (idx) =>
                {
                    // The callback captures joinList and returns null for indexes at or past its
                    // Count.
                    if (idx < joinList.Count)
                    {
                        return GetJoinMemberObjectViewData(joinList[idx]);
                    }
                    else
                    {
                        return null;
                    }
                };
            }
            else
            {
                retVal.isExist = false;
                retVal.empty = LocaleApiControl.GetString(LocaleCodes.FANDOM_INFO_POP_TEXT_ACCEPT_NO_USER);
            }

            return retVal;
        }

        /// <summary>
        /// A null entry yields default params. Otherwise the row gets the applicant's number,
        /// profile image, super mark and name.
        /// </summary>
        private FandomJoinMemberObject.Params GetJoinMemberObjectViewData(FandomControl.JoinMember joinMember)
        {
            var retVal = new FandomJoinMemberObject.Params();

            if (joinMember != null)
            {
                retVal.numberCount = joinMember.NumberCount;

                retVal.profilePath = ViewControl.ToProfilePath(joinMember.ProfileArtistCode);

                retVal.isMark = joinMember.IsSuper;

                retVal.nickname = joinMember.Name;
            }

            return retVal;
        }
        
        /// <summary>
        /// refreshCallback is attached only when IsAvailableDonate is true; otherwise the view has
        /// emptyStr and no callback. The callback uses the row index as a FandomDonateControl key,
        /// the same lookup OnDonate makes with the row's name.
        /// </summary>
        private FandomMenuDonate.Params GetDonateViewData()
        {
            FandomMenuDonate.Params retVal = new FandomMenuDonate.Params()
            {
                infoStr = LocaleApiControl.GetString(LocaleCodes.FANDOM_DONATE_POP_MSG_INFO),

                decoStr = LocaleApiControl.GetString(LocaleCodes.FANDOM_DONATE_POP_MSG_OR),
                emptyStr = LocaleApiControl.GetString(LocaleCodes.FANDOM_DONATE_POP_MSG_CAN_NOT),

                isAvailable = FandomControl.IsAvailableDonate,
            };

            if(retVal.isAvailable)
            {
                retVal.refreshCallback = (idx) =>
                {
                    return GetDonateItemObjectViewData(FandomDonateControl.Find((short)idx));
                };
            }

            return retVal;
        }

        /// <summary>
        /// Null data gives default params. The shown amount is Quantity + BonusQuantity for both
        /// exp and fandomPoint. PaymentType 0 gets the gold icon and 1 gets the cash icon, matching
        /// OnDonate's RhythmPoint and Diamond checks. Any other value leaves btnStr and
        /// priceIconName unset.
        /// </summary>
        private FandomItemObject.Params GetDonateItemObjectViewData(FandomDonateControl.Data data)
        {
            FandomItemObject.Params retVal = new FandomItemObject.Params();

            if(data != null)
            {
                retVal.exp = data.Quantity + data.BonusQuantity;
                retVal.fandomPoint = data.Quantity + data.BonusQuantity;
                retVal.price = data.Price;

                if(data.PaymentType == 0) // 골드
                {
                    retVal.btnStr = LocaleApiControl.GetString(LocaleCodes.FANDOM_DONATE_POP_BTN_PRAYER);
                    retVal.priceIconName = "price_gold";
                }
                else if(data.PaymentType == 1) // 캐시
                {
                    retVal.btnStr = LocaleApiControl.GetString(LocaleCodes.FANDOM_DONATE_POP_BTN_BLESS);
                    retVal.priceIconName = "price_cash";
                }
            }

            return retVal;
        }

        /// <summary>
        /// countStr uses RemainingCheerCount as it stands at build time. refreshCallback is always
        /// set, unlike on the donate tab, and availability is checked only when a row is clicked in
        /// OnCheer.
        /// </summary>
        private FandomMenuCheer.Params GetCheerViewData()
        {
            FandomMenuCheer.Params retVal = new FandomMenuCheer.Params()
            {
                infoStr = LocaleApiControl.GetString(LocaleCodes.FANDOM_CHEER_POP_MSG_INFO),
                countStr = string.Format(LocaleApiControl.GetString(LocaleCodes.FANDOM_CHEER_POP_TEXT_COUNT), FandomControl.RemainingCheerCount),

                refreshCallback = (idx) =>
                {
                    FandomCheerControl.Data data = FandomCheerControl.Find((short)idx);
                    return GetCheerItemObjectViewData(data);
                },
            };

            return retVal;
        }

        /// <summary>
        /// The icon split matches OnCheer's balance check: FLOWER uses the gold icon and
        /// RhythmPoint, while FAN_LETTER and HEART use the cash icon and Diamond. An unlisted type
        /// leaves btnStr and priceIconName unset.
        /// </summary>
        private FandomItemObject.Params GetCheerItemObjectViewData(FandomCheerControl.Data data)
        {
            FandomItemObject.Params retVal = new FandomItemObject.Params();

            if (data != null)
            {
                int value = data.Quantity + data.BonusQuantity;

                retVal.exp = value;
                retVal.fandomPoint = value;
                retVal.price = data.Price;


                switch(data.PaymentType)
                {
                    case com.quaretra.superstar.client.model.type.CheerType.FLOWER:
                    retVal.btnStr = LocaleApiControl.GetString(LocaleCodes.FANDOM_CHEER_POP_BTN_FLOWER);
                    retVal.priceIconName = "price_gold";
                    break;

                    case com.quaretra.superstar.client.model.type.CheerType.FAN_LETTER:
                    retVal.btnStr = LocaleApiControl.GetString(LocaleCodes.FANDOM_CHEER_POP_BTN_LETTER);
                    retVal.priceIconName = "price_cash";
                    break;

                    case com.quaretra.superstar.client.model.type.CheerType.HEART:
                    retVal.btnStr = LocaleApiControl.GetString(LocaleCodes.FANDOM_CHEER_POP_BTN_HEART);
                    retVal.priceIconName = "price_cash";
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// fandomInfo must be non-null, since Group.Level is read directly. The level is read once
        /// and captured, so every row compares against the level at build time until the next
        /// SetState. pointValue is UserControl.FandomPoint formatted through
        /// ToCommaSeparatedString.
        /// </summary>
        private FandomMenuShop.Params GetShopViewData(FandomControl.FandomInfo fandomInfo)
        {
            FandomMenuShop.Params retVal = new FandomMenuShop.Params()
            {
                pointHeader = LocaleApiControl.GetString(LocaleCodes.FANDOM_SHOP_POP_POINT_HEADER),
                pointValue = UserControl.FandomPoint.ToCommaSeparatedString(),
            };

            int myFandomLevel = fandomInfo.Group.Level;

            retVal.refreshCallback = (idx) =>
            {
                FandomStoreControl.Data data = FandomStoreControl.Find((short)idx);
                return GetShopItemObjectViewData(data, myFandomLevel);
            };

            return retVal;
        }

        /// <summary>
        /// Null data leaves default params, including no itemPath. Example: at fandom level 3, an
        /// item with LevelLimit 5 is locked and its lock text is formatted with 5; at level 5 or
        /// above it is unlocked.
        /// </summary>
        private FandomShopItemObject.Params GetShopItemObjectViewData(FandomStoreControl.Data data, int myFandomLevel)
        {
            FandomShopItemObject.Params retVal = new FandomShopItemObject.Params();

            if (data != null)
            {
                retVal.itemPath = (TexturePath)data.ProductImageDownloadPath;

                if (myFandomLevel < data.LevelLimit)
                {
                    retVal.isLocked = true;
                    retVal.lockLevel = string.Format(LocaleApiControl.GetString(LocaleCodes.FANDOM_SHOP_POP_TEXT_LOCK_LEVEL), data.LevelLimit);
                }
                else
                {
                    retVal.isLocked = false;
                }
            }

            return retVal;
        }
    }
}
