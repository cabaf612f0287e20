using com.quaretra.superstar.client.itf;
using Newtonsoft.Json;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 뉴스 데이터.
    /// </summary>
    public class NewsData : IAsset, ISorted, ITiming
    {
        /// <summary>
        /// Parameterless constructor, needed so the object can be built on load.
        /// </summary>
        public NewsData() { }


        /// <summary>
        /// 오름차순 인덱스.
        /// </summary>
        [JsonProperty("orderIndex")]
        public short index { get; set; }

        /// <summary>
        /// 이미지 URL.
        /// </summary>
        public string image { get; set; }

        /// <summary>
        /// 공지사항 페이지 URL.
        /// </summary>
        public string uri { get; set; }

        /// <summary>
        /// 시작 시간.
        /// </summary>
        [JsonProperty("startAt")]
        public System.Nullable<long> timeStartAt { get; set; }

        /// <summary>
        /// 종료 시간.
        /// </summary>
        [JsonProperty("endAt")]
        public System.Nullable<long> timeEndAt { get; set; }
    }
}
