using System.Collections.Generic;

/// <summary>
/// The effect sounds: files of the built-in soundfx folder given to Create, each opened once and
/// kept open for the next Play.
/// </summary>
public static class SoundFx
{
	static string FolderUrl;
	static readonly Dictionary<string, MiniAudioCS> Sounds = new Dictionary<string, MiniAudioCS>();

	public static void Create(string folderUrl) { Destroy(); FolderUrl = folderUrl; }

	public static void Destroy()
	{
		foreach (var sound in Sounds.Values) { sound.Close(); }
		Sounds.Clear();
		FolderUrl = null;
	}

	/// <summary>Plays the effect from offsetSec; returns the voice handle.</summary>
	public static int Play(string name, float volume = 1f, float offsetSec = 0f)
	{
		MiniAudioCS sound;
		if (!Sounds.TryGetValue(name, out sound)) { Sounds[name] = sound = MiniAudioCS.OpenOneshot(FolderUrl + name, false); }
		return sound.Play(volume, 0.5f, offsetSec, false);
	}

	/// <summary>An own opened copy of the effect to play at once; the caller closes it.</summary>
	public static MiniAudioCS Optimize(string name)
	{
		return MiniAudioCS.OpenOneshot(FolderUrl + name, false);
	}
}
