/*
 * Lays out a group panel: a name, member cards in one or two centred rows, a grade block, a theme
 * block and summary labels. Refresh passes each card's Params to its CardObject, toggles the grade
 * and theme blocks, then positions the card bases and summary labels. Card counts from 3 to 12 get
 * their own layouts. GetSharedParam hands out one reusable Params per panel. IsDone lets a waiter
 * hold while the theme texture is disabled.
 */
namespace com.quaretra.superstar.app.view
{
    public class GroupObject : View, IWaitable
    {
        /// <summary>
        /// Column step (x), row step (y) and per-card depth step (z) used by AllocateCards. The
        /// worked examples below use these defaults.
        /// </summary>
        public UnityEngine.Vector3 CardItemInterval = new UnityEngine.Vector3(85f, -116f, -20f);
        /// <summary>
        /// Only x is read; AllocateSummary uses it as the label spacing.
        /// </summary>
        public UnityEngine.Vector3 SummaryInterval = new UnityEngine.Vector3(95f, 0f, -500f);
        
        public UILabel GroupName;
        public UICache[] CardBaseList;
        public CardObject[] CardObjectList;
        public UILabel[] Summary;
        
        public UILabel GradeHeader;
        public UICache GradeImage;
        public UILabel GradeEmpty;
        public UICache GradeBar;
        public UICache GradeIcon;
        public UILabel GradeText;
        
        public UILabel ThemeHeader;
        public UICache ThemeLevel;
        public UITexture ThemeImage;
        public UILabel ThemeEmpty;
        public UICache ThemeBar;
        public UICache ThemeIcon;
        public UILabel ThemeText;
        
        private Params SharedParam_;
        
        /// <summary>
        /// Creates the Params once. Later calls clear it with Dispose and return the same instance,
        /// so a caller still holding an earlier result sees its fields wiped.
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
            // Registers the card views with the View base under the "card" key.
            AddViews("card", CardObjectList);
        }
        
        public void Init(string gradeEmpty, string gradeHeader, string themeEmpty, string themeHeader)
        {
            GradeEmpty.text = gradeEmpty;
            GradeHeader.text = gradeHeader;
            
            ThemeEmpty.text = themeEmpty;
            ThemeHeader.text = themeHeader;
        }
        
        public void Refresh(Params p)
        {
            GroupName.text = p.name;
            
            // CardObjectList and p.cardParams must each hold at least memberCount entries. Cards
            // past memberCount are not refreshed, and AllocateCards hides their bases.
            for(int i=0; i<p.memberCount; i++)
                CardObjectList[i].Refresh(p.cardParams[i]);
            
            UpdateGrade(p.gradeValue, p.gradeText);
            UpdateTheme(p.themeLevel, p.themePath, p.themeText);
            
            // AllocateCards reads summaryCount to adjust the four- and three-card spacing, while
            // AllocateSummary counts p.summary itself. The two values are read independently.
            AllocateCards(p.memberCount, p.summaryCount);
            AllocateSummary(p.summary);
        }
        
        /// <summary>
        /// A gradeValue of -1 means no grade: the empty label shows and the text is cleared. Any
        /// other value selects a sprite named grade_ plus the value. A Params just reset by Dispose
        /// has gradeValue 0, so it takes the shown branch.
        /// </summary>
        private void UpdateGrade(int gradeValue, string gradeText)
        {
            GradeBar.gameObject.SetActive(false);
            GradeEmpty.gameObject.SetActive(false);
            GradeImage.gameObject.SetActive(false);
            
            if(-1 != gradeValue)
            {
                GradeBar.gameObject.SetActive(true);
                GradeImage.gameObject.SetActive(true);
                
                GradeImage.sprite.spriteName = string.Format("grade_{0}", gradeValue);
                GradeText.text = gradeText;
            }
            else
            {
                GradeEmpty.gameObject.SetActive(true);
                GradeText.text = null;
            }
        }
        
