// Stand-in for the Unity engine (UnityEngine): WWW, a real download of file:// and http(s):// on a background task
using System;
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
		volatile bool done;
		long received, total = -1;
		byte[] data;
		string err;

		public WWW(string url) { Task.Run(() => Run(url)); }

		async Task Run(string url)
		{
			try
			{
				var uri = new Uri(url);
				if (uri.IsFile)
				{
					if (!File.Exists(uri.LocalPath)) { err = "Couldn't open file " + uri.LocalPath; return; }
					data = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token);
					return;
				}
				using (var resp = await http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
				{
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
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text
		{
			get
			{
				var d = bytes;
				int skip = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(d, skip, d.Length - skip);
			}
		}
		public void Dispose() { if (!done) cancel.Cancel(); }
	}
}
