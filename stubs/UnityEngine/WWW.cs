// Stand-in for the Unity engine (UnityEngine): WWW, a real download of file:// and http(s):// on a background task
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task task;
		volatile bool done;
		long received, total = -1;
		byte[] data;
		string err;
		Dictionary<string, string> headers = new Dictionary<string, string>();

		public string url { get; private set; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			task = Task.Run(() => Run(postData, headers));
		}

		async Task Run(byte[] postData, Dictionary<string, string> reqHeaders)
		{
			try
			{
				var uri = new Uri(url);
				if (uri.IsFile)
				{
					if (!File.Exists(uri.LocalPath)) { err = "Couldn't open file " + uri.LocalPath; return; }
					data = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token);
					received = total = data.Length;
					return;
				}
				var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (reqHeaders != null)
					foreach (var h in reqHeaders)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (var resp = await http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
				{
					var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					hs["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
					foreach (var h in resp.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in resp.Content.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					headers = hs;
					total = resp.Content.Headers.ContentLength ?? -1;
					var ms = new MemoryStream();
					using (var s = await resp.Content.ReadAsStreamAsync(cancel.Token))
					{
						var buf = new byte[81920]; int n;
						while ((n = await s.ReadAsync(buf, 0, buf.Length, cancel.Token)) > 0) { ms.Write(buf, 0, n); Interlocked.Add(ref received, n); }
					}
					data = ms.ToArray();
					if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e) { err = e is OperationCanceledException ? "Aborted" : e.Message; }
			finally { done = true; }
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? err : null; } }
		public float progress
		{
			get
			{
				if (done) return 1f;
				long t = Interlocked.Read(ref total);
				return t > 0 ? Math.Min(0.99f, (float)Interlocked.Read(ref received) / t) : 0f;
			}
		}
		public float uploadProgress { get { return done ? 1f : 0f; } }
		public int bytesDownloaded { get { return (int)Interlocked.Read(ref received); } }
		public byte[] bytes { get { return done ? data ?? new byte[0] : new byte[0]; } }
		public string text
		{
			get
			{
				var d = bytes;
				int skip = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(d, skip, d.Length - skip);
			}
		}
		public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }
		public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
		public void Dispose() { if (!done) cancel.Cancel(); }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
	}

	public class WWWForm
	{
		readonly List<string> fields = new List<string>();
		public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
		public void AddField(string fieldName, string value) { fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
	}
}
