using UnityEngine;

/// <summary>
/// A gauge drawn as a sprite animation: a value from 0 to 1 picks one of FrameCount frames,
/// named SpritePrefix followed by the frame number.
/// </summary>
public class UIFrameAnimationGauge : MonoBehaviour
{
	public UISprite Sprite;
	public string SpritePrefix = string.Empty;
	public int FrameCount = 1;
	float value;

	public float Value
	{
		get { return value; }
		set
		{
			this.value = Mathf.Clamp01(value);
			if (Sprite && 1 < FrameCount) Sprite.spriteName = SpritePrefix + Mathf.RoundToInt(this.value * (FrameCount - 1));
		}
	}
}
