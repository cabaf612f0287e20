using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 팬덤 포인트 상점 에셋 자료형.
    /// </summary>
    public class FandomStoreData : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public FandomStoreData() { }


        /// <summary>
        /// 지급.
        /// </summary>
        public ItemCategory paymentCategory { get; set; }

        /// <summary>
        /// 프로덕트 이미지.
        /// </summary>
        public string productImage { get; set; }

        /// <summary>
        /// 구독 상품 필요 수량.
        /// </summary>
        public int price { get; set; }

        /// <summary>
        /// 수량.
        /// </summary>
        public int quantity { get; set; }

        /// <summary>
        /// 보너스 수량.
        /// </summary>
        public int bonusQuantity { get; set; }

        /// <summary>
        /// 필요한 팬덤 레벨.
        /// </summary>
        public int levelLimit { get; set; }
    }
}
