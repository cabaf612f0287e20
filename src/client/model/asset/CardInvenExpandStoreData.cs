using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 카드 보관함 확장 상점 에셋 자료형.
    /// </summary>
    public class CardInvenExpandStoreData : IOrderedStoreGameMoneyAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public CardInvenExpandStoreData() { }


        /// <summary>
        /// 확장 카운트(특전).
        /// </summary>
        public int currentExpandCount { get; set; }

        /// <summary>
        /// 지급.
        /// </summary>
        public ItemCategory paymentCategory { get; set; }

        /// <summary>
        /// Large and small images used for the product.
        /// </summary>
        public string productImage { get; set; }
        public string productSmallImage { get; set; }
    }
}
