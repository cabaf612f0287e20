/*
 * Shows the player's league rank with a medal. OnBuild fills the profile face, a white tier, the
 * mark and the nickname from UserControl. It writes the rank from the buffered Params into two
 * labels, sets the medal texture, and starts the halo animation along with that of the halo's
 * child named Rotate.
 */
using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using Locale = com.quaretra.superstar.app.control.LocaleControl;
using ProvideType = com.quaretra.superstar.app.control.contents.ProvideControl.TYPE;

namespace com.quaretra.superstar.app.popup
{
    public class CKLeagueRankPopup : Popup
    {
        public UICache Halo;
        public UICache UserInfo;
        public Profile Profile;
        public UILabel NickName;
        public UILabel Number;
        public UICache Rank;
        public UILabel RankText;
        public UITexture Medal;



        public new class Params : Popup.Params
        {
            public int rank;
            public TexturePath medalPath;
        }

        protected override void OnBuild()
        {
            Params param = (Params)ParamBuffer;

            UpdateUserProfile();
            UpdateRank();

            Halo.animation.ForcePlay(true);
            // Find returns null when Halo has no child named Rotate, so the prefab must keep that
            // child.
            Halo.transform.Find("Rotate").GetComponent<Animation>().ForcePlay(true);
        }

        private void UpdateUserProfile()
        {
            // profile update
            short artistCode = UserControl.ProfileArtist != null ? UserControl.ProfileArtist.Code : (short)-1;
            // When no profile artist is set, -1 is passed as the code.
            Profile.UpdateFace(ViewControl.ToProfilePath(artistCode));
            Profile.UpdateTier(Color.white);
            Profile.UpdateMark(UserControl.IsSuper);

            NickName.text = UserControl.Nickname;
        }

        private void UpdateRank()
        {
            Params param = (Params)ParamBuffer;

            // Ranks 1 to 3 get st, nd and rd. Any other rank, such as 4 or 11, is shown as the
            // bare number, unlike the result popup, which appends th.
            if (param.rank == 1)
            {
                Number.text = "1st";
                RankText.text = "1st";
            }
            else if (param.rank == 2)
            {
                Number.text = "2nd";
                RankText.text = "2nd";
            }
            else if (param.rank == 3)
            {
                Number.text = "3rd";
                RankText.text = "3rd";
            }
            else
            {
                Number.text = string.Format("{0}", param.rank);
                RankText.text = string.Format("{0}", param.rank);
            }

            RankText.color = SSColor.RGB_246_210_141;
            Medal.SetTexture(param.medalPath, false, true, null);
        }

    }
}
