/*
 * Fills one gem-reward tile from a Params bag: the cover texture, a locked or unlocked look, and
 * the gem grade, score and increase labels. Callers fill a Params and pass it to Refresh.
 * Params.Dispose clears it to defaults so the same instance can be filled again.
 */
using System;
namespace com.quaretra.superstar.app.view
{
    public class GemRewardObject : View
    {
        public UITexture Photo;         // 커버 사진
        public UICache Unlock;          // 잠금 풀기 버튼
        public UICache Lock;
        
        public UICache Gem;             // 젬 이미지
        public UICache Album;           // 앨범
        public UILabel MusicName;       // 음악 이름
        public UILabel GroupName;       // 그룹 이름
        public UILabel GemGrade;        // 젬 등급
        public UILabel GemScore;        // 젬 점수
        public UILabel Consume;         // 젬 증가량
        public UICache BottomBox;       // 텍스트 배경
        
        /// <summary>
        /// Lock and Unlock are both hidden first, so exactly one ends up active. The locked branch
        /// does not touch the name labels or the Album colour, so they keep whatever an earlier
        /// Refresh set.
        /// </summary>
        public void Refresh(Params p)
        {
            Photo.SetTexture(p.albumPath, false);
                        
            Lock.gameObject.SetActive(false);
            Unlock.gameObject.SetActive(false);
            if(true == p.isLocked)
            {
                Lock.gameObject.SetActive(true);
                // Locked covers are dimmed to 60% opacity. The unlocked branch sets it back to 1,
                // because the same tile can be refreshed in either state.
                Photo.alpha = 0.6f;
                BottomBox.sprite.color = UnityEngine.Color.black;
            }
            else
            {
                Unlock.gameObject.SetActive(true);
                Photo.alpha = 1;
                Album.sprite.color = p.bgColor;
                MusicName.text = p.musicName;
                MusicName.color = p.fontColor;
                GroupName.text = p.groupName;
                GroupName.color = p.fontColor;
                BottomBox.sprite.color = p.fontColor;
            }
            
            // At the gem cap the increase label is hidden. Otherwise it shows the delta with a
            // leading plus, e.g. gemDelta 1500 becomes "+" followed by 1500 run through
            // ToCommaSeparatedString.
            if(true == p.isGemMax)
                Consume.gameObject.SetActive(false);
            else
            {
                Consume.gameObject.SetActive(true);
                Consume.text = string.Format("+{0}", p.gemDelta.ToCommaSeparatedString());
            }
            GemGrade.text = p.gemGrade;
            GemScore.text = string.Format("+{0}", p.gemScore.ToCommaSeparatedString());
        }
        
        public class Params : System.IDisposable
        {
            public TexturePath      albumPath;  // 커버 사진
            public bool             isLocked;   // 잠금 여부
            public UnityEngine.Color        bgColor;    // 앨범 색상
            public UnityEngine.Color        fontColor;  // 앨범 텍스트 색상
            public string           musicName;  // 음악 이름
            public string           groupName;  // 그룹 이름
            public bool             isGemMax;   // 젬 최대 여부
            public string           gemGrade;   // 젬 등급
            public int              gemDelta;   // 젬 증가량
            public int              gemScore;   // 젬 점수
            
            /// <summary>
            /// Resets every field to its default so a reused Params carries nothing over. It
            /// releases nothing.
            /// </summary>
            public void Dispose()
            {
                albumPath   = default(TexturePath);
                isLocked    = false;
                bgColor     = default(UnityEngine.Color);
                fontColor   = default(UnityEngine.Color);
                musicName   = null;
                groupName   = null;
                isGemMax    = false;
                gemGrade    = null;
                gemDelta    = 0;
                gemScore    = 0;
            }
        }
    }
}
