/*
 * Runs a three-choice sort dropdown. The closed state shows the chosen label; the open state lists
 * Newest, HighGrade and LowGrade with the current one highlighted. Each Open method opens the list
 * and highlights its choice. Each Close method closes the list and copies that choice's label into
 * FixedText. IsOpened records which state the last Open or Close left.
 */
using UnityEngine;
namespace com.quaretra.superstar.app.view
{
    public class InvenCardSort : View
    {
        /// <summary>
        /// The values match the int passed to Refresh.
        /// </summary>
        private enum TYPE
        {
            Newest = 0,
            HighGrade = 1,
            LowGrade = 2,
        }
        
        public UIPanel Panel;

        public UICache FixedBase;
        public UICache FixedIcon;
        public UILabel FixedText;

        public UICache OpenBase;
        
        public UICache GroupBase;
        public UICache GroupIcon;
        public UILabel GroupText;
        
        public UICache  NewestBase;
        public UICache  NewestBox;
        public UILabel  NewestText;
        
        public UICache  HighGradeBase;
        public UICache  HighGradeBox;
        public UILabel  HighGradeText;
        
        public UICache  LowGradeBase;
        public UICache  LowGradeBox;
        public UILabel  LowGradeText;
        
        public bool IsOpened { get; private set; }

        public void Init(string baseText, string groupText, string newestText, string highGradeText, string lowGradeText)
        {
            FixedText.text = baseText;
            GroupText.text = groupText;
            NewestText.text = newestText;
            HighGradeText.text = highGradeText;
            LowGradeText.text = lowGradeText;
            // Starts closed, so FixedText shows baseText until a choice is made.
            Close();
        }

        public void OpenNewest(bool isGroup)
        {
            Open();
            Refresh(isGroup, (int)TYPE.Newest);
        }
        
        public void OpenHighGrade(bool isGroup)
        {
            Open();
            Refresh(isGroup, (int)TYPE.HighGrade);
        }
        
        public void OpenLowGrade(bool isGroup)
        {
            Open();
            Refresh(isGroup, (int)TYPE.LowGrade);
        }
        
        /// <summary>
        /// Swaps the fixed label for FixedIcon and shows the option list. Close reverses all three
        /// toggles.
        /// </summary>
        void Open()
        {
            IsOpened = true;
            FixedIcon.gameObject.SetActive(true);
            FixedText.gameObject.SetActive(false);
            OpenBase.gameObject.SetActive(true);
        }

        public void CloseNewest()
        {
            Close();
            // Close runs first, then FixedText is overwritten with the chosen label's current
            // text.
            FixedText.text = NewestText.text;
        }
        
        public void CloseHighGrade()
        {
            Close();
            FixedText.text = HighGradeText.text;
        }
        
        public void CloseLowGrade()
        {
            Close();
            FixedText.text = LowGradeText.text;
        }
        
        public void Close()
        {
            IsOpened = false;
            FixedIcon.gameObject.SetActive(false);
            FixedText.gameObject.SetActive(true);
            OpenBase.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Resets all three rows to their unselected box colours and black text. It then highlights
        /// the row matching type with the shared selected colour and white text, and copies that
        /// row's label into FixedText. A type outside 0 to 2 leaves every row unselected and
        /// FixedText unchanged.
        /// </summary>
        public void Refresh(bool isGroup, int type)
        {
            // The group toggle only swaps between the on and off sprite names.
            GroupIcon.sprite.spriteName = isGroup ? "sort_button_on" : "sort_button_off";
            
            // The three unselected boxes use different shades: 225, 240 and 255.
            NewestBox.sprite.color = SSColor.Convert(225, 225, 225);
            NewestText.color = Color.black;
            
            HighGradeBox.sprite.color = SSColor.Convert(240, 240, 240);
            HighGradeText.color = Color.black;
            
            LowGradeBox.sprite.color = SSColor.Convert(255, 255, 255);
            LowGradeText.color = Color.black;
            
            switch((TYPE)type)
            {
            case TYPE.Newest:
                FixedText.text = NewestText.text;
                
                NewestBox.sprite.color = SSColor.Convert(255, 0, 170);
                NewestText.color = Color.white;
                break;
                
            case TYPE.HighGrade:
                FixedText.text = HighGradeText.text;
                
                HighGradeBox.sprite.color = SSColor.Convert(255, 0, 170);
                HighGradeText.color = Color.white;
                break;
                
            case TYPE.LowGrade:
                FixedText.text = LowGradeText.text;
                
                LowGradeBox.sprite.color = SSColor.Convert(255, 0, 170);
                LowGradeText.color = Color.white;
                break;
            }
        }
    }
}
