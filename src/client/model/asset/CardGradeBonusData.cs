namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 카드 등급 보너스 에셋 자료형.
    /// </summary>
    public class CardGradeBonusData : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public CardGradeBonusData() { }


        /// <summary>
        /// 능력치.
        /// </summary>
        public int abilityValue { get; set; }

        /// <summary>
        /// 배율 상승 값을 얻기 위해(0.1씩 증가).
        /// </summary>
        public float gradeValue { get; set; }

        /// <summary>
        /// 고정된 최소가 아닌 유동적으로 계산.
        /// </summary>
        public System.Nullable<float> minGradeValue { get; set; }

        /// <summary>
        /// 고정된 최대가 아닌 유동적으로 계산.
        /// </summary>
        public System.Nullable<float> maxGradeValue { get; set; }
    }
}
