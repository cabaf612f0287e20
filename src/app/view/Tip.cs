/*
 * Shows a tooltip with an icon and a message. SetText hides the whole tip for null or empty text.
 * Otherwise it sets the message, nudges the icon vertically using the label's line metrics, and
 * centres the icon and message side by side with a 10-unit gap.
 */
using UnityEngine;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.view
{
    public class Tip : View
    {
        public UICache TipBase;
        public UICache IconBase;
        public UICache MessageBase;
        public UITexture Icon;
        public UILabel Message;

        /// <summary>
        /// テキストを設定する
        /// </summary>
        public string SetText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                // 表示をオフに
                TipBase.gameObject.SetActive(false);

                return null;
            }
            else
            {
                // テキストがあるので表示をオン
                TipBase.gameObject.SetActive(true);
                Message.text = text;

                // 1行目のY位置微調整
                Vector2 winSize = Message.relativeSize;
				float fontSize = (float)Message.fontSize;
				float spacingY = Message.spacingY;
				float fixY;
				// A label taller than one line plus its spacing counts as multi-line. With
				// fontSize 24 and spacingY 4, fixY is 4 + 12 = 16 for several lines and 2 for a
				// single line.
				if (winSize.y > fontSize + spacingY)
				{
					fixY = spacingY + fontSize * 0.5f;
				}
				else
				{
					fixY = spacingY * 0.5f;
				}

                // 横方向に左右に並べたが、中央配置したい
                UIWidgetExtension.CenterPositionAB p
                    = UIWidgetExtension.CalculateCenterLeftRight(Icon, Message, 10f);

                IconBase.transform.SetLocalPositionXY(p.posA, fixY);
                MessageBase.transform.SetLocalPositionX(p.posB);

                return text;
            }
        }
    }
}
