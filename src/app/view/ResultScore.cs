/*
 * Drives the result-screen score block: star row, score total, and cleared or failed stamp. Init
 * loads both stamp textures and hides the stamps and stars. Refresh shows the stars and plays the
 * star animation. SetScore can be called with growing progress to count the total up. StageAnim
 * reveals one stamp and stores its Animation for IsStagePlaying. IsDone holds until both stamp
 * textures are enabled.
 */
using UnityEngine;
namespace com.quaretra.superstar.app.view
{
    public class ResultScore : View, IWaitable
    {
        public UICache                  Top;
        public ResultScoreStar[]        TopStars;
        
        public UICache                  Center;
        public UILabel                  CenterHeader;
        public UILabel                  CenterScore;
        
        public UICache                  Bottom;
        public UICache                  BottomClearedBase;
        public UITexture                BottomCleared;
        public UICache                  BottomFailedBase;
        public UITexture                BottomFailed;
        
        public UnityEngine.AnimationClip[] StarAnim;
        
        private UnityEngine.Animation CurrentAnim;
        
        /// <summary>
        /// False until StageAnim has chosen an Animation.
        /// </summary>
        public bool IsStagePlaying
        {
            get { return (CurrentAnim != null) ? CurrentAnim.isPlaying : false; }
        }
        
        public int StarCount
        {
            get { return (null != TopStars) ? TopStars.Length : 0; }
        }
        
        public void Init(string headerText, WWWFile.DownloadPath clearedPath, WWWFile.DownloadPath failedPath)
        {
            CenterHeader.text   = headerText;
            CenterScore.text    = "0";
            
            BottomCleared.SetTexture((TexturePath)clearedPath, true);
            BottomClearedBase.gameObject.SetActive(false);
            
            BottomFailed.SetTexture((TexturePath)failedPath, true);
            BottomFailedBase.gameObject.SetActive(false);
            
            HideStars();
        }
        
        public void Refresh(Params p)
        {
            ShowStars();
            
            // Counts 1 to 3 pick StarAnim[count - 1]; any other count keeps Top's current clip.
            switch(p.starCount)
            {
            case 1: Top.ChangeAnimByClip(StarAnim[0]); break;
            case 2: Top.ChangeAnimByClip(StarAnim[1]); break;
            case 3: Top.ChangeAnimByClip(StarAnim[2]); break;
            }
            
            // p.text must hold at least TopStars.Length entries. Star i is lit when i < starCount,
            // so starCount 2 lights stars 0 and 1.
            for(int i=0; i<TopStars.Length; i++)
                TopStars[i].Refresh(i < p.starCount, p.difficult, p.text[i]);
            
            // Sample, from Unity's Animation, applies the current frame immediately after playback
            // starts.
            Top.animation.ForcePlay(true);
            Top.animation.Sample();
        }
        
        private void HideStars()
        {
            for(int i=0; i<TopStars.Length; i++) TopStars[i].gameObject.SetActive(false);
        }
        
        public void ShowStars()
        {
            for(int i=0; i<TopStars.Length; i++) TopStars[i].gameObject.SetActive(true);
        }
        
        public void SetScoreActive(bool isActive)
        {
            CenterScore.gameObject.SetActive(isActive);
        }
        
        /// <summary>
        /// Below full progress the shown value is the total scaled and truncated, e.g. 12345 at 0.5
        /// is 6172.5, shown as 6172. At progress 1 or more the exact total is shown.
        /// </summary>
        public void SetScore(int totalScore, float progress = 1)
        {
            if(progress < 1.0f)
            {
                int value = (int)((float)totalScore * progress);
                CenterScore.text = value.ToCommaSeparatedString();
            }
            else
            {
                CenterScore.text = totalScore.ToCommaSeparatedString();
            }
        }
        
        public void StageAnim(bool isSucceed)
        {
            if(true == isSucceed)
            {
                BottomClearedBase.gameObject.SetActive(true);
                CurrentAnim = BottomClearedBase.animation;
            }
            else
            {
                BottomFailedBase.gameObject.SetActive(true);
                CurrentAnim = BottomFailedBase.animation;
            }
        }
        
        /// <summary>
        /// Returns null for an out-of-range index instead of throwing.
        /// </summary>
        public UICache GetStarBase(int index)
        {
            if(0 <= index && index < TopStars.Length)
                return TopStars[index].StarBase;
            
            return null;
        }
        
        #region IWaitable
        public bool IsDone
        {
            get
            {
                // While the object is alive and active, it counts as done only once both stamp
                // textures are enabled. A destroyed or inactive object counts as done.
                if(true == this && null != gameObject && true == gameObject.activeSelf)
                {
                    if(false == BottomCleared.enabled)      return false;
                    if(false == BottomFailed.enabled)       return false;
                }
                return true;
            }
        }
        #endregion
        
        public class Params
        {
            public int starCount;
            public int difficult;
            public string[] text;
        }
    }
}
