/*
 * Shows one member's result row: leader mark, card, names, formatted score and a score gauge.
 * GetSharedParam reuses one Params per row and clears it on every call after the first. Refresh
 * copies the Params fields onto the widgets.
 */
using System;
namespace com.quaretra.superstar.app.view
{
    public class ResultObject : View
    {
        public UICache Leader;
        public CardObject Card;
        public UILabel ArtistName;
        public UILabel ThemeName;
        public UILabel Score;
        public UIFrameAnimationGauge ScoreGauge;
        
        private Params SharedParam_;
        
        /// <summary>
        /// Callers must refill the returned Params after each call, since Dispose wipes the earlier
        /// values.
        /// </summary>
        public Params GetSharedParam()
        {
            if(null == SharedParam_)
                return SharedParam_ = new Params();
            
            SharedParam_.Dispose();
            return SharedParam_;
        }
        
        void Awake()
        {
            AddView("card", Card);
        }
        
        public void Refresh(Params p)
        {
            Leader.gameObject.SetActive(p.isLeader);
            Card.Refresh(p.cardParam);
            ThemeName.text = p.themeName;
            ArtistName.text = p.artistName;
            Score.text = p.score.ToCommaSeparatedString();
            // rate goes straight to the gauge's Value; nothing here clamps or scales it.
            ScoreGauge.Value = (float)p.rate;
        }
        
        
        public class Params : System.IDisposable
        {
            public CardObject.Params cardParam;
            public bool isLeader;                   // 리더 여부
            public string themeName;                // 테마이름
            public string artistName;               // 그룹이름
            public int score;                       // 점수
            public float rate;                      // 비율
            
            /// <summary>
            /// Resets the fields so the shared instance starts empty.
            /// </summary>
            public void Dispose()
            {
                cardParam   = null;
                isLeader    = false;
                themeName   = null;
                artistName  = null;
                score       = 0;
                rate        = 0f;
            }
        }
    }
}
