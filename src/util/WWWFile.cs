using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Loader and cache of data, images and sound. A request reads the installed file when its version
/// file matches, otherwise fetches its Location through WWW; a net location is then saved to the
/// file with its version (".ver" beside it). Requests run in the workers of LoadList one at a time
/// (Async ones side by side in SoloList), pumped by Update each frame.
/// </summary>
public static class WWWFile
{
	public enum TYPE { BINARY, TEXT, TEXTURE, Text = TEXT, Texture = TEXTURE }
	public enum ORDER { NONE, NORMAL, IMMEDIATE, Async }
	public enum FileState { None, Wait, Loading, Done }

	public delegate void OnResultCallback(Result ret);

	/// <summary>Where a file comes from: the net (saved once loaded), the app's built-in data, or a plain url.</summary>
	public sealed class Location
	{
		public delegate bool ValidChecker(WWW www);
		public static int BuiltInVersion;
		public static ValidChecker NetDefaultValidChecker;

		public readonly string Url;
		public readonly bool IsNet;
		Location(string url, bool isNet) { Url = url; IsNet = isNet; }

		public static Location CreateNet(string url) { return new Location(url, true); }
		public static Location CreateBuiltIn(string url) { return new Location(url, false); }
		public static Location CreateSimple(string url) { return new Location(url, false); }
		/// <summary>The built-in copy of filePath when the app carries it at that version, else the net url.</summary>
		public static Location CreateAuto(string filePath, string url, string version)
		{
			return IsBuiltInFile(filePath, version) ? CreateBuiltIn(filePath.ToBuiltInUrl()) : CreateNet(url);
		}
	}

	/// <summary>A file to install: its url, the file it is saved to and its version.</summary>
	public sealed class DownloadPath
	{
		public enum STATUS { Download, Installed, Duplicated, InvalidUrl }

		// Files already found installed since the last ClearShared.
		static readonly HashSet<string> Shared = new HashSet<string>();

		readonly string url, filePath, version;
		readonly bool ignoreShared;
		bool? isBuiltIn;

		public DownloadPath(string url, string filePath, string version, bool ignoreShared = false)
		{
			this.url = url; this.filePath = filePath; this.version = version; this.ignoreShared = ignoreShared;
		}

		public string Url() { return url; }
		public string _UnsafeAccess_Url() { return url; }
		public string _UnsafeAccess_FilePath() { return filePath; }
		public string _UnsafeAccess_Version() { return version; }
		public bool _UnsafeAccess_IgnoreShared() { return ignoreShared; }
		public bool _UnsafeAccess_IsBuiltIn() { return (isBuiltIn ?? (isBuiltIn = IsBuiltInFile(filePath, version))).Value; }
		public Location _UnsafeAccess_Locations()
		{
			return _UnsafeAccess_IsBuiltIn() ? Location.CreateBuiltIn(filePath.ToBuiltInUrl()) : Location.CreateNet(url);
		}

		/// <summary>Download when the file is neither listed twice, nor of a rejected url, nor installed at its version.</summary>
		public STATUS CheckStatus(Func<string, bool> urlChecker, HashSet<string> duplicationChecker)
		{
			if (null != duplicationChecker && !duplicationChecker.Add(filePath)) { return STATUS.Duplicated; }
			if (null != urlChecker && !urlChecker(url)) { return STATUS.InvalidUrl; }
			if (!ignoreShared && Shared.Contains(filePath)) { return STATUS.Installed; }
			if (FileExists(filePath, version)) { Shared.Add(filePath); return STATUS.Installed; }
			return STATUS.Download;
		}

		public static void ClearShared() { Shared.Clear(); }

		/// <summary>The url to open the installed file with: the built-in copy or the downloaded file.</summary>
		public static string GetFileInstalledUri(DownloadPath path)
		{
			if (null == path) { return null; }
			return path._UnsafeAccess_IsBuiltIn() ? path.filePath.ToBuiltInUrl() : MakeFileUrl.Rebuild(path.filePath);
		}
	}

	/// <summary>What a request loaded; shared by the requests served from the RAM cache.</summary>
	public sealed class Data
	{
		public string Url { get; internal set; }
		public string FilePath { get; internal set; }
		public string Version { get; internal set; }
		public TYPE Type { get; internal set; }
		public FileState State { get; internal set; }
		public byte[] Bytes { get; internal set; }
		public Texture2D Texture { get; internal set; }
		public string Error { get; internal set; }
		public Exception Except { get; internal set; }
		internal WWW www;
		string utf8;

