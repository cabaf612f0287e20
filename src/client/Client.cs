using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using com.quaretra.superstar.client.model.protocol;

namespace com.quaretra.superstar.client
{
	/// <summary>
	/// The game server client. Requests are POSTed one at a time, in queue order, on a worker task;
	/// their results are handed to the callbacks only from NetworkHandler.updateDispose, which the
	/// frame loop calls (NetworkControl.Update), so callbacks run on the main thread.
	/// </summary>
	public class Client
	{
		public static readonly Client instance = new Client();

		public static string endpoint;
		public static string accessToken;
		public static long? userObjectID;
		public static int sessionID;
		public static int apiVersion = 1;
		public static int assetVersion;
		public static bool IsNewMessage;

		static readonly HttpClient http = new HttpClient();
		static readonly Dictionary<string, Action<object[]>> invokeListeners = new Dictionary<string, Action<object[]>>();
		static Action<NetworkHandler> exceptionHandler;

		public static void registInvokeListener(string method, Action<object[]> listener) { invokeListeners[method] = listener; }
		public static void registExceptionHandler(Action<NetworkHandler> handler) { exceptionHandler += handler; }
		public static void unregistExceptionHandler(Action<NetworkHandler> handler) { exceptionHandler -= handler; }

		/// <summary> The request as sent ({class, method, params}) plus what stays on the client. </summary>
		public class RequestInfo : Request
		{
			[JsonIgnore] public Action<NetworkHandler> callback;
			[JsonIgnore] public bool ignoreAssetUpdate;
		}

		readonly LinkedList<NetworkHandler> queue = new LinkedList<NetworkHandler>();
		NetworkHandler current;

		public bool isPaused { get; private set; }
		public void pause(bool paused) { isPaused = paused; }

		public NetworkHandler request(Action<NetworkHandler> callback, bool ignoreAssetUpdate, string clazz, string method, params object[] paramz)
		{
			var handle = new NetworkHandler(new RequestInfo { callback = callback, ignoreAssetUpdate = ignoreAssetUpdate, clazz = clazz, method = method, paramz = paramz });
			queue.AddLast(handle);
			return handle;
		}

		public NetworkHandler requestFront(Action<NetworkHandler> callback, bool ignoreAssetUpdate, string clazz, string method, params object[] paramz)
		{
			var handle = request(callback, ignoreAssetUpdate, clazz, method, paramz);
			queue.RemoveLast();
			queue.AddFirst(handle);
			return handle;
		}

		/// <summary> Sends a failed request again, ahead of everything queued. </summary>
		public void requestRetry(NetworkHandler handle)
		{
			handle.status = NetworkHandler.STATUS.Waiting;
			handle.code = 0;
			handle.response = null;
			handle.httpErrorStatus = null;
			queue.AddFirst(handle);
		}

		/// <summary> Drops what is queued and cancels what runs (its callback then sees isCanceled). </summary>
		public void stopAll()
		{
			queue.Clear();
			if (current != null) current.cancel();
		}

		void update()
		{
			if (current != null)
			{
				var h = current;
				if (h.status == NetworkHandler.STATUS.Sending)
				{
					if (!h.task.IsCompleted)
					{
						if (h.timeout <= 0f || h.watch.Elapsed.TotalSeconds < h.timeout) return;
						h.cts.Cancel();
						h.fail(NetworkHandler.STATUS.FailedTimeout, -32002);
					}
					else if (h.task.Result.Item2 != null)
					{
						h.httpErrorStatus = h.task.Result.Item2;
						h.fail(NetworkHandler.STATUS.FailedHttp, -32003);
					}
					else
					{
						h.response = h.task.Result.Item1;
						if (h.response.code >= 0) { h.code = h.response.code; h.status = NetworkHandler.STATUS.Succeed; }
						else h.fail(NetworkHandler.STATUS.Failed, h.response.code);
					}
				}
				// failures are held back while updateDisposeEnabled is off (in game)
				if (h.isFailed && !NetworkHandler.updateDisposeEnabled) return;
				current = null;
				h.dispose();
			}
			while (current == null && !isPaused && queue.Count > 0)
			{
				var h = queue.First.Value;
				queue.RemoveFirst();
				if (h.isCanceled) { h.dispose(); continue; }
				current = h;
				h.status = NetworkHandler.STATUS.Sending;
				h.cts = new CancellationTokenSource();
				h.watch = Stopwatch.StartNew();
				string url = endpoint, json = JsonConvert.SerializeObject(h.request);
				string asset = h.request.ignoreAssetUpdate ? null : assetVersion.ToString();
				var token = h.cts.Token;
				h.task = Task.Run(() => post(url, json, asset, token));
			}
		}

