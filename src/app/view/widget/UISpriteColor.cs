using UnityEngine;

/// <summary>Tints its widgets with one color whose alpha can be forced on its own.</summary>
public class UISpriteColor : MonoBehaviour
{
	public UIWidget[] Widgets;
	Color color = Color.white;

	public float ForceAlpha
	{
		get { return color.a; }
		set { color.a = value; Apply(); }
	}

	public void ForceUpdate(Color c)
	{
		color = c;
		Apply();
	}

	void Apply()
	{
		if (null == Widgets) return;
		for (int i = 0; i < Widgets.Length; ++i) if (Widgets[i]) Widgets[i].color = color;
	}
}
