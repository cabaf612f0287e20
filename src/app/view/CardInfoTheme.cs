/*
 * Shows a card's theme section, either a single empty-text label or a line plus a row of level
 * entries. Each entry has an equip count and a rave level. Refresh greys out every entry and fills
 * its texts from memberCount and themeValues. It then brightens and marks the entry at themeLevel,
 * counted from 1. Init sets the empty message.
 */
using com.quaretra.superstar.app.control;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class CardInfoTheme : View
    {
        public UILabel ThemeEmpty;
        public UICache ThemeLine;
        public UICache ThemeLevelBase;
        
        [System.Serializable]
        public class Level
        {
            public UICache Selected;
            public UICache EquipIcon;
            public UILabel EquipText;
            public UICache RaveIcon;
            public UILabel RaveText;

            public Level(UICache selected, UICache equipIcon, UILabel equipText, UICache raveIcon, UILabel raveText)
            {
                this.Selected = selected;
                this.EquipIcon = equipIcon;
                this.EquipText = equipText;
                this.RaveIcon = raveIcon;
                this.RaveText = raveText;
            }
        }
        public Level[] ThemeLevels;

        public class Params
        {
            public int memberCount;
            public int[] themeValues;
            public int themeLevel;
            public bool isRCard;
        }

        public void Init(string emptyText)
        {
            ThemeEmpty.text = emptyText;
        }

        /// <summary>
        /// All three containers are hidden first so that only one state is visible. themeValues
        /// needs at least ThemeLevels.Length entries. themeLevel must be 0 for none, or 1 up to
        /// ThemeLevels.Length.
        /// </summary>
        public void Refresh(Params p)
        {
            ThemeEmpty.gameObject.SetActive(false);
            ThemeLine.gameObject.SetActive(false);
            ThemeLevelBase.gameObject.SetActive(false);

            if(null != p)
            {
                ThemeLine.gameObject.SetActive(true);
                ThemeLevelBase.gameObject.SetActive(true);

                for (int i = 0; i < ThemeLevels.Length; ++i)
                {
                    Level level = ThemeLevels[i];
                    Color c = SSColor.Convert(130, 130, 130);
                    level.Selected.gameObject.SetActive(false);
                    level.EquipIcon.sprite.color = c;
                    level.EquipText.color = c;
                    level.RaveIcon.sprite.color = c;
                    level.RaveText.color = c;
                    // The count is the ceiling of memberCount/3 times the entry's 1-based
                    // position. memberCount 6 gives 2, 4 and 6 for the first three entries.
                    level.EquipText.text = ((int)Mathf.Ceil(p.memberCount / 3f * (i + 1))).ToString();
                    level.RaveText.text = string.Format("lv {0}", p.themeValues[i]);
                }

                // Only the chosen entry turns white and gets its Selected marker, whose color
                // depends on isRCard.
                if(0 < p.themeLevel)
                {
                    Level level = ThemeLevels[p.themeLevel - 1];
                    Color c = Color.white;
                    level.Selected.gameObject.SetActive(true);
                    level.Selected.widget.color = (p.isRCard) ? SSColor.Convert(255, 235, 0) : SSColor.RGB_0_183_238;
                    level.EquipIcon.sprite.color = c;
                    level.EquipText.color = c;
                    level.RaveIcon.sprite.color = c;
                    level.RaveText.color = c;
                }
            }
            else
            {
                ThemeEmpty.gameObject.SetActive(true);
            }
        }
    }
}
