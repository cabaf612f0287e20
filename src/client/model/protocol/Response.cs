/*
 * Server reply: an int code, an untyped result and an array of Invoke entries. ToString renders
 * the whole reply as indented JSON.
 */
using Newtonsoft.Json;


namespace com.quaretra.superstar.client.model.protocol
{
    /// <summary>
    /// 요청한 원형을 그대로 반환함. 
    /// </summary>
    public class Response
    {
        [JsonProperty("code")] public int code;

        [JsonProperty("result")] public object result;

        [JsonProperty("invoke")] public Invoke[] invoke;

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented).ToString();
        }
    }
}
