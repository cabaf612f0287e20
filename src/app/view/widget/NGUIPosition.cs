using UnityEngine;

/// <summary>Converts screen positions into the local space of an NGUI root of fixed height.</summary>
public static class NGUIPosition
{
	/// <summary>Height in NGUI units the screen is scaled to, with the origin at the screen center.</summary>
	public static float ActiveHeight = 640f;

	public static Vector2 TouchPosToNGUILocalPos(Vector2 touchPos)
	{
		float scale = 0 < Screen.height ? ActiveHeight / Screen.height : 1f;
		return new Vector2((touchPos.x - Screen.width * 0.5f) * scale, (touchPos.y - Screen.height * 0.5f) * scale);
	}
}