        /// <summary>
        /// Only a positive themeLevel shows the theme image, level sprite and bar. Zero or a
        /// negative value shows the empty label and clears the text.
        /// </summary>
        private void UpdateTheme(int themeLevel, TexturePath themePath, string themeText)
        {
            ThemeImage.gameObject.SetActive(false);
            ThemeEmpty.gameObject.SetActive(false);
            ThemeLevel.gameObject.SetActive(false);
            ThemeBar.gameObject.SetActive(false);
            
            if(0 < themeLevel)
            {
                ThemeImage.gameObject.SetActive(true);
                ThemeLevel.gameObject.SetActive(true);
                ThemeBar.gameObject.SetActive(true);
                
                ThemeImage.SetTexture(themePath, false);
                ThemeLevel.sprite.spriteName = string.Format("theme_lv_{0}", themeLevel);
                ThemeText.text = themeText;
            }
            else
            {
                ThemeEmpty.gameObject.SetActive(true);
                ThemeText.text = null;
            }
        }
        
        /// <summary>
        /// Positions every card base and activates only the first memberCount. baseCount is the
        /// top-row size (half rounded up, e.g. 11 gives 5 + 1 = 6) and center is its middle index.
        /// Counts 7 to 12 use two rows, 3 to 6 use one row at y -50, and any other count leaves
        /// every base at x 0, y 0.
        /// </summary>
        private void AllocateCards(int memberCount, int summaryCount)
        {
            int baseCount = (memberCount >> 1) + memberCount % 2;
            int center    = baseCount >> 1;
            
            float half = CardItemInterval.x / 2;
            for(int i=0; i<CardBaseList.Length; i++)
            {
                float x = 0;
                float y = 0;
                
                switch(memberCount)
                {
                // 12 with the default 85: half is 42.5 and center is 3, so the top row (i 0..5)
                // runs from -212.5 to 212.5. The bottom row repeats this at y -116.
                case 12:
                    x = (i % baseCount) * CardItemInterval.x - CardItemInterval.x * center + half;
                    y = (i / baseCount) * CardItemInterval.y;
                    break;
                // 11: the top row of 6 matches the 12 case. The bottom row of 5 adds a full step
                // instead of half, giving -170 to 170.
                case 11:
                    x = (i % baseCount) * CardItemInterval.x - CardItemInterval.x * center + ((i < baseCount) ? half : CardItemInterval.x);
                    y = (i / baseCount) * CardItemInterval.y;
                    break;
                case 10:
                    x = (i % baseCount) * CardItemInterval.x - CardItemInterval.x * center;
                    y = (i / baseCount) * CardItemInterval.y;
                    break;
                // 9: baseCount is 5 and center is 2. The top row spans -170 to 170, and the bottom
                // row of 4 is shifted by half, giving -127.5 to 127.5.
                case 9:
                    x = (i % baseCount) * CardItemInterval.x - CardItemInterval.x * center + ((i < baseCount) ? 0 : half);
                    y = (i / baseCount) * CardItemInterval.y;
                    break;
                case 8:
                    x = (i % baseCount) * CardItemInterval.x - CardItemInterval.x * center + half;
                    y = (i / baseCount) * CardItemInterval.y;
                    break;
                // 7: the top row of 4 spans -127.5 to 127.5, and the bottom row of 3 spans -85 to
                // 85.
                case 7:
                    x = (i % baseCount) * CardItemInterval.x - CardItemInterval.x * center + ((i < baseCount) ? half : CardItemInterval.x);
                    y = (i / baseCount) * CardItemInterval.y;
                    break;
                // 6: one row, x = i*85 - 255 + 42.5, running from -212.5 to 212.5.
                case 6:
                    x = i               * CardItemInterval.x - CardItemInterval.x * baseCount + half;
                    y = -50;
                    break;
                case 5:
                    x = i               * CardItemInterval.x - CardItemInterval.x * baseCount + CardItemInterval.x;
                    y = -50;
                    break;
                case 4:
                    // With summaries the left pair moves 16 left and the right pair 16 right, so
                    // -127.5, -42.5, 42.5, 127.5 become -143.5, -58.5, 58.5, 143.5.
                    if(0 < summaryCount)
                        x = i * CardItemInterval.x - CardItemInterval.x * baseCount + half + ((i < baseCount) ? -16 : 16);
                    else
                        x = i * CardItemInterval.x - CardItemInterval.x * baseCount + half;
                    y = -50;
                    break;
                case 3:
                    // With summaries the step widens to 95, giving -95, 0, 95 instead of -85, 0,
                    // 85.
                    if(0 < summaryCount)
                    {
                        var unit = CardItemInterval.x + 10;
                        x = i * unit - unit * baseCount + unit;
                    }
                    else
                        x = i * CardItemInterval.x - CardItemInterval.x * baseCount + CardItemInterval.x;
                    y = -50;
                    break;
                }
                
                // z steps by CardItemInterval.z per index, which is -20 with the default.
                CardBaseList[i].transform.localPosition = new UnityEngine.Vector3(x, y, i * CardItemInterval.z);;
                CardBaseList[i].gameObject.SetActive(i < memberCount ? true : false);
            }
        }
        