		/// <summary>
		/// Worker side: the reply body as a Response, or the HTTP error. The server learns the
		/// client's api version, and its asset version unless the request ignores asset updates.
		/// </summary>
		static async Task<(Response, string)> post(string url, string json, string asset, CancellationToken token)
		{
			try
			{
				var message = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
				message.Headers.Add("X-Api-Version", apiVersion.ToString());
				if (asset != null) message.Headers.Add("X-Asset-Version", asset);
				using (var reply = await http.SendAsync(message, token))
				{
					if (!reply.IsSuccessStatusCode) return (null, (int)reply.StatusCode + " " + reply.ReasonPhrase);
					var response = JsonConvert.DeserializeObject<Response>(await reply.Content.ReadAsStringAsync(token));
					return (response, response == null ? "empty reply" : null);
				}
			}
			catch (Exception e) { return (null, e.Message); }
		}

		public class NetworkHandler
		{
			public enum STATUS { Waiting, Sending, Succeed, Canceled, Failed, FailedHttp, FailedTimeout }

			/// <summary> Code of the last failure, for ApiExceptControl.Except(0). </summary>
			public static int lastErrorCode;
			/// <summary> While false (in game), failed requests are held and the queue waits. </summary>
			public static bool updateDisposeEnabled = true;

			/// <summary> Called once per frame: finishes the running request and starts the next. </summary>
			public static void updateDispose() { instance.update(); }

			public STATUS status { get; internal set; }
			/// <summary> The server's code; on failure negative: -32003 HTTP error, -32002 time-out. </summary>
			public int code { get; internal set; }
			public string httpErrorStatus { get; internal set; }
			public RequestInfo request { get; private set; }
			public Response response { get; internal set; }
			public int externalOptionFlag { get; private set; }

			public bool isSucceed { get { return status == STATUS.Succeed; } }
			public bool isCanceled { get { return status == STATUS.Canceled; } }
			public bool isFailed { get { return status >= STATUS.Failed; } }

			internal float timeout;
			internal Stopwatch watch;
			internal CancellationTokenSource cts;
			internal Task<(Response, string)> task;

			internal NetworkHandler(RequestInfo request) { this.request = request; }

			/// <summary> Time-out in seconds (0 or less: none); the second value (-1 in every caller) is not used. </summary>
			public NetworkHandler setTimer(float timeout, float unused = -1f)
			{
				this.timeout = timeout;
				return this;
			}

			public NetworkHandler setExternalOption(int flag)
			{
				externalOptionFlag = flag;
				return this;
			}

			/// <summary> A waiting or running request stops; its callback is still called, with isCanceled. </summary>
			public void cancel()
			{
				if (status > STATUS.Sending) return;
				status = STATUS.Canceled;
				if (cts != null) cts.Cancel();
			}

			internal void fail(STATUS failed, int errorCode)
			{
				status = failed;
				code = lastErrorCode = errorCode;
			}

			/// <summary> Runs the server's invokes, then hands a failure to the exception handler (if any) or the callback. </summary>
			internal void dispose()
			{
				if (response != null && response.invoke != null)
					foreach (var i in response.invoke)
					{
						Action<object[]> listener;
						if (invokeListeners.TryGetValue(i.method, out listener)) listener(i.paramz);
					}
				if (isFailed && exceptionHandler != null) exceptionHandler(this);
				else if (request.callback != null) request.callback(this);
			}

			public override string ToString()
			{
				return string.Format("{0}.{1} {2} code={3} http={4}", request.clazz, request.method, status, code, httpErrorStatus);
			}
		}
	}
}
