using Newtonsoft.Json;


namespace com.quaretra.superstar.client.model.protocol
{
    /// <summary>
    /// 요청 정보.
    /// </summary>
    public class Request
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public Request() { }


        /// <summary>
        /// 요청할 클래스.
        /// </summary>
        [JsonProperty("class")] public string clazz { get; set; }

        /// <summary>
        /// 요청할 메서드.
        /// </summary>
        [JsonProperty("method")] public string method { get; set; }

        /// <summary>
        /// 파라미터.
        /// </summary>
        [JsonProperty("params")] public object[] paramz { get; set; }
    }
}