        /// <summary>
        /// Hides every label, then shows one per string. Three entries sit at -95, 0 and 95. Two
        /// sit at -101 and 101 (the step 95 + 6, doubled around zero). Any other count puts each
        /// shown label at x 0. Each label keeps its own z. summary must be non-null and no longer
        /// than Summary.
        /// </summary>
        private void AllocateSummary(System.Collections.Generic.FastArray<string> summary)
        {
            for(int i=0; i<Summary.Length; i++)
                Summary[i].gameObject.SetActive(false);
            
            for(int i=0; i<summary.Count; i++)
            {
                float x = 0;
                switch(summary.Count)
                {
                case 3:
                    x = (i * SummaryInterval.x) - SummaryInterval.x;
                    break;
                    
                case 2:
                    float interval = SummaryInterval.x + 6;
                    x = (i * (interval * 2)) - interval;
                    break;
                }
                
                Summary[i].gameObject.SetActive(true);
                Summary[i].transform.localPosition = new UnityEngine.Vector3(x, 0, Summary[i].transform.localPosition.z);
                Summary[i].text = summary[i];
            }
        }
        
        #region IWaitable
        /// <summary>
        /// Reports not done only while the component is alive, its GameObject is activeSelf and
        /// ThemeImage is disabled. Unity's object-to-bool check is false once the object is
        /// destroyed, so a destroyed or inactive panel counts as done.
        /// </summary>
        public bool IsDone
        {
            get { return ((true == this) && (null != gameObject) && (true == gameObject.activeSelf) && (false == ThemeImage.enabled)) ? false : true; }
        }
        #endregion
        
        public class Params : System.IDisposable
        {
            public string                               name;           // 그룹이름
            public int                                  memberCount;    // 멤버 카드 수
            public int                                  summaryCount;   // 특징 문구 수
            public System.Collections.Generic.FastArray<CardObject.Params>   cardParams;     // 카드 파라미터 리스트
            public int                                  gradeValue;     // 등급값
            public string                               gradeText;      // 등급 문구
            public int                                  themeLevel;     // 테마가치 레벨
            public TexturePath                          themePath;      // 테마가치 이미지
            public string                               themeText;      // 테마가치 문구
            public System.Collections.Generic.FastArray<string>              summary;        // 그룹 특징 문구
            
            /// <summary>
            /// Clears every field for reuse by GetSharedParam. cardParams and summary become null,
            /// so both must be refilled before Refresh.
            /// </summary>
            public void Dispose()
            {
                name        = null;
                memberCount = 0;
                summaryCount= 0;
                cardParams  = null;
                
                gradeValue  = 0;
                gradeText   = null;
                
                themeLevel  = 0;
                themePath   = default(TexturePath);
                themeText   = null;
                
                summary     = null;
            }
        }
    }
}
