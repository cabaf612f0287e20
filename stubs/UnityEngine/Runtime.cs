// Stand-in for the Unity engine (UnityEngine): Debug, Time, Application, PlayerPrefs, Resources, Screen, Input, SystemInfo
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true in this stub; in Unity it is false in a release build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		static void Write(LogType type, object message, string stack)
		{
			var s = message == null ? "Null" : message.ToString();
			var w = type == LogType.Log ? Console.Out : Console.Error;
			lock (w) w.WriteLine(type == LogType.Log ? s : type == LogType.Exception ? s + "\n" + stack : type + ": " + s);
			Application.Report(s, stack ?? "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace); }
	}

	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		internal static void Advance(float dt)
		{
			deltaTime = dt; time += dt; frameCount++;
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		[ThreadStatic] static bool reporting;
		internal static void Report(string condition, string stack, LogType type)
		{
			var h = logMessageReceived;
			if (h == null || reporting) return;
			reporting = true;
			try { h(condition, stack, type); } catch (Exception e) { Console.Error.WriteLine(e); } finally { reporting = false; }
		}

		static string Root { get { return EngineHost.dataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin"); } }
		public static string persistentDataPath { get { return Path.Combine(Root, "persistent"); } }
		public static string temporaryCachePath { get { return Path.Combine(Root, "cache"); } }
		public static string streamingAssetsPath { get { return EngineHost.streamingAssetsPath ?? Path.Combine(Root, "StreamingAssets"); } }
		/// <summary>
		/// These values are fixed in this stub, whereas Unity reports the platform, language and
		/// reachability of the device it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Korean; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static bool isPlaying { get { return true; } }

		public static void Quit() { EngineHost.QuitRequested = true; }
		/// <summary>
		/// This stub only logs the URL, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		// scenes are not written: a level is loaded at the end of the frame by the host's EngineHost.LevelLoader
		public static void LoadLevel(string name) { EngineHost.LoadLevel(name, false); }
		public static void LoadLevel(int index) { EngineHost.LoadLevel(index.ToString(), false); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.LoadLevel(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineHost.LoadLevel(name, true); }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done = true;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, JsonElement> P
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				return prefs;
			}
		}
		static void Put(string key, object v) { P[key] = JsonSerializer.SerializeToElement(v); }
		public static void SetInt(string key, int value) { Put(key, value); }
		public static void SetFloat(string key, float value) { Put(key, value); }
		public static void SetString(string key, string value) { Put(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return P.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out var i) ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return P.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return P.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue; }
		public static bool HasKey(string key) { return P.ContainsKey(key); }
		public static void DeleteKey(string key) { P.Remove(key); }
		public static void DeleteAll() { P.Clear(); }
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(P));
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		static string FindFile(string path)
		{
			if (EngineHost.resourcesPath == null) return null;
			var full = Path.Combine(EngineHost.resourcesPath, path);
			var dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			var files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (var f in files) if (!f.EndsWith(".meta")) return f;
			return null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			// Any GameObject path gives an empty, cached object in this stub, even when no file
			// exists there, whereas Unity returns null for an asset it cannot find.
			if (type == typeof(GameObject))
			{
				if (!prefabs.TryGetValue(path, out var go) || !go)
				{
					go = new GameObject(Path.GetFileName(path)) { isAsset = true };
					prefabs[path] = go;
				}
				return go;
			}
			var file = FindFile(path);
			if (file == null) return null;
			if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				var tex = new Texture2D(2, 2) { name = Path.GetFileName(path) };
				tex.LoadImage(File.ReadAllBytes(file));
				return tex;
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			return null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		/// <summary>
		/// The fullscreen argument is ignored in this stub, whereas Unity applies it.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index), "Index out of bounds."); }
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "StandIn Device"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
	}
}
