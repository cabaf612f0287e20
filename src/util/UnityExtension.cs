using System;
using UnityEngine;

/// <summary>Engine helpers: quitting, safe destroy, memory cleanup, colours, hiding transforms, forced animation play.</summary>
public static class UnityExtension
{
	// How far HideTransform moves a transform, well outside any screen.
	const float HideOffset = 100000f;

	public static void Quit2() { Application.Quit(); }

	// Destroys obj; a null or already destroyed object is ignored.
	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj) UnityEngine.Object.Destroy(obj);
	}

	// Frees a loaded asset (texture, clip, ...) at once.
	public static void Unload(this UnityEngine.Object asset) { Destroy(asset); }

	public static void UnloadUnusedAndGC()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	// Hex "RRGGBB" or "RRGGBBAA", with or without '#'; six digits give alpha 255.
	public static Color32 ToColor32(this string hex)
	{
		hex = hex.TrimStart('#');
		uint rgba = Convert.ToUInt32(hex, 16);
		return (hex.Length <= 6 ? (rgba << 8) | 0xFFu : rgba).ToColor32();
	}

	// Packed 0xRRGGBBAA, e.g. 0xFF0000FF is opaque red.
	public static Color32 ToColor32(this uint rgba)
	{
		return new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
	}

	// Turns the object off and on, keeping its active state: an inactive object gets its Awake (and
	// OnEnable/OnDisable) now, an active one re-runs OnDisable/OnEnable.
	public static void ForceAwake(this GameObject go)
	{
		bool active = go.activeSelf;
		go.SetActive(false);
		go.SetActive(true);
		go.SetActive(active);
	}

	// Moves the transform far off screen without deactivating it, so its scripts keep running.
	public static void HideTransform(this Transform t)
	{
		if (!t.IsHideTransform()) t.localPosition += new Vector3(HideOffset, 0f, 0f);
	}

	// Brings a hidden transform back to where it was.
	public static void ShowTransform(this Transform t)
	{
		if (t.IsHideTransform()) t.localPosition -= new Vector3(HideOffset, 0f, 0f);
	}

	public static bool IsHideTransform(this Transform t) { return t.localPosition.x >= HideOffset * 0.5f; }

	public static void SetLocalPositionX(this Transform t, float x)
	{
		var p = t.localPosition; p.x = x; t.localPosition = p;
	}

	public static void SetLocalPositionXY(this Transform t, float x, float y)
	{
		var p = t.localPosition; p.x = x; p.y = y; t.localPosition = p;
	}

	// Plays the default clip even if it is already playing; rewind starts it from its beginning.
	public static void ForcePlay(this Animation anim, bool rewind = false)
	{
		anim.enabled = true;
		if (rewind) anim.Rewind();
		anim.Play();
	}

	// Plays the default clip from the given second.
	public static void ForcePlay(this Animation anim, float time)
	{
		anim.enabled = true;
		anim.Play();
		anim[anim.clip.name].time = time;
	}

	// Stops the animation; rewind puts it back to its first frame.
	public static void ForceStop(this Animation anim, bool rewind = false)
	{
		if (rewind) anim.Rewind();
		anim.Stop();
	}
}
