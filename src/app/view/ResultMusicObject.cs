/*
 * Wraps a MusicObject on the result screen: it refreshes the music, then hides its bar and shows
 * the reflection.
 */
namespace com.quaretra.superstar.app.view
{
    public class ResultMusicObject : View
    {
        public MusicObject Music;
        public UICache Reflection;
        
        void Awake()
        {
            AddView("music", Music);
        }
        
        public void Refresh(Params p)
        {
            Music.Refresh(p.musicParam, false);
            // The bar is hidden after Music.Refresh, so this overrides whatever that call set on
            // it.
            Music.Bar.gameObject.SetActive(false);
            
            Reflection.gameObject.SetActive(true);
        }
        
        public class Params
        {
            public MusicObject.Params musicParam;
        }
    }
}
