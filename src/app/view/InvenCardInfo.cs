/*
 * Shows the detail panel for one inventory card: the card face, ability and theme sub-views, name
 * labels, and equipped or for-sale markers. Init sets the fixed texts once, and Refresh passes
 * each part of its Params to the matching child view.
 */
namespace com.quaretra.superstar.app.view
{
    public class InvenCardInfo : View
    {
        public CardObject Card;
        public UILabel GroupName;
        public UILabel ArtistName;
        
        public UILabel ThemeHeader;
        public UILabel ThemeName;
        
        public CardInfoAbility Ability;
        public CardInfoTheme Theme;
        public UICache EquipIcon;
        public UICache SellIcon;
        
        public CommonButton BtnEquip;
        public CommonButton BtnCancel;
        
        void Awake()
        {
            AddView("card", Card);
        }
        
        public void Init(string themeHeader, string btnEquipText, string btnCancelText, string emptyText)
        {
            ThemeHeader.text = themeHeader;
            
            // Either button may be absent, so each is written only when present.
            if(null != BtnEquip && null != BtnEquip.gameObject)     BtnEquip.Text = btnEquipText;
            if(null != BtnCancel && null != BtnCancel.gameObject)   BtnCancel.Text = btnCancelText;
            
            Theme.Init(emptyText);
        }
        
        public void Refresh(Params p)
        {
            Card.Refresh(p.cardParam);
            
            // Ability is refreshed with zero deltas first. RefreshRise then receives the same
            // Params with the score and energy deltas.
            Ability.Refresh(p.abilityParam, 0, 0);
            Ability.RefreshRise(p.abilityParam, p.deltaScore, p.deltaEnergy);
            Theme.Refresh(p.themeParam);
            
            GroupName.text = p.groupNameText;
            ArtistName.text = p.artistNameText;
            ThemeName.text = p.themeNameText;
                        
            // Both markers are optional. The sell marker shows only for a card that is for sale
            // and not equipped, so equipped wins: isSell true with isEquip true hides it.
            if(null != EquipIcon && null != EquipIcon.gameObject)
                EquipIcon.gameObject.SetActive(p.isEquip);
            
            if(null != SellIcon && null != SellIcon.gameObject)
            {
                bool isShow = (p.isSell && (false == p.isEquip));
                SellIcon.gameObject.SetActive(isShow);
            }
        }
        
        public class Params
        {
            public CardObject.Params           cardParam;
            public CardInfoAbility.Params      abilityParam;
            public CardInfoTheme.Params        themeParam;
            public int                         deltaScore;
            public int                         deltaEnergy;
            public string                      groupNameText;
            public string                      artistNameText;
            public string                      themeNameText;
            public bool                        isEquip;
            public bool                        isSell;
        }
    }
}
