// Stand-in for the NGUI widget library: UISprite, a widget showing one sprite of an atlas (keeps the atlas and sprite name; nothing draws).
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	UIAtlas.Sprite mSprite;

	public UIAtlas.Sprite sprite
	{
		get
		{
			if ((mSprite == null || mSprite.name != spriteName) && atlas != null) mSprite = atlas.GetSprite(spriteName);
			return mSprite;
		}
		set { mSprite = value; spriteName = (value != null) ? value.name : null; }
	}

	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite sp = sprite;
		if (sp != null) cachedTransform.localScale = new Vector3(sp.outer.width, sp.outer.height, 1f);
	}
}
