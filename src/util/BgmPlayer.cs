using System.Collections.Generic;

/// <summary>
/// The background music players: a track is named by a file of the built-in bgm folder given to
/// Create, or by a full url. Several tracks can be open at once (a fade goes from one to another).
/// </summary>
public static class BgmPlayer
{
	sealed class Track { public string name; public MiniAudioCS audio; }

	static string FolderUrl;
	static readonly List<Track> Tracks = new List<Track>();

	public static void Create(string folderUrl) { Destroy(); FolderUrl = folderUrl; }
	public static void Destroy() { StopAll(); FolderUrl = null; }

	public static int Count { get { return Tracks.Count; } }
	public static MiniAudioCS GetAt(int index) { return Tracks[index].audio; }

	public static int FindIndex(string name)
	{
		return Tracks.FindIndex(t => t.name == name);
	}

	/// <summary>Opens and plays a track; with isReuse a track of that name already open is returned as it is.</summary>
	public static MiniAudioCS Play(string name, bool isLoop, float volume = 1f, bool isAsync = false, bool isReuse = false)
	{
		int index = FindIndex(name);
		if (isReuse && -1 != index && IsAlive(Tracks[index].audio)) { return Tracks[index].audio; }
		string url = name.Contains("://") ? name : FolderUrl + name;
		MiniAudioCS audio = MiniAudioCS.OpenOneshot(url, isAsync);
		audio.Play(volume, 0.5f, 0f, isLoop);
		Tracks.Add(new Track { name = name, audio = audio });
		return audio;
	}

	/// <summary>Plays the one track, closing every other.</summary>
	public static MiniAudioCS PlaySingle(string name, bool isLoop, float volume = 1f, bool isAsync = false, bool isReuse = false)
	{
		int index = FindIndex(name);
		MiniAudioCS keep = (isReuse && -1 != index && IsAlive(Tracks[index].audio)) ? Tracks[index].audio : null;
		for (int i = Tracks.Count - 1; i >= 0; --i)
		{
			if (Tracks[i].audio != keep) { Tracks[i].audio.Close(); Tracks.RemoveAt(i); }
		}
		return Play(name, isLoop, volume, isAsync, isReuse);
	}

	public static void Stop(string name)
	{
		for (int i = Tracks.Count - 1; i >= 0; --i)
		{
			if (Tracks[i].name == name) { Tracks[i].audio.Close(); Tracks.RemoveAt(i); }
		}
	}

	public static void StopAll()
	{
		foreach (var t in Tracks) { t.audio.Close(); }
		Tracks.Clear();
	}

	public static void PauseAll() { foreach (var t in Tracks) { MiniAudioCS.Pause(t.audio.Handle); } }
	public static void ResumeAll() { foreach (var t in Tracks) { MiniAudioCS.Resume(t.audio.Handle); } }

	/// <summary>Drops the tracks that ended or were closed elsewhere.</summary>
	public static void Update()
	{
		Tracks.RemoveAll(t => !IsAlive(t.audio));
	}

	static bool IsAlive(MiniAudioCS audio)
	{
		return null != audio && 0 == MiniAudioCS.mina_is_valid(audio.Handle, audio.UniqueKey);
	}
}
