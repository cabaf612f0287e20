namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// RP 이벤트 상점 에셋.
    /// </summary>
    public class RhythmPointStoreData : IOrderedStoreRealMoneyAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public RhythmPointStoreData() { }

        /// <summary>
        /// This store has no small image, unlike BeginnerStoreData.
        /// </summary>
        public string productImage { get; set; }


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
    }
}
