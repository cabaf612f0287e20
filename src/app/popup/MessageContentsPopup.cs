/*
 * Shows one message with an optional image and a claim button for its attachment. OnBuild grows
 * the background from the image and message heights, then places the bottom line and claim button
 * against the new bottom edge. InitImage loads the image and pushes the message text down below
 * it. Claiming checks expiry and the inventory-full flag, asks MessageControl for the attachment,
 * and hands the rewards to ProvideControl. Every path except a failed claim ends in
 * ReceiptComplete, which greys out the button and shows the popup again.
 */
using System;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using UnityEngine;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.popup
{
    public class MessageContentsPopup : Popup
    {
        #region DefineProperty

        public UICache LineTop;
        public UICache LineBottom;
        public UICache ReceiptBase;
        public BoxCollider ReceiptBaseBoxCollider;
        public UICache ReceiptIconBase;
        public UICache ReceiptIcon;
        public UICache ReceiptLabelBase;
        public UILabel ReceiptLabel;
        public BoxCollider ImageBoxCollider;

        /// <summary>
        /// The getter returns false and the setter does nothing when the icon or its GameObject is
        /// missing. Unity's overloaded bool test also treats destroyed objects as missing.
        /// </summary>
        public bool ReceiptIconVisible
        {
            get
            {
                if (ReceiptIcon && ReceiptIcon.gameObject)
                {
                    return ReceiptIcon.gameObject.activeSelf;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (ReceiptIcon && ReceiptIcon.gameObject)
                {
                    ReceiptIcon.gameObject.SetActive(value);
                }
            }
        }
        public bool ReceiptLabelVisible
        {
            get
            {
                if (ReceiptLabel && ReceiptLabel.gameObject)
                {
                    return ReceiptLabel.gameObject.activeSelf;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (ReceiptLabel && ReceiptLabel.gameObject)
                {
                    ReceiptLabel.gameObject.SetActive(value);
                }
            }
        }
        /// <summary>
        /// Returns null, rather than empty, when the label is missing.
        /// </summary>
        public string ReceiptText
        {
            get
            {
                if (ReceiptLabel && ReceiptLabel.gameObject)
                {
                    return ReceiptLabel.text;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (ReceiptLabel && ReceiptLabel.gameObject)
                {
                    ReceiptLabel.text = value;
                }
            }
        }

        /// <summary>
        /// Vertical gaps added below the image and below the message text when the background
        /// height is computed.
        /// </summary>
        public float ImageBottomPadding = 40.0f;
        public float MessageBottomPadding = 30.0f;

        #endregion DefineProperty

        public class Params : Popup.Params
        {
            public string btnReceiptText;

            public WWWFile.DownloadPath imageDownloadPath;
            public Uri imageURI;

            public DateTime expiredTime;
            public long objectID;
            public bool isInvenFullMsg;

            public bool isReceipt;
            public bool isInvenFullExcept;
        }

        protected override void OnBuild()
        {
            Params param = ParamBuffer as Params;

            // Without a caption in the params, the label keeps the text it already has.
            if (!string.IsNullOrEmpty(param.btnReceiptText))
            {
                ReceiptText = param.btnReceiptText;
            }

            float imgHeight = 0f;
            float msgHeight = 0f;

            // An image is laid out only when the download path has both a URL and a file path.
            // OnImage repeats the same check.
            if (param.imageDownloadPath != null
                && !string.IsNullOrEmpty(WWWFile_DownloadPathExternalInterface.Url(param.imageDownloadPath))
                && !string.IsNullOrEmpty(WWWFile_DownloadPathExternalInterface.FilePath(param.imageDownloadPath)))
            {
                InitImage(out imgHeight);
            }

            for (int i = 0; i < MessageLabel.Length; i++)
            {
                msgHeight += MessageLabel[i].relativeSize.y;
            }

            // The image padding is added even when there is no image, so imgHeight is never below
            // 40.
            imgHeight += ImageBottomPadding;
            msgHeight += MessageBottomPadding;

            // 219 is the fixed part of the layout. With no image and messages 200 high: 219 + 40 +
            // 230 = 489, which is not over 590, so Bg keeps its prefab height. With a 300-high
            // image: 219 + 340 + 230 = 789, so Bg's y scale becomes 789. The background only
            // grows, never shrinks.
            float bgHeight = 219f + imgHeight + msgHeight;
            if (590f < bgHeight)
            {
                Vector3 scale = Bg.transform.localScale;
                scale.y = bgHeight;
                Bg.transform.localScale = scale;
            }

            // For example, a y scale of 789 at y = 300 gives a bottom of 489. The bottom line then
            // goes to -(489 - 81) = -408 and the claim button to -(489 - 45) = -444.
            float bgBottom = Bg.transform.localScale.y - Bg.transform.localPosition.y;
            ResetLineBottomPosition(bgBottom);
            ResetReceiptPosition(bgBottom);
            ReceiptBase.gameObject.SetActive(param.isReceipt);
        }

        private void InitImage(out float height)
        {
            Params param = (Params)ParamBuffer;

            // Must run before the layout below, which reads the image's localScale as its size.
            Image.SetTexture(param.imageDownloadPath, true, true);
            ImageVisible = true;

            //message base init.
            Vector3 pos = MessageBase.transform.localPosition;
            pos.y -= (Image.transform.localScale.y + ImageBottomPadding);
            MessageBase.transform.localPosition = pos;

            //image collider size setting.
            Vector3 imageSize = Image.transform.localScale;
            Vector3 boxColliderCenter = ImageBoxCollider.center;
            // Centers the collider half the image height below the image's origin, with the same
            // size, so the whole picture is clickable.
            boxColliderCenter.y = -(imageSize.y / 2);
            ImageBoxCollider.center = boxColliderCenter;
            ImageBoxCollider.size = imageSize;

            // Only the raw image height is returned; OnBuild adds the padding.
            height = Image.transform.localScale.y;
        }

        private void ResetLineBottomPosition(float bottom)
        {
            Vector3 lineBottomPosition = LineBottom.transform.localPosition;
            lineBottomPosition.y = -(bottom - 81f);
            LineBottom.transform.localPosition = lineBottomPosition;
        }

        public void ResetReceiptPosition(float bottom)
        {
            Vector3 btnReceivePos = ReceiptBase.transform.localPosition;
            btnReceivePos.y = -(bottom - 45f);
            ReceiptBase.transform.localPosition = btnReceivePos;

            // Runs only when both icon and label exist and are active. Otherwise the bases keep
            // their prefab x positions.
            if (ReceiptIcon && ReceiptIconVisible && ReceiptLabel && ReceiptLabelVisible)
            {
                ReceiptIcon.sprite.pivot = UIWidget.Pivot.Right;
                ReceiptLabel.pivot = UIWidget.Pivot.Left;

                Vector2 summary = ReceiptLabel.relativeSize;
                float iconWidth = ReceiptIcon.sprite.cachedTransform.localScale.x;
                summary.x += iconWidth;

                Vector3 icBasePos = ReceiptIconBase.transform.localPosition;
                Vector3 lbBasePos = ReceiptLabelBase.transform.localPosition;

                // Both bases share one x, with the icon pivoted right and the label pivoted left,
                // so the icon ends where the label starts and the pair is centered on 0. With
                // label width 100 and icon width 40: -(140 / 2) + 40 = -30, so the icon spans -70
                // to -30 and the label spans -30 to 70.
                lbBasePos.x = icBasePos.x = -(summary.x / 2) + iconWidth;

                ReceiptIconBase.transform.localPosition = icBasePos;
                ReceiptLabelBase.transform.localPosition = lbBasePos;
            }
        }

        private void OnImage()
        {
            Params param = (Params)ParamBuffer;

            if (param.imageDownloadPath != null
                && !string.IsNullOrEmpty(WWWFile_DownloadPathExternalInterface.Url(param.imageDownloadPath))
                && !string.IsNullOrEmpty(WWWFile_DownloadPathExternalInterface.FilePath(param.imageDownloadPath)))
            {
                SoundFx.Play(AssetControl.SOUND_SELECT);

                // Show runs in the callback whatever result comes back.
                UriExecuteControl.OpenUri(param.imageURI, (result) =>
                {
                    Show();
                });
            }
        }

        private void OnReceipt()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);

            Params param = ParamBuffer as Params;
            DateTime cur = TimeControl.CurrentTime;
            // Expiry is checked against TimeControl.CurrentTime. The comparison is strict, so a
            // message whose expiry equals the current time counts as expired.
            if (cur < param.expiredTime )
            {
                // With this flag set, no claim request is sent. Only the inventory-full notice is
                // shown, and the button is still greyed out afterwards.
                if(param.isInvenFullExcept)
                {
                    Receipt_Except_InvenFull();
                    return;
                }

                Hide();
                LoadingIndicator.Active();
                MessageControl.TakeAttachment(param.isInvenFullMsg, param.objectID, (result, list) =>
                {
                    LoadingIndicator.Complete();

                    // A failed claim shows the popup again with the button still active.
                    if (MessageControl.TAKE_ATTACHMENT_RESULT.Ok != result)
                    {
                        Show();
                        return;
                    }

                    // The reward queue is cleared first so rewards from an earlier claim are not
                    // shown again.
                    ProvideControl.Clear();
                    ProvideControl.AddRewards(list);

                    string title = LocaleControl.GetString(LocaleCodes.MESSAGE_REWARD_POP_ICON);
                    string message = LocaleControl.GetString(LocaleCodes.MESSAGE_REWARD_POP_TITLE);
                    string btnOkText = LocaleControl.GetString(LocaleCodes.MESSAGE_REWARD_POP_BTN1);
                    // Opening this notice uses locale strings from the MESSAGE_REWARD codes.
                    // ReceiptComplete runs only after ProvideControl's flow finishes.
                    ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, message, btnOkText));

                    ProvideControl.Open(() =>
                    {
                        ReceiptComplete();
                    });
                });
            }
            else
            {
                // An expired message is also sent to ReceiptComplete, so its claim button ends up
                // disabled as well.
                Hide();

                Params param2 = new Params();
                param2.icon = LocaleControl.GetString(LocaleCodes.MESSAGE_EXPIRED_POP_ICON);
                param2.title = LocaleControl.GetString(LocaleCodes.MESSAGE_EXPIRED_POP_TITLE);
                param2.message = LocaleControl.GetString(LocaleCodes.MESSAGE_EXPIRED_POP_MSG);
                param2.btnOkText = LocaleControl.GetString(LocaleCodes.MESSAGE_EXPIRED_POP_BTN1);
                Popup.Open("Popup_Notice_1Btn", param2, (pop, btn) =>
                {
                    ReceiptComplete();
                });
            }
        }

        private void Receipt_Except_InvenFull()
        {
            Hide();

            Popup.Params param = new Popup.Params();
            param.icon = LocaleControl.GetString(LocaleCodes.REWARD_INVEN_FULL_POP_ICON);
            param.title = LocaleControl.GetString(LocaleCodes.REWARD_INVEN_FULL_POP_TITLE);
            param.message = LocaleControl.GetString(LocaleCodes.REWARD_INVEN_FULL_POP_MSG);
            param.btnOkText = LocaleControl.GetString(LocaleCodes.REWARD_INVEN_FULL_POP_BTN1);
            param.texture = InventoryControl.InvenFullTexture;
            param.textureMakePixelPerfect = true;
            Popup.Open("Popup_Card_Full", param, (pop2, btn2) =>
            {
                ReceiptComplete();
            });
        }

        /// <summary>
        /// Disabling the collider stops the button from taking further clicks. The grey tint marks
        /// it as used. Show brings the popup back after whichever notice hid it.
        /// </summary>
        private void ReceiptComplete()
        {
            ReceiptBaseBoxCollider.enabled = false;
            ReceiptIcon.sprite.color = SSColor.Convert(90, 90, 90);
            ReceiptLabel.color = SSColor.Convert(90, 90, 90);
            Show();
        }
    }
}
