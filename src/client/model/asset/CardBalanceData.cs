namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 카드 밸런스 에셋 자료형.
    /// </summary>
    public class CardBalanceData : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public CardBalanceData() { }


        /// <summary>
        /// 최소점수.
        /// </summary>
        public short minScore { get; set; }

        /// <summary>
        /// 최대점수.
        /// </summary>
        public short maxScore { get; set; }

        /// <summary>
        /// 최소에너지.
        /// </summary>
        public short minEnergy { get; set; }

        /// <summary>
        /// 최대에너지.
        /// </summary>
        public short maxEnergy { get; set; }
    }
}
