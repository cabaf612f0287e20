/*
 * Sets the text of its single label through Init.
 */
namespace com.quaretra.superstar.app.view
{
    public class InvenCardNone : View
    {
        public UILabel  Text;

        public void Init(string noneText)
        {
            Text.text = noneText;
        }
    }
}