		public bool IsDone { get { return FileState.Done == State; } }
		public bool IsSucceed { get { return IsDone && null == Error && null == Except; } }
		public float Progress { get { return IsDone ? 1f : (null != www ? www.progress : 0f); } }
		public string Utf8 { get { return utf8 ?? (null == Bytes ? null : utf8 = Encoding.UTF8.GetString(Bytes)); } }
		internal int Weight { get { return null == Bytes ? 0 : Bytes.Length; } }
	}

	/// <summary>One request; Close cancels it if still loading and lets go of its RAM cache entry.</summary>
	public sealed class Result
	{
		public string Key { get; private set; }
		public Data Value { get; private set; }

		internal readonly Location location;
		internal readonly string version;
		internal readonly uint priority;
		internal readonly OnResultCallback callback;
		internal bool isRam, isRamHeld, isClosed;

		internal Result(string key, Data value, Location location, string version, uint priority, OnResultCallback callback)
		{
			Key = key; Value = value; this.location = location; this.version = version; this.priority = priority; this.callback = callback;
		}

		public void Close()
		{
			if (isClosed) { return; }
			isClosed = true;
			if (!Value.IsDone) { Cancel(this); }
			if (isRamHeld) { isRamHeld = false; RamRelease(Key); }
		}
	}

	public sealed class LoadWorker
	{
		public FileState state;
		public LinkedList<Result> list = new LinkedList<Result>();
		internal Result current;
	}

	public static LoadWorker[] LoadList = { new LoadWorker(), new LoadWorker(), new LoadWorker(), new LoadWorker() };
	public static List<Result> SoloList = new List<Result>();
	internal static readonly List<WWWFileWaiting> Waitings = new List<WWWFileWaiting>();

	// FILE ======================================================

	public static string MakeVersionPath(string path) { return path + ".ver"; }

	public static string ReadVersion(string versionPath)
	{
		try { return File.Exists(versionPath) ? File.ReadAllText(versionPath) : null; }
		catch (Exception e) { Debug.LogWarning(e); return null; }
	}

	/// <summary>The file exists and, unless version is null, its version file holds version. checkedFiles remembers hits.</summary>
	public static bool FileExists(string filePath, string version, HashSet<string> checkedFiles = null)
	{
		if (string.IsNullOrEmpty(filePath)) { return false; }
		if (null != checkedFiles && checkedFiles.Contains(filePath)) { return true; }
		bool exists = File.Exists(filePath) && (null == version || version == ReadVersion(MakeVersionPath(filePath)));
		if (exists && null != checkedFiles) { checkedFiles.Add(filePath); }
		return exists;
	}

	public static bool DownloadPathExists(DownloadPath path, HashSet<string> checkedFiles)
	{
		return null != path && FileExists(path._UnsafeAccess_FilePath(), path._UnsafeAccess_Version(), checkedFiles);
	}

	/// <summary>The built-in copy (streaming assets) of a file of the document folder, or null.</summary>
	internal static string BuiltInPath(string filePath)
	{
		// The same folders as AssetControl.PATH_FOLDER_DOCUMENT and PATH_FOLDER_BUILTIN.
		string doc = UnityPath.DocumentPath + "/ss/";
		return (null != filePath && filePath.StartsWith(doc)) ? Application.streamingAssetsPath + "/" + filePath.Substring(doc.Length) : null;
	}

	/// <summary>The app carries the file: its built-in copy exists at version (its version file, else Location.BuiltInVersion).</summary>
	static bool IsBuiltInFile(string filePath, string version)
	{
		string path = BuiltInPath(filePath);
		if (null == path || !File.Exists(path)) { return false; }
		return null == version || version == (ReadVersion(MakeVersionPath(path)) ?? Location.BuiltInVersion.ToString());
	}

	static void Save(string filePath, string version, byte[] bytes)
	{
		string versionPath = MakeVersionPath(filePath);
		Directory.CreateDirectory(Path.GetDirectoryName(filePath));
		// The version is written last, so a broken write never counts as installed.
		if (File.Exists(versionPath)) { File.Delete(versionPath); }
		File.WriteAllBytes(filePath, bytes);
		if (null != version) { File.WriteAllText(versionPath, version); }
	}

	// LOAD ======================================================

	public static Result LoadFrom_File(TYPE type, string filePath, string version, uint priority, ORDER order, OnResultCallback callback)
	{
		return Request(type, filePath, filePath, version, null, priority, order, callback);
	}

