/*
 * Toggles one difficulty tab between its on and off backgrounds, both tinted the same colour. The
 * text is white when selected and that same colour otherwise. SetText sets the caption.
 */
namespace com.quaretra.superstar.app.view.selectmusic
{
    public class SelectMusicDifficult : View
    {
        public UICache OnBase;
        public UICache OffBase;
        public UILabel Text;
        
        public void SetText(string text) { Text.text = text; }

        public void Refresh(bool isSelect)
        {
            OnBase.gameObject.SetActive(isSelect);
            OnBase.sprite.color = SSColor.RGB_232_6_128;
            
            OffBase.sprite.color = SSColor.RGB_232_6_128;
            OffBase.gameObject.SetActive(!isSelect);
            
            Text.color = isSelect ? UnityEngine.Color.white : SSColor.RGB_232_6_128;
        }
    }
}
