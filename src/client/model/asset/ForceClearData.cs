namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 강제 클리어 에셋 자료형.
    /// </summary>
    public class ForceClearData : IAsset
    {

        /// <summary>
        /// 프로덕트 이미지.
        /// </summary>
        public string productImage;

        /// <summary>
        /// iOS, AOS - 마켓 상품 식별.
        /// </summary>
        public string productCode;

        /// <summary>
        /// 로컬화 키.
        /// </summary>
        public int productName;

        /// <summary>
        /// 로컬화 키-IAP 1.
        /// </summary>
        public int productNameForIap1;

        /// <summary>
        /// 로컬화 키-IAP 2.
        /// </summary>
        public int productNameForIap2;

        /// <summary>
        /// 플랫폼.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("device")]
        public int targetChannel;

        /// <summary>
        /// 가격.
        /// </summary>
        public int price;
    }
}
