// Stand-in for the NGUI widget library: UITexture, a widget showing a whole texture (keeps the texture; nothing draws).
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public override void MakePixelPerfect()
	{
		if (mainTexture != null) cachedTransform.localScale = new Vector3(mainTexture.width, mainTexture.height, 1f);
	}
}
