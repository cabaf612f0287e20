using Newtonsoft.Json;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 불량 닉네임 자료형.
    /// </summary>
    public class BadNicknameData : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public BadNicknameData() { }


        /// <summary>
        /// 필터.
        /// </summary>
        public bool wordFilter { get; set; }

        /// <summary>
        /// 키워드.
        /// </summary>
        public string keyword { get; set; }

        /// <summary>
        /// 엄격한 필터링 여부.
        /// </summary>
        [JsonProperty("isStrict")]
        public bool strict { get; set; }
    }
}
