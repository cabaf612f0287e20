using UnityEngine;

/// <summary>
/// A number drawn with one sprite per digit. NumberSprites[0] holds the ones digit and each next
/// sprite the next higher digit; digits above the value are hidden unless ZeroFill is set. The
/// sign sprites show the one at SelectedSign.
/// </summary>
public class UINumber : MonoBehaviour
{
	public UISprite[] NumberSprites;
	public UISprite[] SignSprites;
	public string SpritePrefix = string.Empty;
	public bool ZeroFill;

	uint value;
	bool isSet;
	int selectedSign;
	GameObject gameObjectCache_;

	public GameObject gameObjectCache { get { return gameObjectCache_ ? gameObjectCache_ : (gameObjectCache_ = gameObject); } }

	public uint Value
	{
		get { return value; }
		set { if (!isSet || this.value != value) ForceSetValue(value); }
	}

	public int SelectedSign
	{
		get { return selectedSign; }
		set
		{
			selectedSign = value;
			if (null == SignSprites) return;
			for (int i = 0; i < SignSprites.Length; ++i) if (SignSprites[i]) SignSprites[i].gameObject.SetActive(i == value);
		}
	}

	public void ForceSetValue(uint v)
	{
		value = v;
		isSet = true;
		if (null == NumberSprites) return;
		for (int i = 0; i < NumberSprites.Length; ++i)
		{
			var s = NumberSprites[i];
			if (!s) continue;
			bool show = 0 == i || ZeroFill || 0 < v;
			s.gameObject.SetActive(show);
			if (show) s.spriteName = SpritePrefix + (v % 10);
			v /= 10;
		}
	}
}
