using com.quaretra.superstar.client.itf;
using Newtonsoft.Json;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 카드 에셋 자료형.
    /// </summary>
    public class CardData : IAsset, ITiming
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public CardData() { }


        /// <summary>
        /// 테마.
        /// </summary>
        public short theme { get; set; }

        /// <summary>
        /// 카드 작은 이미지.
        /// </summary>
        public string cardImageSmall { get; set; }

        /// <summary>
        /// 카드 큰 이미지.
        /// </summary>
        public string cardImageLarge { get; set; }

        /// <summary>
        /// 그룹 고유번호 값.
        /// </summary>
        [JsonProperty("groupID")]
        public short group { get; set; }

        /// <summary>
        /// 아티스트 고유번호 값.
        /// </summary>
        [JsonProperty("artistID")]
        public short artist { get; set; }

        /// <summary>
        /// 타이틀 판매시작.
        /// </summary>
        [JsonProperty("sellStartAt")]
        public System.Nullable<long> timeStartAt { get; set; }

        /// <summary>
        /// 타이틀 판매 종료 시간.
        /// </summary>
        [JsonProperty("sellEndAt")]
        public System.Nullable<long> timeEndAt { get; set; }
    }
}
