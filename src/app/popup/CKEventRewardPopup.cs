/*
 * Shows three lines of text, copying the three strings from the buffered Params into the matching
 * labels when the popup is built.
 */
using UnityEngine;

using com.quaretra.superstar.app.control;
using Locale = com.quaretra.superstar.app.control.LocaleControl;

namespace com.quaretra.superstar.app.popup
{
    public class CKEventRewardPopup : Popup
    {
        public UILabel msg;
        public UILabel msg1;
        public UILabel msg2;

        public new class Params : Popup.Params
        {
            public string msg;
            public string msg1;
            public string msg2;
        }

        protected override void OnBuild()
        {
            // ParamBuffer must hold this class's Params, or the cast throws.
            Params param = (Params)ParamBuffer;

            this.msg.text = param.msg;
            this.msg1.text = param.msg1;
            this.msg2.text = param.msg2;
        }
    }
}
