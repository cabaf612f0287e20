/*
 * Draws a mission badge in one of two styles. RefreshMission uses the first box and the unlock
 * icon and hides the counter. RefreshChallenge uses the second box and a headphone icon, and shows
 * a counter sprite when the give-up count is positive.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view.selectmusic
{
    public class SelectMusicMission : View
    {
        public UICache Box;
        public UITexture Glow;

        public UICache Icon;
        public UILabel Text;

        public UICache Count;                   // チャレンジミッションの失敗回数

        public SelectMusicMission()
            : base()
        {
        }

        /// <summary>
        /// ミッションの差分定義
        /// </summary>
        public void RefreshMission(Texture2D glow, string text)
        {
            Box.sprite.spriteName = "mission_box_0";
            Count.gameObject.SetActive(false);

            Glow.mainTexture = glow;
            Icon.sprite.spriteName = "icon_unlock";
            Text.text = text;
        }

        /// <summary>
        /// チャレンジミッションの差分定義
        /// </summary>
        public void RefreshChallenge(Texture2D glow, string text, int giveupCount)
        {
            Box.sprite.spriteName = "mission_box_1";

            Glow.mainTexture = glow;
            Icon.sprite.spriteName = "icon_headphone";
            Text.text = text;

            // ミッション失敗数
            Count.gameObject.SetActive(false);
            if (0 < giveupCount)
            {
                Count.gameObject.SetActive(true);
                // Counter sprite names are zero-based: a count of 1 selects "count_0" and 3
                // selects "count_2". Zero or negative counts leave the counter hidden.
                Count.sprite.spriteName = string.Format("count_{0}", giveupCount - 1);
            }
        }
    }
}