	public static Result LoadFrom_Location(TYPE type, Location location, uint priority, ORDER order, OnResultCallback callback)
	{
		return Request(type, location.Url, null, null, location, priority, order, callback);
	}

	public static Result LoadFrom_File_or_Location(TYPE type, string filePath, string version, Location location, uint priority, ORDER order, OnResultCallback callback)
	{
		return Request(type, filePath, filePath, version, location, priority, order, callback);
	}

	/// <summary>Served from the RAM cache when it holds filePath at version; the result is kept there until closed.</summary>
	public static Result LoadFrom_Ram_or_File_or_Location(TYPE type, string url, string filePath, string version, Location location, uint priority = 16u, ORDER order = ORDER.NORMAL, OnResultCallback callback = null)
	{
		string key = filePath ?? url;
		Data data = RamGet(key);
		if (null != data)
		{
			if (data.Version == version && data.Type == type)
			{
				var hit = new Result(key, data, location, version, priority, callback) { isRam = true, isRamHeld = true };
				if (null != callback) { callback(hit); }
				return hit;
			}
			RamRelease(key);
		}
		var ret = Request(type, key, filePath, version, location, priority, order, callback);
		ret.isRam = true;
		return ret;
	}

	static Result Request(TYPE type, string key, string filePath, string version, Location location, uint priority, ORDER order, OnResultCallback callback)
	{
		var data = new Data { Url = null != location ? location.Url : null, FilePath = filePath, Version = version, Type = type, State = FileState.Wait };
		var ret = new Result(key, data, location, version, priority, callback);
		if (ORDER.Async == order) { SoloList.Add(ret); return ret; }

		LoadWorker worker = LoadList[0];
		foreach (var w in LoadList) { if (w.list.Count + (null != w.current ? 1 : 0) < worker.list.Count + (null != worker.current ? 1 : 0)) { worker = w; } }
		if (ORDER.IMMEDIATE == order) { worker.list.AddFirst(ret); return ret; }
		var node = worker.list.Last;
		while (null != node && node.Value.priority < priority) { node = node.Previous; }
		if (null == node) { worker.list.AddFirst(ret); } else { worker.list.AddAfter(node, ret); }
		return ret;
	}

	/// <summary>Moves every request one step; called once a frame.</summary>
	public static void Update()
	{
		foreach (var w in LoadList)
		{
			if (null == w.current && null != w.list.First) { w.current = w.list.First.Value; w.list.RemoveFirst(); }
			if (null != w.current && Step(w.current)) { w.current = null; }
			w.state = null != w.current ? w.current.Value.State : FileState.None;
		}
		for (int i = SoloList.Count - 1; i >= 0; --i)
		{
			if (i < SoloList.Count && Step(SoloList[i])) { SoloList.RemoveAt(i); }
		}
		for (int i = Waitings.Count - 1; i >= 0; --i)
		{
			var waiting = Waitings[i];
			if (!waiting.IsDone) { continue; }
			Waitings.RemoveAt(i);
			if (null != waiting.Callback) { waiting.Callback(waiting); }
		}
	}

	// Returns true once the request is finished.
	static bool Step(Result ret)
	{
		Data data = ret.Value;
		if (data.IsDone) { return true; }
		try
		{
			if (null == data.www)
			{
				if (FileExists(data.FilePath, ret.version))
				{
					data.Bytes = File.ReadAllBytes(data.FilePath);
					return Finish(ret, null);
				}
				if (null == ret.location) { return Finish(ret, "FILE_NOT_FOUND"); }
				data.www = new WWW(ret.location.Url);
				data.State = FileState.Loading;
				return false;
			}
			if (!data.www.isDone) { return false; }
			if (!string.IsNullOrEmpty(data.www.error)) { return Finish(ret, data.www.error); }
			if (ret.location.IsNet && null != Location.NetDefaultValidChecker && !Location.NetDefaultValidChecker(data.www)) { return Finish(ret, "INVALID_DATA"); }
			data.Bytes = data.www.bytes;
			if (ret.location.IsNet && null != data.FilePath) { Save(data.FilePath, ret.version, data.Bytes); }
			return Finish(ret, null);
		}
		catch (Exception e)
		{
			data.Except = e;
			return Finish(ret, null);
		}
	}

