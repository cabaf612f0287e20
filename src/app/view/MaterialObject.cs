/*
 * Draws one enhancement material slot in one of three states: a material card with score and
 * energy, an empty slot, or nothing. Refresh hides every part first, then enables the parts for
 * the chosen state.
 */
namespace com.quaretra.superstar.app.view
{
    public class MaterialObject : View
    {
        public UICache Empty;       // 레이팅 카드 빈 슬롯
        public UICache Slot;        // 일반 빈 슬롯
        
        public UICache ScoreBase;   // 점수 배경
        public UILabel ScoreText;   // 점수 텍스트
        
        public UICache EnergyBase;  // 에너지 배경
        public UILabel EnergyText;  // 에너지 텍스트
        
        public CardObject Card;
        
        void Awake()
        {
            // Registers Card with the View base under the "card" key.
            AddView("card", Card);
        }
        
        public void Refresh(Params p)
        {
            Card.gameObject.SetActive(false);
            Slot.gameObject.SetActive(false);
            Empty.gameObject.SetActive(false);
            
            ScoreBase.gameObject.SetActive(false);
            EnergyBase.gameObject.SetActive(false);
            
            // A card takes priority; isMaxLevel and isRCard are read only when cardParam is null.
            if(null != p.cardParam)              // 재료 카드
            {
                Card.gameObject.SetActive(true);
                
                ScoreBase.gameObject.SetActive(true);
                EnergyBase.gameObject.SetActive(true);
                
                Card.Refresh(p.cardParam);
                
                ScoreText.text = p.score.ToString();
                EnergyText.text = p.energy.ToString();
            }
            else if(false == p.isMaxLevel)      // 빈 슬롯
            {
                // Below max level the slot shows, and an R card also gets the Empty overlay. At
                // max level with no card, the whole slot stays hidden.
                Slot.gameObject.SetActive(true);
                if(true == p.isRCard)
                {
                    Empty.gameObject.SetActive(true);
                }
            }
        }
        
        public class Params
        {
            public CardObject.Params cardParam;
            public bool isRCard;
            public bool isMaxLevel;         // 최고 레벨
            
            public int score;
            public int energy;
        }
    }
}
