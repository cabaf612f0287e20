using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class ClientTests
    {
        // Answers one POST on a free loopback port with the given status and body; the task gives the posted body.
        static Task<string> Serve(int status, string reply, out HttpListener listener)
        {
            // Binding port 0 lets the OS pick a free loopback port; the probe is stopped at once
            // so HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var l = listener = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/api/");
            l.Start();
            // Client.endpoint is static, so the most recent Serve decides where every later
            // request goes.
            Client.endpoint = "http://127.0.0.1:" + port + "/api/";
            return Task.Run(async () =>
            {
                var c = await l.GetContextAsync();
                // The request body is read before replying, so the task's result is the JSON the
                // client posted.
                string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                c.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(reply);
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                c.Response.Close();
                return body;
            });
        }

        // The frame loop: NetworkControl.Update calls updateDispose once per frame.
        static void Pump(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            // The 10-second cap ends the wait if no reply arrives, and the test then fails at its
            // assertions instead of hanging.
            while (!done() && watch.Elapsed.TotalSeconds < 10) { Client.NetworkHandler.updateDispose(); Thread.Sleep(5); }
        }

        [Fact]
        public async Task GetTimestampCallsBackWithTheServersValue()
        {
            var posted = Serve(200, "{\"code\":0,\"result\":1700000000123}", out var listener);
            long timestamp = 0;
            Client.NetworkHandler got = null;
            int callbackThread = -1;
            Platform.getTimestamp((handle, ts) => { got = handle; timestamp = ts; callbackThread = Environment.CurrentManagedThreadId; });
            Pump(() => got != null);
            listener.Stop();

            Assert.True(got.isSucceed);
            Assert.Equal(1700000000123L, timestamp);
            // The callback must run on the pumping thread, from updateDispose, not on the
            // download's background task.
            Assert.Equal(Environment.CurrentManagedThreadId, callbackThread);
            var sent = JObject.Parse(await posted);
            Assert.Equal("Platform", (string)sent["class"]);
            Assert.Equal("getTimestamp", (string)sent["method"]);
        }

        [Fact]
        public void HttpFailureReachesTheExceptionHandler()
        {
            // The posted body is not needed here, only the 503 status.
            Serve(503, "", out var listener);
            Client.NetworkHandler excepted = null;
            bool called = false;
            Action<Client.NetworkHandler> handler = h => excepted = h;
            // The handler is registered statically, so it is removed before the asserts and does
            // not outlive this test.
            Client.registExceptionHandler(handler);
            Platform.getTimestamp((handle, ts) => called = true);
            Pump(() => excepted != null);
            Client.unregistExceptionHandler(handler);
            listener.Stop();

            Assert.False(called);
            Assert.True(excepted.isFailed);
            Assert.Equal(Client.NetworkHandler.STATUS.FailedHttp, excepted.status);
            Assert.Equal(-32003, excepted.code);
            // The stub WWW reports a failed status as the code, a space and the reason phrase,
            // e.g. "503 Service Unavailable"; only the code is checked.
            Assert.StartsWith("503", excepted.httpErrorStatus);
        }
    }
}
