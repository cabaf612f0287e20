/*
 * Shows the player's messages from MessageControl.DisplayList in a scrolling list, with read,
 * claim and delete actions on each row and a claim-all button. OnBuild copies the localized texts
 * from Params into labels, initializes each pooled MessageObject and hooks the circular drag
 * panel's callbacks; the panel then calls UpdateData to fill a pooled row for each list index it
 * shows. Each action hides the popup, shows the loading indicator and calls MessageControl. When
 * that call finishes, the popup shows again and refreshes. Refresh(true) reloads the list through
 * MessageControl.GetMessageList first, while Refresh(false) only redraws from the list as it
 * stands.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.model.type;

using MessageObject = com.quaretra.superstar.app.view.MessageObject;


namespace com.quaretra.superstar.app.popup
{
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    // MessageList
    
    public class MessageListPopup : Popup
    {
        /// <summary>
        /// Localized strings passed in through the popup's parameter buffer; the day, hour, minute,
        /// second and expired texts go unchanged to every MessageObject.Init.
        /// </summary>
        public class Params : Popup.Params
        {
            public string emptyText;
            public string notifyText;
            public string receiptText;
            public string daysText;
            public string hoursText;
            public string minutesText;
            public string secondsText;
            public string expiredText;
        }
        
        #region Contents
        // nGUIContents
        public UICache Front;
        
        /// <summary>
        /// Each arrow pair has a base and a sprite; RefreshArrow toggles only the sprites, so the
        /// bases stay active.
        /// </summary>
        public UICache ArrowTopBase;
        public UICache ArrowTopSprite;
        
        public UICache ArrowBottomBase;
        public UICache ArrowBottomSprite;
        
        public UILabel Empty;
        
        public UILabel Notify;
        
        public UICache ReceiptBase;
        
        public BoxCollider ReceiptBaseBoxCollider;
        public UICache ReceiptIconBase;
        public UICache ReceiptIcon;
        
        public UICache ReceiptLabelBase;
        public UILabel ReceiptLabel;
        
        public UICache Rear;
        
        public UIDraggableCircularPanel DragPanel;
        /// <summary>
        /// Pooled row views. The drag panel reuses them for different list indices and names the
        /// one to refill by controlOriginalArrayIndex.
        /// </summary>
        public MessageObject[] MessageObjectList;
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        
        public string EmptyText
        {
            // Unity's implicit bool conversion treats a missing or destroyed object as false, so
            // these accessors return null or false instead of throwing when the label is absent.
            get
            {
                if(Empty && Empty.gameObject) { return Empty.text; }
                return null;
            }
            set
            {
                if(Empty && Empty.gameObject) { Empty.text = value; }
            }
        }
        
        public bool EmptyVisible
        {
            get
            {
                if(Empty && Empty.gameObject) { return Empty.gameObject.activeSelf; }
                return false;
            }
            set
            {
                if(Empty && Empty.gameObject) { Empty.gameObject.SetActive(value); }
            }
        }
        
        public string NotifyText
        {
            get
            {
                if(Notify && Notify.gameObject) { return Notify.text; }
                return null;
            }
            set
            {
                if(Notify && Notify.gameObject) { Notify.text = value; }
            }
        }
        
        public bool NotifyVisible
        {
            get
            {
                if(Notify && Notify.gameObject) { return Notify.gameObject.activeSelf; }
                return false;
            }
            set
            {
                if(Notify && Notify.gameObject) { Notify.gameObject.SetActive(value); }
            }
        }
        

        
        /// <summary>
        /// The same guard as the label accessors. ResetReceiptPosition relies on this returning
        /// false when the icon is missing.
        /// </summary>
        public bool ReceiptIconVisible
        {
            get
            {
                if(ReceiptIcon != null && ReceiptIcon.gameObject) { return ReceiptIcon.gameObject.activeSelf; }
                return false;
            }
            set
            {
                if(ReceiptIcon != null && ReceiptIcon.gameObject) { ReceiptIcon.gameObject.SetActive(value); }
            }
        }
        
        public bool ReceiptLabelVisible
        {
            get
            {
                if(ReceiptLabel != null && ReceiptLabel.gameObject) { return ReceiptLabel.gameObject.activeSelf; }
                return false;
            }
            set
            {
                if(ReceiptLabel != null && ReceiptLabel.gameObject) { ReceiptLabel.gameObject.SetActive(value); }
            }
        }

        public string ReceiptText
        {
            get
            {
                if(ReceiptLabel && ReceiptLabel.gameObject) { return ReceiptLabel.text; }
                return null;
            }
            set
            {
                if(ReceiptLabel && ReceiptLabel.gameObject) { ReceiptLabel.text = value; }
            }
        }
                
        /// <summary>
        /// ParamBuffer must hold a MessageListPopup.Params, or the cast throws
        /// InvalidCastException. ReceiptText is set before ResetReceiptPosition, which reads the
        /// label's relativeSize to place the icon and label.
        /// </summary>
        protected override void OnBuild()
        {
            Params param = (Params)ParamBuffer;
            
            EmptyText   = param.emptyText;
            NotifyText  = param.notifyText;
            ReceiptText = param.receiptText;
            
            ResetReceiptPosition();
            
            foreach (MessageObject obj in MessageObjectList)
            {
                obj.Init(param.daysText, param.hoursText, param.minutesText, param.secondsText, param.expiredText);
            }
            
            // The callbacks are hooked before Refresh, whose last step passes the item count to
            // the panel through SetItemCount.
            DragPanel.OnEventUpdateData   = UpdateData;
            DragPanel.OnEventUpdateScroll = UpdateScroll;
            
            // Not forced, so no fetch happens here; the rows are drawn from whatever DisplayList
            // already holds.
            Refresh();
        }
        
        /// <summary>
        /// Runs only when both the icon and the label exist and are active. With the icon pivoted
        /// right and the label pivoted left, both bases get the same x, so the icon ends where the
        /// label starts. For example, a relativeSize.x of 100 and an icon scale of 20 give a width
        /// of 120, so both bases move to -60 + 20 = -40.
        /// </summary>
        void ResetReceiptPosition()
        {
            if(ReceiptIcon && ReceiptIconVisible && ReceiptLabel && ReceiptLabelVisible)
            {
                ReceiptIcon.sprite.pivot  = UIWidget.Pivot.Right;
                ReceiptLabel.pivot        = UIWidget.Pivot.Left;
                
                Vector2 relativeSize      = ReceiptLabel.relativeSize;
                float iconXScale          = ReceiptIcon.sprite.cachedTransform.localScale.x;
                relativeSize.x           += iconXScale;
                
                Vector3 iconPos           = ReceiptIconBase.transform.localPosition;
                Vector3 labelPos          = ReceiptLabelBase.transform.localPosition;
                
                labelPos.x = iconPos.x    = -(relativeSize.x / 2.0f) + iconXScale;
                
                ReceiptIconBase.transform.localPosition  = iconPos;
                ReceiptLabelBase.transform.localPosition = labelPos;
            }
        }
        
        
        #region PRIVATE: Contents Control
        
        
        

        /// <summary>
        /// offsetIndex indexes DisplayList, and controlOriginalArrayIndex picks the pooled row.
        /// Parity sets isOdd: index 3 gives true and index 4 gives false. The row's own shared
        /// params object is passed in, so GetMessageViewData fills it in place instead of
        /// allocating a new one.
        /// </summary>
        private void UpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam panelParam)
        {
            // offset index 
            int index = panelParam.offsetIndex;

            MessageControl.Data msgData = MessageControl.DisplayList[index];
            bool isOdd = (index % 2 == 0) ? false : true;
            MessageObject msgObj = MessageObjectList[panelParam.controlOriginalArrayIndex];
            msgObj.Refresh(GetMessageViewData(msgData, isOdd, msgObj.GetSharedParam()));
        }
        
        /// <summary>
        /// The visible window changes on every scroll, so the arrows are checked again here.
        /// </summary>
        private void UpdateScroll(UIDraggableCircularPanel.OnEventUpdateScrollParam scrollParam)
        {
            RefreshArrow();
        }
        
        void Refresh(bool isForce = false)
        {
            if(isForce)
            {
                LoadingIndicator.Active();
                // The result is ignored. RefreshComplete runs and the indicator closes whatever
                // the outcome.
                MessageControl.GetMessageList(isForce, (MessageControl.GET_MESSAGE_LIST_RESULT result) => {
                    LoadingIndicator.Complete();
                    RefreshComplete();
                });
            }
            else
            {
                RefreshComplete();
            }
        }
        
        /// <summary>
        /// The empty state, arrows and claim-all button are updated before the panel gets the new
        /// count from DisplayList.
        /// </summary>
        void RefreshComplete()
        {
            CheckEmpty();
            RefreshArrow();
            RefreshAllReceipt();
                        
            DragPanel.SetItemCount(MessageControl.DisplayList.Count);            
        }

        /// <summary>
        /// b is true only when DisplayList is empty. The Empty label then shows and Rear hides; any
        /// message reverses both.
        /// </summary>
        void CheckEmpty()
        {
            bool b = (MessageControl.DisplayList.Count > 0) ? false : true;
            ((Component)Empty).gameObject.SetActive(b);
            Rear.gameObject.SetActive(!b);
        }

        void RefreshArrow()
        {
            // The top arrow shows whenever the first visible index is past 0.
            bool isPrev = (DragPanel.CurrentFirstIndex > 0);
            // Both conditions must hold. With 5 or fewer messages the bottom arrow never shows.
            // With 6 messages and CurrentEndIndex at 4, it shows.
            bool isNext = (DragPanel.CurrentEndIndex     < MessageControl.DisplayList.Count) && (5 < MessageControl.DisplayList.Count);
            ArrowTopSprite.gameObject.SetActive(isPrev);
            ArrowBottomSprite.gameObject.SetActive(isNext);
        }
        
        /// <summary>
        /// The Notify label and the claim-all button are never shown together; HasReceipt picks
        /// which one appears.
        /// </summary>
        void RefreshAllReceipt()
        {
            bool isButton = MessageControl.HasReceipt();
            Notify.gameObject.SetActive(!isButton);
            ReceiptBase.gameObject.SetActive(isButton);
        }
        
        /// <summary>
        /// With nothing to claim, the button only forces a reload. Otherwise the popup hides and
        /// every attachment is claimed at once. On OK the reward queue is cleared, refilled and
        /// opened, and the list shows and force-reloads when it closes. Any other result shows and
        /// force-reloads right away.
        /// </summary>
        void OnAllReceipt()
        {
			SoundFx.Play(AssetControl.SOUND_SELECT);
            bool isButton = MessageControl.HasReceipt();
            
            if(!isButton) { Refresh(true); return; }
            
            Hide();
            LoadingIndicator.Active();
            MessageControl.TakeAttachmentAll((MessageControl.TAKE_ATTACHMENT_ALL_RESULT result, List<ProvideControl.Provide> list) => {
                LoadingIndicator.Complete();
                switch(result)
                {
                    case MessageControl.TAKE_ATTACHMENT_ALL_RESULT.OK:
                        ProvideControl.Clear();
                        ProvideControl.AddRewards(list);
                        string title = LocaleControl.GetString(LocaleCodes.MESSAGE_REWARD_POP_ICON);
                        string ok    = LocaleControl.GetString(LocaleCodes.MESSAGE_REWARD_POP_TITLE);
                        string more  = LocaleControl.GetString(LocaleCodes.MESSAGE_REWARD_POP_BTN1);
                        ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, ok, more));   
                        ProvideControl.Open(() => {
                            Show();
                            Refresh(true);
                        });
                        break;
                    default:
                        Show();
                        Refresh(true);
                        break;
                }
            });
        }
        
        #region UPDATE CALLBACK
        
        /// <summary>
        /// The row's index comes from its GameObject name, parsed as an integer, minus
        /// ItemOffsetCount: a name of "12" with an offset of 10 gives index 2. A name that is not a
        /// number makes int.Parse throw. An expired message does nothing beyond the sound.
        /// </summary>
        void OnReading(GameObject go)
        {
			SoundFx.Play(AssetControl.SOUND_SELECT);
            DateTime currentTime         = TimeControl.CurrentTime;
            
            int objIndex                 = int.Parse(go.name) - DragPanel.ItemOffsetCount;
            
            MessageControl.Data msgData = MessageControl.DisplayList[objIndex];
            
            if(msgData.IsExpired(currentTime)) { return; }
            
            WWWFile.DownloadPath imageDownloadPath = null;
            Uri imageURI = null;
            string message = null;
            // For locale messages, Description holds a numeric locale code. Otherwise a non-empty
            // Description goes to ReadXML for the image path, URI and text. An empty one leaves
            // all three null.
            if(msgData.IsLocale)
            {
                message = LocaleControl.GetString(int.Parse(msgData.Description));
            }
            else if(! string.IsNullOrEmpty(msgData.Description))
            {
                MessageControl.ReadXML(msgData.ObjectID, msgData.Description, out imageDownloadPath, out imageURI, out message);
            }

            List<WWWFile.DownloadPath> preloadPathList = new List<WWWFile.DownloadPath>();
            // The image path, which may be null, goes to AddPathSafe, and the preload runs on the
            // resulting list before the contents popup opens.
            AssetControl.AddPathSafe(preloadPathList, imageDownloadPath);
            
            Hide();
            LoadingIndicator.Active();
            AssetControl.PreloadTexture(preloadPathList, () => {
                LoadingIndicator.Complete();
                MessageContentsPopup.Params param = new MessageContentsPopup.Params();
                param.icon                        = LocaleControl.GetString(LocaleCodes.MESSAGE_CONTENTS_POP_ICON);
                param.title                       = (LocaleControl.GetString(LocaleCodes.MESSAGE_CONTENTS_POP_TITLE));
                param.btnReceiptText              = LocaleControl.GetString(LocaleCodes.MESSAGE_CONTENTS_POP_BTN_GET_REWARD);
                param.message                     = message;
                param.imageDownloadPath           = imageDownloadPath;
				param.imageURI = imageURI;
                param.objectID                    = msgData.ObjectID;
				param.expiredTime                 = msgData.ExpiredTime;
				param.isInvenFullMsg              = msgData.IsInvenFullMsg;
				param.isReceipt                 = msgData.IsReceipt;
				
				// If the claim would overflow the card inventory, the contents popup is told to
				// flag this. For example, a Quantity of 3 with 48 cards held gives 51, which is
				// more than a maximum of 50.
				if (msgData.IsCardProvideItem) {
					int? useMaxSize = msgData.Quantity + InventoryControl.CardMap.Count;
					if (useMaxSize.HasValue && UserControl.CardInvenMaxCount < useMaxSize.Value) {
						param.isInvenFullExcept = true;
					}
				}

                // Closing the contents popup shows the list again and redraws it without a reload.
                Popup.Open("Popup_Message_Contents", param, (Popup pop, Result btn) => {
                    Show();
                    Refresh(false);
                });
            });
        }
        
        /// <summary>
        /// The claim button sits two levels below the row object, whose numeric name gives the
        /// index, as in OnReading. Expired messages are ignored.
        /// </summary>
        void OnReceipt(GameObject go)
        {
			SoundFx.Play(AssetControl.SOUND_SELECT);
            DateTime currentTime         = TimeControl.CurrentTime;
            GameObject selectedGameObject = go.transform.parent.parent.gameObject;
            int objIndex                 = int.Parse(selectedGameObject.name) - DragPanel.ItemOffsetCount;
            
            MessageControl.Data msgData = MessageControl.DisplayList[objIndex];
            
            if(msgData.IsExpired(currentTime)) { return; }
            
			// Unlike OnReading, an overflowing card claim is blocked here, and the inventory-full
			// popup opens instead of the server call.
			if (msgData.IsCardProvideItem) {
				int? useMaxSize = msgData.Quantity + InventoryControl.CardMap.Count;
				if (useMaxSize.HasValue && UserControl.CardInvenMaxCount < useMaxSize.Value) {
					Receipt_Except_InvenFull();
					return;
				}
			}	

            Hide();
            LoadingIndicator.Active();
			// IsInvenFullMsg is passed along with the message's ObjectID to TakeAttachment.
			MessageControl.TakeAttachment(msgData.IsInvenFullMsg, msgData.ObjectID, (MessageControl.TAKE_ATTACHMENT_RESULT result, List<ProvideControl.Provide> list) => {
                
				LoadingIndicator.Complete();
				
				// A failed claim shows the list again, reloaded, as the claim-all does.
				if (MessageControl.TAKE_ATTACHMENT_RESULT.Ok != result) { Show(); Refresh(true); return; }
				
				ProvideControl.Clear();
				ProvideControl.AddRewards(list);
				string title = LocaleControl.GetString(LocaleCodes.MESSAGE_REWARD_POP_ICON);
				string ok    = LocaleControl.GetString(LocaleCodes.MESSAGE_REWARD_POP_TITLE);
				string more  = LocaleControl.GetString(LocaleCodes.MESSAGE_REWARD_POP_BTN1);
				ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, ok, more));   
				// After a single claim, closing the rewards redraws without a reload, while the
				// claim-all path forces one.
				ProvideControl.Open(() => {
				    Show();
				    Refresh(false);
				});
			});
        }

		/// <summary>
		/// Hides the list and shows the card-full popup with the inventory texture. Any button
		/// brings the list back without a refresh.
		/// </summary>
		private void Receipt_Except_InvenFull()
		{
			Hide();
            Popup.Params param = new Popup.Params();
			param.icon      = LocaleControl.GetString(LocaleCodes.REWARD_INVEN_FULL_POP_ICON);
			param.title     = LocaleControl.GetString(LocaleCodes.REWARD_INVEN_FULL_POP_TITLE);
			param.message   = LocaleControl.GetString(LocaleCodes.REWARD_INVEN_FULL_POP_MSG);
			param.btnOkText = LocaleControl.GetString(LocaleCodes.REWARD_INVEN_FULL_POP_BTN1);
			param.texture = InventoryControl.InvenFullTexture;
			param.textureMakePixelPerfect = true;
			
			Popup.Open("Popup_Card_Full", param, (Popup pop2, Popup.Result btn2) => {
				Show();
			});		
		}
        
        /// <summary>
        /// The row index is recovered the same way as in OnReceipt, and expired messages cannot be
        /// deleted from here. The delete result is ignored: the list always shows again and redraws
        /// without a reload.
        /// </summary>
        void OnDelete(GameObject go)
        {
			SoundFx.Play(AssetControl.SOUND_SELECT);
            DateTime currentTime         = TimeControl.CurrentTime;
            GameObject selectedGameObject = go.transform.parent.parent.gameObject;
            int objIndex                 = int.Parse(selectedGameObject.name) - DragPanel.ItemOffsetCount;
            
            MessageControl.Data msgData = MessageControl.DisplayList[objIndex];
            
            if(msgData.IsExpired(currentTime)) { return; }

            Hide();
            LoadingIndicator.Active();
            MessageControl.Delete(msgData.ObjectID, (MessageControl.DELETE_RESULT result) => {
                LoadingIndicator.Complete();
                Show();
                Refresh(false);
            });
        }
        
        #endregion
        
        #region COMMON UTIL
        
        /// <summary>
        /// Fills the shared object when one is given, or a new one. A null msgData returns the
        /// object untouched, so a shared one keeps the previous values.
        /// </summary>
        private MessageObject.Params GetMessageViewData(MessageControl.Data msgData, bool isOdd, MessageObject.Params shared = null)
        {
            MessageObject.Params param = (shared != null) ? shared : new MessageObject.Params();
            
            if(msgData != null)
            {
                param.isOdd = isOdd;
                param.type = (int)msgData.Type;
                // Locale messages store a numeric locale code as the subject, which is looked up;
                // others show the subject as stored.
                param.subject = msgData.IsLocale ? LocaleControl.GetString(int.Parse(msgData.Subject)) : msgData.Subject;
                
                StringBuilder banner = new StringBuilder(1024);
                // Messages from the manager get a localized sender label. Others show the sender
                // name wrapped in the [00FF60]...[-] color tag. The localized "from" text is then
                // appended, so a sender X becomes "[00FF60]X[-]" followed by that text.
                if(msgData.IsManagerSend)
                {
                    banner.Append(LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_SUPERSTAR));
                }
                else
                {
                    banner.AppendFormat("[00FF60]{0}[-]", msgData.Sender);
                }
                
                            
                string mail = LocaleControl.GetString(LocaleCodes.MESSAGE_LIST_POP_TEXT_FROM);
                param.sender = banner.Append(mail).ToString();
                
                param.isReceipt = msgData.IsReceipt;
                param.expiredTime = msgData.ExpiredTime;
                
                // The row gets a function rather than a fixed time, so it reads the current time
                // each time it calls it.
                param.timeFunc = () => { return TimeControl.CurrentTime; };
            }
            return param;
        }
        #endregion
                
        #endregion
    }
}
