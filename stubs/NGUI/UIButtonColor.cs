// Stand-in for the NGUI widget library: UIButtonColor, which tints a widget while its button is pressed.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
	Color mDefault;
	bool mInit;

	public GameObject CachedGameObject { get { return gameObject; } }

	// Shows the pressed tint on the target widget, or gives back its own color.
	public void PressColor(bool isPressed)
	{
		UIWidget w = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>();
		if (w == null) return;
		if (!mInit) { mDefault = w.color; mInit = true; }
		w.color = isPressed ? pressed : mDefault;
	}
}
