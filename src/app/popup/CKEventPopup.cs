/*
 * Presents a tabbed list of promotion events, each with its reward steps, a description, a date
 * range and a status line that can count down. OnBuild clones one menu button per entry in
 * PromotionControl.EventList and draws the passed Params. Tapping a tab rebuilds Params from the
 * event list through RefreshEvent, and RefreshView pushes them into the labels and buttons.
 * Tapping a step asks the server for that step's reward, marks it taken locally and hands the
 * rewards to ProvideControl, hiding this popup until that display closes. Update watches for a day
 * change to reload the status and go back to the first event, and it redraws the countdown every
 * frame.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.model.type;
using Locale = com.quaretra.superstar.app.control.LocaleControl;

namespace com.quaretra.superstar.app.popup
{
    public class CKEventPopup : Popup
    {
        public UIDraggablePanel MenuDraggablePanel;
        public UICache MenuDraggableArea;
        /// <summary>
        /// Added to the measured menu height when MenuUpdateDragArea resizes the drag area.
        /// </summary>
        public float MenuDraggableAreaBottomPadding;

        public view.EventMenu MenuBase;
        /// <summary>
        /// Replaced by createMenu with clones of MenuBase, so any array set in the inspector is
        /// discarded on build.
        /// </summary>
        public view.EventMenu[] MenuBtn;
        /// <summary>
        /// Fixed set of step slots; RefreshView hides those beyond the current event's step count.
        /// </summary>
        public view.EventStep[] StepBtn;

        public UILabel desc;
        public UILabel date;
        public UILabel state;

        /// <summary>
        /// Target time of the status countdown; Countdown shows the hours, minutes and seconds left
        /// until it.
        /// </summary>
        public DateTime refreshTime;

        /// <summary>
        /// Status text without the countdown suffix, kept so Countdown can rebuild the label each
        /// frame.
        /// </summary>
        private string msg2;
        private bool isNeedCountDown;

        /// <summary>
        /// Indexes of the selected tab, the tapped step and the step whose gift icon was tapped;
        /// each starts at 0.
        /// </summary>
        private int eventIndex;
        private int eventStep;
        private int eventGift;
        /// <summary>
        /// Day value last read from TimeControl.CurrentDay; zero means it has not been read yet,
        /// and Update fills it in.
        /// </summary>
        private long day;

        public int EventIndex
        {
            get { return eventIndex;  }
        }

        public int EventStep
        {
            get { return eventStep;  }
        }

        public int EventGift
        {
            get { return eventGift;  }
        }

        public new class Params : Popup.Params
        {
            public string desc;
            public string date;
            public string state;
            public DateTime refresh;
            public bool countDown;
            public view.EventMenu.Param[] menuDatas;
            public view.EventStep.Param[] stepDatas;
        }

        protected override void OnBuild()
        {
            Params param = (Params)ParamBuffer;

            day = TimeControl.CurrentDay;

            // Buttons must exist before RefreshView, which enables only as many as the params
            // carry and then selects MenuBtn[eventIndex].
            createMenu(PromotionControl.EventList.Count);

            RefreshView(param);

            // Runs after the buttons are placed, because the drag area is sized from the panel's
            // bounds.
            MenuUpdateDragArea();
        }

        private void Update()
        {
            // If CurrentDay was still zero at build time, this takes the first real value instead
            // of treating it as a day change.
            if (day == 0)
            {
                day = TimeControl.CurrentDay;
            }

            if (TimeControl.CurrentDay != day)
            {
                // When the day has changed but IsRefreshStatus is false, day is left as it was, so
                // the check repeats each frame until a refresh is allowed.
                if (PromotionControl.IsRefreshStatus)
                {
                    RefreshStatus();
                    day = TimeControl.CurrentDay;
                }
            }

            // Runs every frame so the time left on the status label stays current.
            Countdown();
        }

        private void OnMenu(GameObject go)
        {
            // Finds the cloned tab that sent the event by comparing game objects; if none matches,
            // eventIndex keeps its previous value.
            for (int i = 0; i < MenuBtn.Length; i++)
            {
                if (MenuBtn[i].gameObject == go)
                {
                    eventIndex = i;
                    break;
                }
            }

            OnMenu();
        }

        private void OnStep(GameObject go)
        {
            for (int i = 0; i < StepBtn.Length; i++)
            {
                if (StepBtn[i].gameObject == go)
                {
                    eventStep = i;
                    break;
                }
            }

            OnStep();
        }

        private void OnGift(GameObject go)
        {
            for (int i = 0; i < StepBtn.Length; i++)
            {
                // The gift handler receives an object two levels below the step button, so its
                // grandparent is compared with each step.
                if (StepBtn[i].gameObject == go.transform.parent.transform.parent.gameObject)
                {
                    eventGift = i;
                    break;
                }
            }

            OnGift();
        }

        /// <summary>
        /// Copies the params into the labels and fills the button slots, where slot i is shown only
        /// when the params have an entry i. For example, with 5 step slots and 3 step records,
        /// slots 3 and 4 are hidden. Both menuDatas and stepDatas must be non-null.
        /// </summary>
        public void RefreshView(Params p)
        {
            this.desc.text = p.desc;
            this.date.text = p.date;
            msg2 = p.state;
            isNeedCountDown = p.countDown;

            refreshTime = p.refresh;

            for (int i = 0; i < MenuBtn.Length; i++)
            {
                // i > Length - 1 is the same test as i >= Length; with an empty array every button
                // is hidden.
                if (i > p.menuDatas.Length - 1)
                {
                    MenuBtn[i].gameObject.SetActive(false);
                    continue;
                }
                MenuBtn[i].gameObject.SetActive(true);
                MenuBtn[i].Refresh(p.menuDatas[i]);
            }

            for (int i = 0; i < StepBtn.Length; i++)
            {
                if (i > p.stepDatas.Length - 1)
                {
                    StepBtn[i].gameObject.SetActive(false);
                    continue;
                }
                StepBtn[i].gameObject.SetActive(true);
                StepBtn[i].Refresh(p.stepDatas[i]);
            }

            // eventIndex must be below MenuBtn.Length, because the button is indexed directly.
            MenuBtn[eventIndex].onSelect();
        }

        /// <summary>
        /// Appends the time left until refreshTime to the stored status text. It shows the text
        /// alone once that time has passed or when the event does not count down. Only the Hours,
        /// Minutes and Seconds parts of the span are used, so 1 day, 2 h, 3 min and 4 s displays as
        /// 02:03:04.
        /// </summary>
        public void Countdown()
        {

            string time = string.Empty;
            TimeSpan refreshSpan = refreshTime - TimeControl.CurrentTime;

            if (refreshSpan.TotalSeconds < 0 || !isNeedCountDown)
            {
                state.text = msg2;
                return;
            }

            // D2 pads each part to two digits; for example, 5 minutes and 7 seconds left gives
            // 00:05:07.
            string refresh = string.Format("  [AAAAAA]{0:D2}:{1:D2}:{2:D2}", refreshSpan.Hours, refreshSpan.Minutes, refreshSpan.Seconds);

            state.text = msg2 + refresh;
        }

        /// <summary>
        /// Clones MenuBase count times under the same parent and names them btn_0, btn_1 and so on.
        /// The clones are stacked 100 units apart downward, so with count 3 they sit at offsets 0,
        /// -100 and -200 from MenuBase. The template itself is then hidden. RefreshView expects at
        /// least one clone, because it selects MenuBtn[eventIndex].
        /// </summary>
        public void createMenu(int count)
        {
            MenuBtn = new view.EventMenu[count];

            for (int i = 0; i < count; i++)
            {
                MenuBtn[i] = (view.EventMenu)Instantiate(MenuBase);
                MenuBtn[i].gameObject.name = string.Format("btn_{0}", i);

                MenuBtn[i].transform.parent = MenuBase.transform.parent;
                // Setting transform.parent keeps the world transform, so the local scale is set
                // back to one afterwards.
                MenuBtn[i].transform.localScale = Vector3.one;
                MenuBtn[i].transform.localPosition = MenuBase.transform.localPosition + new Vector3(0, (-100 * i), 0);
            }

            MenuBase.gameObject.SetActive(false);
        }

        /// <summary>
        /// Requests fresh status for the current language and channel. On success with at least one
        /// event, it selects the first tab and redraws it. On Except or any other result, the view
        /// stays as it was.
        /// </summary>
        private void RefreshStatus()
        {
            short lcid = LocaleControl.LanguageCode;
            int channelId = LoginControl.ChannelIdNumber;

            PromotionControl.GetStatus(lcid, channelId, delegate(PromotionControl.GET_STATUS_RESULT result)
            {

                switch (result)
                {
                    case PromotionControl.GET_STATUS_RESULT.Ok:
                        {
                            if (PromotionControl.EventList.Count > 0)
                            {
                                eventIndex = 0;
                                RefreshEvent(0);
                            }
                            break;
                        }

                    case PromotionControl.GET_STATUS_RESULT.Except:
                    default:
                        {
                            break;
                        }
                }
            });
        }

        /// <summary>
        /// Rebuilds Params from PromotionControl.EventList for the tab at index. It makes one menu
        /// entry per event and one step entry per step of the chosen event, then redraws and
        /// resizes. Index -1 returns without any change.
        /// </summary>
        private void RefreshEvent(int index)
        {
            if (index == -1)
            {
                return;            
            }

            Params param = new Params();
            param.menuDatas = new view.EventMenu.Param[PromotionControl.EventList.Count];

            for (int i = 0; i < PromotionControl.EventList.Count; i++)
            {
                param.menuDatas[i] = new view.EventMenu.Param();
                // The tab label is the localized tab text followed by the event's Index plus one,
                // so an event with Index 0 is labelled 1.
                param.menuDatas[i].eventName = string.Format(Locale.GetString(LocaleCodes.EVENT_TAB_BTN) + "{0}", PromotionControl.EventList[i].Data.Index + 1);
                param.menuDatas[i].ing = PromotionControl.EventList[i].isIng;
                param.menuDatas[i].receipt = PromotionControl.EventList[i].IsReceipt;
                param.menuDatas[i].allGet = PromotionControl.EventList[i].isAllGet;
            }

            PromotionControl.EventItem awardItem = PromotionControl.EventList[index];

            param.desc = awardItem.Data.TitleDesc;

            // The localized format receives eight values: the month, day, hour and minute of the
            // start, then the same four for the end.
            param.date = string.Format(Locale.GetString(LocaleCodes.EVENT_TIME_TEXT), awardItem.Data.StartTime.Month, awardItem.Data.StartTime.Day, awardItem.Data.StartTime.Hour, awardItem.Data.StartTime.Minute,
                                                                    awardItem.Data.EndTime.Month, awardItem.Data.EndTime.Day, awardItem.Data.EndTime.Hour, awardItem.Data.EndTime.Minute);

            // TargetText is itself a format string whose {0} takes the event's current value.
            param.state = string.Format(awardItem.Data.TargetText, awardItem.Value);
            param.refresh = awardItem.RefreshTime;
            param.countDown = awardItem.isDailyEvent;

            param.stepDatas = new view.EventStep.Param[awardItem.Step.Count];

            for (int i = 0; i < awardItem.Step.Count; i++)
            {
                param.stepDatas[i] = new view.EventStep.Param();
                param.stepDatas[i].IsTake = awardItem.Step[i].IsTakeReward;
                param.stepDatas[i].stepDesc = awardItem.Step[i].Data.StepDescription;
                // RewardStatus and GetProgress are indexed by step, so each must return at least
                // Step.Count entries.
                param.stepDatas[i].state = (short)awardItem.RewardStatus()[i];
                param.stepDatas[i].progress = awardItem.GetProgress()[i];

                param.stepDatas[i].giftType = awardItem.Step[i].Data.HeaderIconType;
                param.stepDatas[i].giftCount = awardItem.Step[i].Data.HeaderQuantity.ToCommaSeparatedString();
                param.stepDatas[i].texturePath = awardItem.Step[i].Data.HeaderIconDownloadPath;
            }

            RefreshView(param);
            UpdateDragArea();
        }

        private void DisplayGift(int index)
        {
            // The step comes from EventIndex and EventGift, which the tap handlers set; the gift
            // box popup opens only when that step's header icon equals GiftBoxCode.
            PromotionControl.EventItem awardItem = PromotionControl.EventList[EventIndex];
            PromotionControl.EventStepItem stepItem = awardItem.Step[EventGift];

            if (stepItem.Data.HeaderIcon == EventStepControl.GiftBoxCode)
            {
                popup.CKGiftBoxPopup.Params param = new popup.CKGiftBoxPopup.Params();
                param.itemList = new System.Collections.Generic.List<PackageItem>();
                foreach (PackageItem item in stepItem.Data.Item)
                {
                    param.itemList.Add(item);
                }

                // Whatever button closes the gift box popup, Show is called on this popup.
                Open("CKPopupGiftBox", param, delegate(Popup pop, Popup.Result btn)
                {
                    Show();
                }
                );
            }
        }

        private void OnMenu()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            RefreshEvent(EventIndex);
        }

        /// <summary>
        /// Claims the tapped step's reward. It returns without a sound or request if the reward was
        /// already taken or the step's status is not Receipt.
        /// </summary>
        private void OnStep()
        {
            if (PromotionControl.EventList[EventIndex].Step[EventStep].IsTakeReward)
            {
                return; // 이미 수령했습니다.
            }

            if (PromotionControl.EventList[EventIndex].RewardStatus()[EventStep] != PromotionControl.REWARD_TYPE.Receipt)
            {
                return; // 달성한 조건이 아닙니다.
            }

            SoundFx.Play(AssetControl.SOUND_SELECT);

            short EventID = PromotionControl.EventList[EventIndex].EventID;
            // Steps are zero-based in the view and one-based in the request, so the third step
            // button sends 3.
            short StepNumber = (short)(EventStep + 1);

            // The indicator stays active until the reply callback calls Complete, whatever the
            // result.
            view.LoadingIndicator.Active();
            PromotionControl.GetReward(EventID, StepNumber, delegate(PromotionControl.GET_REWARD_RESULT result, List<ProvideControl.Provide> list)
            {
                view.LoadingIndicator.Complete();
                switch (result)
                {
                    case PromotionControl.GET_REWARD_RESULT.Ok:
                        {
                            // Marks the step taken on the client and redraws before the reward
                            // display opens, so the button shows the claimed state without another
                            // status request.
                            OnUpdatePromotionControlByClient();

                            ProvideControl.Clear();
                            ProvideControl.AddRewards(list);
                            string title = Locale.GetString(LocaleCodes.EVENT_ICON);
                            string titl1 = Locale.GetString(LocaleCodes.EVENT_REWARD_POPUP_TITLE);
                            string titl2 = Locale.GetString(LocaleCodes.EVENT_REWARD_POPUP_BTN1);
                            ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, titl1, titl2, null, -1, null));

                            // This popup stays hidden while ProvideControl shows the rewards, and
                            // its close callback shows it again.
                            Hide();
                            ProvideControl.Open(() => { Show(); });
                            break;
                        }

                    // On Except or any other result, nothing changes beyond completing the loading
                    // indicator.
                    case PromotionControl.GET_REWARD_RESULT.Except:
                    default:
                        {
                            break;
                        }
                }
            });
        }

        private void OnGift()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            DisplayGift(EventGift);
        }

        private void OnUpdatePromotionControlByClient()
        {
            PromotionControl.EventList[EventIndex].Step[EventStep].IsTakeReward = true;
            RefreshEvent(EventIndex);
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        /// <summary>
        /// Resizes the menu's drag area to fit the buttons. The area's height is set to zero before
        /// measuring, so the measurement reflects the buttons and not the previous area size. The
        /// panel is then reset and measured, and the area is scaled to the measured size plus the
        /// bottom padding. Nothing happens when no panel is assigned.
        /// </summary>
        public void MenuUpdateDragArea()
        {
            if (MenuDraggablePanel != null)
            {
                Vector3 temp = MenuDraggableArea.transform.localScale;
                temp.y = 0f;
                MenuDraggableArea.transform.localScale = temp;

                MenuDraggablePanel.ResetPosition();

                Bounds b = MenuDraggablePanel.bounds;
                Vector2 size = b.size;
                size.y += MenuDraggableAreaBottomPadding;
                // Assigning the Vector2 sets the z scale to zero. For example, bounds of 300 by
                // 500 with padding 40 give a scale of (300, 540, 0).
                MenuDraggableArea.transform.localScale = size;
            }
        }

    }
}
