/*
 * Displays a star total, formatting the count with ToCommaSeparatedString each time Refresh is
 * called.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view.selectmusic
{
    public class SelectMusicStarTotal : View
    {
        public UICache Box;
        public UICache Icon;

        public UILabel Text;

        public SelectMusicStarTotal()
            : base()
        {
        }

        public void Refresh(int star)
        {
            Text.text = star.ToCommaSeparatedString();
        }
    }
}
