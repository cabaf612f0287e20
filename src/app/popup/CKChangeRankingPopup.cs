/*
 * Shows two ranking entries side by side. When the popup is built, the buffered parameters supply
 * one info record for each RankingObject view, and both views are refreshed with no box type.
 */
using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using Locale = com.quaretra.superstar.app.control.LocaleControl;

namespace com.quaretra.superstar.app.popup
{
    public class CKChangeRankingPopup : Popup
    {

        public com.quaretra.superstar.app.view.RankingObject my;
        public com.quaretra.superstar.app.view.RankingObject other;

        public new class Params : Popup.Params
        {
            public com.quaretra.superstar.app.view.RankingObject.Params myinfo;
            public com.quaretra.superstar.app.view.RankingObject.Params otherinfo;
        }

        protected override void OnBuild()
        {
            // ParamBuffer must hold this class's Params; a base Popup.Params instance would make
            // the cast throw.
            Params param = (Params)ParamBuffer;
            my.Refresh(param.myinfo, com.quaretra.superstar.app.view.RankingObject.BOX_TYPE.None);
            other.Refresh(param.otherinfo, com.quaretra.superstar.app.view.RankingObject.BOX_TYPE.None);

        }

    }
}
