using UnityEngine;

/// <summary>Gives a group of widgets one color.</summary>
public class UISpriteColorGroup : MonoBehaviour
{
	public UIWidget[] Widgets;
	Color color = Color.white;

	public Color Color
	{
		get { return color; }
		set
		{
			color = value;
			if (null == Widgets) return;
			for (int i = 0; i < Widgets.Length; ++i) if (Widgets[i]) Widgets[i].color = value;
		}
	}
}
