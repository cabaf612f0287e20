/*
 * Shows a card's profile texts and its action buttons. Init sets the headers and equip labels
 * once. Refresh fills the profile, then sets the enhance button's enabled state, colour, label and
 * animation from isRCard and isMaxLevel. It shows exactly one of Equip or Unequip.
 */
namespace com.quaretra.superstar.app.view
{
    public class InvenCardMain : View
    {
        public UICache      BirthdayBase;
        public UILabel      BirthdayHeader;
        public UILabel      BirthdayText;
        
        public UICache      DebutBase;
        public UILabel      DebutHeader;
        public UILabel      DebutText;
        
        public UICache      DebutAlbumBase;
        public UILabel      DebutAlbumHeader;
        public UILabel      DebutAlbumText;
        
        public CommonButton BtnEquip;
        public CommonButton BtnUnequip;
        
        public CommonButton BtnIntensify;
        
        public void Init(string birthdayHeaderText, string bebutHeaderText, string debutAlbumHeaderText, string equipText, string unequipText)
        {
            BirthdayHeader.text     = birthdayHeaderText;
            DebutHeader.text        = bebutHeaderText;
            DebutAlbumHeader.text   = debutAlbumHeaderText;
            BtnEquip.Text           = equipText;
            BtnUnequip.Text         = unequipText;
        }

        public void Refresh(Params p)
        {
            BirthdayText.text = p.birthdayText;
            DebutText.text = p.debutText;
            DebutAlbumText.text = p.debutAlbumText;
            
            if(true == p.isRCard)
            {
                // An R card at max level gets a disabled button labelled maxLevelText; below max
                // the label is ratingupText. Its animation is on in both cases.
                BtnIntensify.Btn.isEnabled = (false == p.isMaxLevel) ? true : false;
                BtnIntensify.Box.sprite.color = SSColor.RGB_117_0_207;
                BtnIntensify.Text = p.isMaxLevel ? p.maxLevelText : p.ratingupText;
                BtnIntensify.IsActiveAnim = true;
            }
            else
            {
                // Non-R cards keep the button enabled even at max level, switching the colour and
                // using upgradeText. Below max the label is powerupText.
                BtnIntensify.Btn.isEnabled = true;
                BtnIntensify.Box.sprite.color = p.isMaxLevel ? SSColor.RGB_0_226_133 : SSColor.RGB_0_183_238;
                BtnIntensify.Text = p.isMaxLevel ? p.upgradeText : p.powerupText;
                BtnIntensify.IsActiveAnim = false;
            }
            
            // Equip shows when the card is not equipped and Unequip when it is, so one of them is
            // always visible.
            BtnEquip.gameObject.SetActive(!p.isEquip);
            BtnUnequip.gameObject.SetActive(p.isEquip);
        }
        
        public class Params
        {
            public string       birthdayText;
            public string       debutText;
            public string       debutAlbumText;
            
            public bool         isRCard;
            public bool         isMaxLevel;
            public bool         isEquip;
            
            public string       maxLevelText;
            public string       ratingupText;
            public string       upgradeText;
            public string       powerupText;
        }
    }
}
