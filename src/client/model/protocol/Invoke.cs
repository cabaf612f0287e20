/*
 * A method name plus its arguments; paramz carries the JSON "params" key, because params is a C#
 * keyword.
 */
using Newtonsoft.Json;


namespace com.quaretra.superstar.client.model.protocol
{
    /// <summary>
    /// Notify.
    /// </summary>
    public class Invoke
    {
        [JsonProperty("method")]
        public string method;


        [JsonProperty("params")]
        public object[] paramz;
    }
}
