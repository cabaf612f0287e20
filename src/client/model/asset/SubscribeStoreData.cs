using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 정기구독 에셋 자료형.
    /// </summary>
    public class SubscribeStoreData : IOrderedStoreRealMoneyAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public SubscribeStoreData() { }

        /// <summary>
        /// 상품 이미지.
        /// </summary>
        public string productImage { get; set; }

        /// <summary>
        /// 작은 프로덕트 이미지.
        /// </summary>
        public string productSmallImage { get; set; }

        /// <summary>
        /// iOS, AOS - 마켓 상품 식별.
        /// </summary>
        public string productCode { get; set; }

        /// <summary>
        /// 로컬화 키.
        /// </summary>
        public int productName { get; set; }

        /// <summary>
        /// 로컬화 키-IAP 1.
        /// </summary>
        public int productNameForIap1 { get; set; }

        /// <summary>
        /// 로컬화 키-IAP 2.
        /// </summary>
        public int productNameForIap2 { get; set; }

        /// <summary>
        /// 정기구독 타입.
        /// </summary>
        public SubscribeType subscribeType { get; set; }
    }
}
