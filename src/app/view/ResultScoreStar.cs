/*
 * Draws one result star and its caption. A lit star uses a sprite named star_ plus difficult and
 * yellow text. An unlit star is hidden and the text is white. The caption is set either way.
 */
namespace com.quaretra.superstar.app.view
{
    public class ResultScoreStar : View
    {
        public UICache   StarBase;
        public UICache   Star;
        public UILabel   Text;
        
        public void Refresh(bool isShow, int difficult, string text)
        {
            if(true == isShow)
            {
                Star.gameObject.SetActive(true);
                Star.sprite.spriteName = string.Format("star_{0}", difficult);
                
                Text.color = UnityEngine.Color.yellow;
            }
            else
            {
                Star.gameObject.SetActive(false);
                Text.color = UnityEngine.Color.white;
            }
            
            Text.text = text;
        }
    }
}
