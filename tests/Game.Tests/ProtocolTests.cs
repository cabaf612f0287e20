using com.quaretra.superstar.client.model.protocol;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void RequestAndResponseUseTheWireNames()
        {
            // class and params are C# keywords, so the members are clazz and paramz and are
            // serialized as "class" and "params".
            var request = new Request { clazz = "Platform", method = "getTimestamp", paramz = new object[] { 1, "a" } };
            JObject sent = JObject.Parse(JsonConvert.SerializeObject(request));
            Assert.Equal("Platform", (string)sent["class"]);
            Assert.Equal("getTimestamp", (string)sent["method"]);
            Assert.Equal(new JArray(1, "a"), sent["params"]);

            var response = JsonConvert.DeserializeObject<Response>(
                "{\"code\":-2003,\"result\":{\"t\":5},\"invoke\":[{\"method\":\"notice\",\"params\":[\"x\"]}]}");
            Assert.Equal(-2003, response.code);
            // result stays an untyped JObject, so callers cast the fields they need.
            Assert.Equal(5, (int)((JObject)response.result)["t"]);
            Assert.Equal("notice", response.invoke[0].method);
            Assert.Equal("x", response.invoke[0].paramz[0]);
        }
    }
}
