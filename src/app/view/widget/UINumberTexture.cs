using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A number drawn with one texture per digit, the digit textures (0 to 9) given by SetCache.
/// Digits[0] holds the ones digit; digits above the value are hidden.
/// </summary>
public class UINumberTexture : MonoBehaviour
{
	public UITexture[] Digits;
	FastArray<Texture2D> cache;
	uint value;

	public void SetCache(FastArray<Texture2D> textures)
	{
		cache = textures;
		Value = value;
	}

	public uint Value
	{
		get { return value; }
		set
		{
			this.value = value;
			if (null == Digits) return;
			uint v = value;
			for (int i = 0; i < Digits.Length; ++i)
			{
				var d = Digits[i];
				if (!d) continue;
				bool show = 0 == i || 0 < v;
				d.gameObject.SetActive(show);
				if (show && null != cache && v % 10 < cache.Count) d.mainTexture = cache[(int)(v % 10)];
				v /= 10;
			}
		}
	}
}
