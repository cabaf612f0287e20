using UnityEngine;

/// <summary>
/// What a texture widget shows: an image to load from its DownloadPath, or else DefaultTexture.
/// </summary>
public struct TexturePath
{
	public WWWFile.DownloadPath DownloadPath;
	public Texture DefaultTexture;

	public TexturePath(WWWFile.DownloadPath downloadPath, Texture defaultTexture = null) { DownloadPath = downloadPath; DefaultTexture = defaultTexture; }
	public TexturePath(Texture defaultTexture) : this(null, defaultTexture) { }
	public TexturePath(TexturePath path) : this(path.DownloadPath, path.DefaultTexture) { }

	public bool IsUsingDownloadPath { get { return null != DownloadPath; } }

	public static implicit operator TexturePath(WWWFile.DownloadPath downloadPath) { return new TexturePath(downloadPath); }
	public static implicit operator WWWFile.DownloadPath(TexturePath path) { return path.DownloadPath; }
}
