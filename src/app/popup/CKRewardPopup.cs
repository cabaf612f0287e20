/*
 * Shows a single cash, gold or ticket reward. OnBuild hides all three reward groups, then shows
 * only the one chosen by the type in the buffered Params. It writes that reward's amount with a
 * plus prefix in a fixed colour and starts the halo animation.
 */
using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using Locale = com.quaretra.superstar.app.control.LocaleControl;

namespace com.quaretra.superstar.app.popup
{
    public class CKRewardPopup : Popup
    {

        public UICache Cash;
        public UILabel CashText;
        public UICache Gold;
        public UILabel GoldText;
        public UICache Ticket;
        public UILabel TicketText;
        public UICache Halo;

        public view.View Particle;

        public new class Params : Popup.Params
        {
            public enum RewardTyep
            {
                CASH,
                GOLD,
                TICKET
            }

            public RewardTyep type;
            public int cash;
            public int gold;
            public int ticket;
        }

        protected override void OnBuild()
        {
            base.OnBuild();
            Params param = (Params)ParamBuffer;

            // All three groups start hidden so that only the selected type is visible; the amounts
            // given for the other types are ignored.
            Cash.gameObject.SetActive(false);
            Gold.gameObject.SetActive(false);
            Ticket.gameObject.SetActive(false);

            // Each type reads only its own amount field. For example, type GOLD reads only gold,
            // and the cash and ticket groups stay hidden.
            if (param.type == Params.RewardTyep.CASH)
            {
                Cash.gameObject.SetActive(true);
                CashText.text = string.Format("+{0}", param.cash.ToCommaSeparatedString());
                CashText.color = SSColor.RGB_246_210_141;
            }
            else if (param.type == Params.RewardTyep.GOLD)
            {
                Gold.gameObject.SetActive(true);
                GoldText.text = string.Format("+{0}", param.gold.ToCommaSeparatedString());
                GoldText.color = SSColor.RGB_246_210_141;
            }
            else if (param.type == Params.RewardTyep.TICKET)
            {
                Ticket.gameObject.SetActive(true);
                TicketText.text = string.Format("+{0}", param.ticket.ToCommaSeparatedString());
                TicketText.color = SSColor.RGB_246_210_141;
            }

            Halo.animation.ForcePlay(true);
        }

    }
}
