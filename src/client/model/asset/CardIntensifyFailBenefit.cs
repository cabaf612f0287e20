using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 카드 강화 실패 특전.
    /// </summary>
    public class CardIntensifyFailBenefit : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public CardIntensifyFailBenefit() { }

        /// <summary>
        /// Item given as compensation when an upgrade fails.
        /// </summary>
        public ItemCategory itemCategory { get; set; }

        /// <summary>
        /// Amount of itemCategory that is granted.
        /// </summary>
        public int quantity { get; set; }
    }
}
