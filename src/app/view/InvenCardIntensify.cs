/*
 * Draws the card enhancement panel: material slots, a try button with its price, and a
 * success-probability readout. Refresh passes one Params to each material slot. It then picks the
 * try-button, price-box and probability colours from isRCard, isMaxLevel and isLow.
 */
using System;
namespace com.quaretra.superstar.app.view
{
    public class InvenCardIntensify : View
    {
        public UILabel Header;

        public UICache CardListBase;
        public MaterialObject[] CardList;
        
        public CommonButton BtnRecommand;
        public CommonButton BtnTry;
        
        public UICache      BtnTryPriceBox;
        public UILabel      BtnTryPriceText;
        
        public UICache      ProbabilityBase;
        public UILabel      ProbabilityHeader;
        public UILabel      ProbabilityText;

        public void Init(string headerText, string btnRecommandText, string btnTryText)
        {
            Header.text = headerText;
            BtnRecommand.Text = btnRecommandText;
            BtnTry.Text = btnTryText;
        }
        
        public void Refresh(Params p)
        {
            // Loops over CardList, so materialCardParam must hold at least CardList.Length
            // entries.
            for(int i=0; i<CardList.Length; i++)
                CardList[i].Refresh(p.materialCardParam[i]);
            
            // For an R card, isMaxLevel is not read and the try button's animation is turned on.
            // Every other card turns it off.
            if(true == p.isRCard)
            {
                BtnTry.Box.sprite.color             = SSColor.RGB_117_0_207;
                BtnTry.IsActiveAnim                 = true;
                BtnTryPriceBox.sprite.color         = SSColor.RGB_98_2_173;
                
                ProbabilityHeader.text              = p.probabilityHeaderText;
                ProbabilityText.color               = p.isLow ? SSColor.Convert(255, 0, 6) : SSColor.Convert(0, 216, 255);
            }
            else
            {
                // Below max level, isLow picks between two probability colours. A non-R card at
                // max level always gets one fixed colour instead.
                if(false == p.isMaxLevel)
                {
                    BtnTry.Box.sprite.color         = SSColor.RGB_0_183_238;
                    BtnTryPriceBox.sprite.color     = SSColor.Convert(12, 120, 204);
                    ProbabilityText.color           = p.isLow ? SSColor.Convert(255, 0, 6) : SSColor.Convert(0, 216, 255);
                }
                else
                {
                    BtnTry.Box.sprite.color         = SSColor.RGB_0_226_133;
                    BtnTryPriceBox.sprite.color     = SSColor.Convert(0, 180, 94);
                    ProbabilityText.color           = SSColor.RGB_0_216_255;
                }
                
                BtnTry.IsActiveAnim                 = false;
                // Non-R cards get a trailing space after the header text; R cards show it
                // unchanged.
                ProbabilityHeader.text              = string.Format("{0} ", p.probabilityHeaderText);
            }
            
            // The price and probability text are written in every branch.
            BtnTryPriceText.text                = p.totalPrice.ToCommaSeparatedString();
            ProbabilityText.text                = p.probabilityText;
        }
        
        public class Params
        {
            public System.Collections.Generic.FastArray<MaterialObject.Params>  materialCardParam;
            public bool                       isRCard;
            public bool                       isMaxLevel;
            public string                     probabilityHeaderText;
            public string                     probabilityText;
            public bool                       isLow;
            public int                        totalPrice;
        }
    }
}
