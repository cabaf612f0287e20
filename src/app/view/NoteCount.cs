/*
 * Shows one note tally: a best marker, a number and a label texture. IsDone waits while the
 * texture is disabled.
 */
namespace com.quaretra.superstar.app.view
{
    public class NoteCount : View, IWaitable
    {
        public UICache      Select;
        public UINumber     Numbers;
        public UITexture    Text;
        
        public void Refresh(bool isBest, int value, TexturePath path)
        {
            Select.gameObject.SetActive(isBest);
            // The cast to uint makes a negative value wrap, e.g. -1 becomes 4294967295.
            Numbers.Value = (uint)value;
            Text.SetTexture(path, false);
        }
        
        #region IWaitable
        public bool IsDone
        {
            get { return ((true == this) && (null != gameObject) && (true == gameObject.activeSelf) && (false == Text.enabled)) ? false : true; }
        }
        #endregion
    }
}
