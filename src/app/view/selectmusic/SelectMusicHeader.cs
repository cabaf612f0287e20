/*
 * Shows a chapter header with either an open or a closed badge and its text. GetSharedParam
 * returns one reusable Params, cleared on each call after the first. Refresh reads it to set the
 * title and pick the badge.
 */
namespace com.quaretra.superstar.app.view.selectmusic
{
    public class SelectMusicHeader : View
    {
        public UILabel      Text;
        
        public UICache      OpenBase;
        public UILabel      OpenText;
        
        public UICache      CloseBase;
        public UILabel      CloseText;
        
        private Params SharedParam_;
        
        public Params GetSharedParam()
        {
            if(null == SharedParam_) return SharedParam_ = new Params();
            
            SharedParam_.Dispose();
            return SharedParam_;
        }
        
        public void Refresh(Params p)
        {
            Text.text = p.chapterText;
            
            // Both badges are hidden first so exactly one ends up active. Only that badge's text
            // is written; the other keeps its old text.
            OpenBase.gameObject.SetActive(false);
            CloseBase.gameObject.SetActive(false);
            
            if(p.isOpened)
            {
                OpenBase.gameObject.SetActive(true);
                OpenText.text = p.openText;
            }
            else
            {
                CloseBase.gameObject.SetActive(true);
                CloseText.text = p.closeText;
            }
        }

        public class Params : System.IDisposable
        {
            public string chapterText;
            public bool isOpened;
            
            public string openText;
            public string closeText;
            
            public void Dispose()
            {
                chapterText = null;
                isOpened    = false;
                openText    = null;
                closeText   = null;
            }
        }
    }
}
