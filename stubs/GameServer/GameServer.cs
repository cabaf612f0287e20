// Stand-in for the game server: answers the client's JSON protocol (Request {class, method, params} POSTed to any
// path, Response {code, result, invoke} back) from a state kept in memory, and serves under /cdn/ the asset tables of
// data/ (encrypted with the client's CipherSimple), charts made from the music table, and blank images and sounds.
// Listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model.protocol;
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
	public sealed partial class GameServer
	{
		/// <summary>A negative protocol code; thrown by a handler, sent back as the Response code.</summary>
		sealed class Fail : Exception { public readonly int Code; public Fail(int code) : base("code " + code) { Code = code; } }

		/// <summary>One protocol call: its params, the account it carries (after the token check) and the invokes to send.</summary>
		sealed class Call
		{
			public JArray P; public Acc U; public readonly List<Invoke> Invokes = new List<Invoke>();
			public long L(int i) { return P[i].Value<long>(); }
			public int I(int i) { return P[i].Value<int>(); }
			public short S(int i) { return P[i].Value<short>(); }
			public string Str(int i) { return i < P.Count ? P[i].Value<string>() : null; }
			public bool B(int i) { return P[i].Value<bool>(); }
		}
		delegate object Handler(Call c);

		// tokenAt: index of the access token in params (the user's objectID is params[0]); -1 = no session needed.
		readonly Dictionary<string, (Handler h, int tokenAt)> api = new Dictionary<string, (Handler, int)>();
		void On(string clazz, string method, Handler h, int tokenAt = 1) { api[clazz + "." + method] = (h, tokenAt); }

		readonly string dataDir;
		readonly object gate = new object();
		readonly Dictionary<string, JArray> tables = new Dictionary<string, JArray>();
		HttpListener listener;
		public int Port { get; private set; }
		string Cdn { get { return "http://127.0.0.1:" + Port + "/cdn/"; } }

		public GameServer(string dataDir)
		{
			this.dataDir = dataDir;
			RegisterAccount(); RegisterGame(); RegisterLeague(); RegisterFandom(); RegisterStore();
		}

		/// <summary>Starts listening on 127.0.0.1:port (0 = a free port) and returns the port.</summary>
		public int Start(int port = 0)
		{
			for (int tries = 0; ; tries++)
			{
				int p = port != 0 ? port : FreePort();
				var l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try { l.Start(); }
				catch (HttpListenerException) when (port == 0 && tries < 5) { l.Close(); continue; }
				listener = l; Port = p;
				break;
			}
			Task.Run(Loop);
			return Port;
		}

		public void Stop()
		{
			var l = listener; listener = null;
			if (l != null) l.Close();
		}

		static int FreePort()
		{
			var t = new TcpListener(IPAddress.Loopback, 0);
			t.Start(); int p = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop();
			return p;
		}

		async Task Loop()
		{
			var l = listener;
			while (l != null && l.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await l.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Serve(ctx));
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			try
			{
				byte[] body;
				if (ctx.Request.HttpMethod == "POST")
				{
					string text;
					using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) text = r.ReadToEnd();
					body = Encoding.UTF8.GetBytes(Answer(text, ctx.Request.Headers["X-Asset-Version"]));
					ctx.Response.ContentType = "application/json";
				}
				else
				{
					body = File(ctx.Request.Url.AbsolutePath);
					Console.WriteLine("GET {0} {1}", ctx.Request.Url.AbsolutePath, body == null ? 404 : 200);
				}
				if (body == null) ctx.Response.StatusCode = 404;
				else ctx.Response.OutputStream.Write(body, 0, body.Length);
			}
			catch (Exception e) { Console.Error.WriteLine(e); ctx.Response.StatusCode = 500; }
			finally { try { ctx.Response.Close(); } catch (Exception) { } }
		}

		/// <summary>
		/// One protocol round: the JSON Request text in, the JSON Response text out. A client sending an asset version
		/// other than the server's (requests that don't ignore asset updates) gets -2002, asset data updated.
		/// </summary>
		string Answer(string text, string assetVersion)
		{
			var req = JObject.Parse(text);
			var call = new Call { P = req["params"] as JArray ?? new JArray() };
			var resp = new Response();
			lock (gate)
			{
				try
				{
					(Handler h, int tokenAt) entry;
					if (!api.TryGetValue((string)req["class"] + "." + (string)req["method"], out entry)) throw new Fail(-1000);
					if (assetVersion != null && assetVersion != AssetVersion.ToString()) throw new Fail(-2002);
					if (entry.tokenAt >= 0)
					{
						int at = entry.tokenAt < call.P.Count ? entry.tokenAt : call.P.Count - 1;
						Acc acc;
						if (call.P.Count == 0 || call.P[0].Type != JTokenType.Integer || !accounts.TryGetValue(call.L(0), out acc)
							|| acc.token == null || acc.token != call.Str(at)) throw new Fail(-3000);
						call.U = acc;
					}
					resp.result = entry.h(call);
				}
				catch (Fail f) { resp.code = f.Code; resp.result = null; }
				catch (Exception e) // params of the wrong kind or count
				{
					Console.Error.WriteLine(e.Message); resp.code = -1001; resp.result = null;
				}
				if (call.Invokes.Count > 0) resp.invoke = call.Invokes.ToArray();
				Console.WriteLine("{0}.{1} {2}", req["class"], req["method"], resp.code);
				return JsonConvert.SerializeObject(resp);
			}
		}

		// ASSETS =============================================================

		/// <summary>A table of data/ as rows; data/NAME.json.</summary>
		JArray Table(string name)
		{
			lock (tables)
			{
				JArray t;
				if (!tables.TryGetValue(name, out t))
				{
					string path = Path.Combine(dataDir, name + ".json");
					tables[name] = t = System.IO.File.Exists(path) ? JArray.Parse(System.IO.File.ReadAllText(path)) : new JArray();
				}
				return t;
			}
		}
		JObject Row(string table, int code) { return Table(table).OfType<JObject>().FirstOrDefault(r => (int)r["code"] == code); }
		JObject Need(string table, int code) { var r = Row(table, code); if (r == null) throw new Fail(-1001); return r; }
		int Cfg(GameConfig key, int def)
		{
			var r = Row("GameConfigData", (int)key);
			return r != null && r["integerValue"] != null && r["integerValue"].Type == JTokenType.Integer ? (int)r["integerValue"] : def;
		}

		/// <summary>The asset tables the client opens: every data/*.json but the server's own settings and the news feed.</summary>
		object AssetContext()
		{
			var context = new Dictionary<string, object>();
			foreach (var f in Directory.GetFiles(dataDir, "*.json").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal))
				if (f != "server" && f != "NewsData") context[f] = new { file = Cdn + "data/" + f + ".bin", version = AssetVersion };
			return new { version = AssetVersion, context };
		}
		int AssetVersion { get { return Settings.Value<int?>("assetVersion") ?? 1; } }
		/// <summary>The server's own settings, data/server.json: assetVersion, cbtCodes, coupons, notices.</summary>
		JObject Settings
		{
			get
			{
				var p = Path.Combine(dataDir, "server.json");
				return settings ?? (settings = System.IO.File.Exists(p) ? JObject.Parse(System.IO.File.ReadAllText(p)) : new JObject());
			}
		}
		JObject settings;

		/// <summary>GET: tables as CipherSimple-encrypted JSON (URLs in them pointing here), charts from the music rows,
		/// anything else a blank file.</summary>
		byte[] File(string path)
		{
			if (!path.StartsWith("/cdn/")) return null;
			string table = null;
			if (path.StartsWith("/cdn/data/") && path.EndsWith(".bin")) table = Path.GetFileNameWithoutExtension(path);
			else if (path.StartsWith("/cdn/ch/v1/news/")) { if (!path.EndsWith(".json")) return Encoding.UTF8.GetBytes(AssetVersion.ToString()); table = "NewsData"; }
			if (table != null)
			{
				if (!System.IO.File.Exists(Path.Combine(dataDir, table + ".json"))) return null;
				string json = Table(table).ToString(Formatting.None).Replace("{cdn}", Cdn);
				return Encoding.UTF8.GetBytes(CipherSimple.encrypt(json));
			}
			if (path.EndsWith(".seq")) return Chart(path);
			return path.EndsWith(".png") ? BlankPng : new byte[16];
		}

		/// <summary>
		/// The chart of the music row whose seqEasy/seqNormal/seqHard is this file, in the plain text the sequencer reads:
		/// as many notes as the row's pattern count of that difficulty, one every eighth at 120 BPM, over the four lanes.
		/// </summary>
		byte[] Chart(string path)
		{
			string url = "{cdn}" + path.Substring("/cdn/".Length);
			foreach (var music in Table("MusicData").OfType<JObject>())
				foreach (var d in new[] { "easy", "normal", "hard" })
					if ((string)music["seq" + char.ToUpperInvariant(d[0]) + d.Substring(1)] == url)
					{
						var chart = new StringBuilder("type t\ntempo 120 480\n");
						for (int i = 0, n = (int?)music[d + "PatternCount"] ?? 0; i < n; i++)
							chart.Append(960 + i * 240).Append(' ').Append(i % 4 * 4).Append(" 0 0 0\n");
						return Encoding.UTF8.GetBytes(chart.ToString());
					}
			return null;
		}

		/// <summary>A transparent PNG, made at run time, as large as the card block the loading copies (85x120).</summary>
		static readonly byte[] BlankPng = MakePng(128, 128);
		static byte[] MakePng(int width, int height)
		{
			var crcTable = Enumerable.Range(0, 256).Select(n => { uint c = (uint)n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; return c; }).ToArray();
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			void Chunk(string type, byte[] data)
			{
				var td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
				uint crc = 0xFFFFFFFF; foreach (var b in td) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
				png.Write(BE((uint)data.Length)); png.Write(td); png.Write(BE(~crc));
			}
			var idat = new MemoryStream();
			using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true)) z.Write(new byte[height * (1 + width * 4)]);
			Chunk("IHDR", BE((uint)width).Concat(BE((uint)height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
			Chunk("IDAT", idat.ToArray());
			Chunk("IEND", new byte[0]);
			return png.ToArray();
		}
		static byte[] BE(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
	}
}