	static bool Finish(Result ret, string error)
	{
		Data data = ret.Value;
		data.Error = error;
		if (null != data.www) { data.www.Dispose(); data.www = null; }
		if (null == error && null == data.Except && TYPE.TEXTURE == data.Type)
		{
			var texture = new Texture2D(2, 2);
			if (texture.LoadImage(data.Bytes)) { data.Texture = texture; } else { data.Error = "INVALID_IMAGE"; }
		}
		data.State = FileState.Done;
		if (ret.isRam && data.IsSucceed) { RamAdd(ret.Key, data); ret.isRamHeld = true; }
		if (null != ret.callback)
		{
			try { ret.callback(ret); }
			catch (Exception e) { Debug.LogWarning(e); }
		}
		return true;
	}

	// Ends a request that has not finished, without calling its callback.
	static void Cancel(Result ret)
	{
		foreach (var w in LoadList)
		{
			if (w.current == ret) { w.current = null; }
			w.list.Remove(ret);
		}
		SoloList.Remove(ret);
		Data data = ret.Value;
		if (null != data.www) { data.www.Dispose(); data.www = null; }
		data.Error = "CANCELED";
		data.State = FileState.Done;
	}

	/// <summary>Cancels every request that is waiting or loading.</summary>
	public static void StopTasks()
	{
		var all = new List<Result>(SoloList);
		foreach (var w in LoadList)
		{
			if (null != w.current) { all.Add(w.current); }
			all.AddRange(w.list);
		}
		foreach (var ret in all) { Cancel(ret); }
		Waitings.Clear();
	}

	public static void Terminate()
	{
		StopTasks();
		RamClear();
	}

	// RAM CACHE ==================================================

	public static PoolDictionary<string, Data> RamCacheMap = new PoolDictionary<string, Data>(1024, 64 * 1024 * 1024);

	public static int Capacity
	{
		get { return RamCacheMap.Capacity; }
		set { RamCacheMap.Capacity = value; }
	}

	public static int MemoryCapacity
	{
		get { return (int)RamCacheMap.WeightCapacity; }
		set { RamCacheMap.WeightCapacity = value; }
	}

	public static void RemoveUnusedRamCacheAll() { RamCacheMap.RemoveUnused(); }

	static Data RamGet(string key) { return RamCacheMap.Get(key); }
	static void RamAdd(string key, Data data) { RamCacheMap.Add(key, data, data.Weight); }
	static void RamRelease(string key) { RamCacheMap.Release(key); }
	static void RamClear() { RamCacheMap.Clear(); }
}

/// <summary>Waits for a group of requests; Callback runs from WWWFile.Update once all are done after Start.</summary>
public sealed class WWWFileWaiting
{
	readonly List<WWWFile.Result> results = new List<WWWFile.Result>();
	public Action<WWWFileWaiting> Callback;

	public void Add(WWWFile.Result ret) { results.Add(ret); }
	public void Start() { WWWFile.Waitings.Add(this); }

	public bool IsDone
	{
		get { foreach (var ret in results) { if (!ret.Value.IsDone) { return false; } } return true; }
	}

	public float Progress
	{
		get
		{
			if (0 == results.Count) { return 1f; }
			float sum = 0f;
			foreach (var ret in results) { sum += ret.Value.Progress; }
			return sum / results.Count;
		}
	}

	public void Cancel()
	{
		WWWFile.Waitings.Remove(this);
		foreach (var ret in results) { ret.Close(); }
	}
}

/// <summary>Null-safe reading of a DownloadPath's parts.</summary>
public static class WWWFile_DownloadPathExternalInterface
{
	public static string Url(WWWFile.DownloadPath path) { return null != path ? path._UnsafeAccess_Url() : null; }
	public static string FilePath(WWWFile.DownloadPath path) { return null != path ? path._UnsafeAccess_FilePath() : null; }
	public static string Version(WWWFile.DownloadPath path) { return null != path ? path._UnsafeAccess_Version() : null; }
	public static bool IsBuiltIn(WWWFile.DownloadPath path) { return null != path && path._UnsafeAccess_IsBuiltIn(); }
	public static WWWFile.Location Locations(WWWFile.DownloadPath path) { return null != path ? path._UnsafeAccess_Locations() : null; }
}

public static class WWWFileExtension
{
	public static void AddPathSafe(this List<WWWFile.DownloadPath> list, WWWFile.DownloadPath path)
	{
		if ((null != list) && (null != path)) { list.Add(path); }
	}

	/// <summary>The url of the built-in copy of a file of the document folder.</summary>
	public static string ToBuiltInUrl(this string filePath)
	{
		return MakeFileUrl.Rebuild(WWWFile.BuiltInPath(filePath) ?? filePath);
	}
}
