using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 카드 상점 에셋 자료형.
    /// </summary>
    public class CardStoreData : IOrderedStoreGameMoneyAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public CardStoreData() { }


        /// <summary>
        /// 지급.
        /// </summary>
        public ItemCategory paymentCategory { get; set; }

        /// <summary>
        /// Only a single image size exists here, unlike the inventory expansion store.
        /// </summary>
        public string productImage { get; set; }
    }
}
