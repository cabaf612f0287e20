/*
 * Shows a league ticket reward together with the player's profile. OnBuild writes the ticket
 * amount with a plus prefix in a fixed colour, then fills the profile face, a white tier and the
 * nickname from UserControl.
 */
using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using Locale = com.quaretra.superstar.app.control.LocaleControl;
using ProvideType = com.quaretra.superstar.app.control.contents.ProvideControl.TYPE;

namespace com.quaretra.superstar.app.popup
{
    public class CKLeagueGiftTicketPopup : Popup
    {
        public UILabel NickName;
        public UICache Arrow;
        public UICache Ticket;
        public UILabel TicketText;
        public Profile Profile;

        public new class Params : Popup.Params
        {
            public int ticket;
        }

        protected override void OnBuild()
        {
            Params param = (Params)ParamBuffer;

            TicketText.text = string.Format("+{0}", param.ticket.ToCommaSeparatedString());
            TicketText.color = SSColor.RGB_246_210_141;

            // The profile fields come from UserControl, not from the Params, which carry only the
            // ticket count.
            UpdateUserProfile();
        }

        private void UpdateUserProfile()
        {
            // profile update
            string flag = UserControl.CountryFlag.HasValue ? UserControl.CountryFlag.Value.ToString() : "UN";
            
            // When no profile artist is set, -1 is passed in place of an artist code.
            short artistCode = UserControl.ProfileArtist != null ? UserControl.ProfileArtist.Code : (short)-1;
            Profile.UpdateFace(ViewControl.ToProfilePath(artistCode));
            Profile.UpdateTier(Color.white);

            NickName.text = UserControl.Nickname;
        }

    }
}
