// Stand-in for the NGUI widget library: UIButtonMessage, which sends its function name to its target when the button is used.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public delegate void OnClickCallback(GameObject go);

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public OnClickCallback onClick;

	// Called by the touch events of the object, as UICamera does.
	public void OnClick() { if (trigger == Trigger.OnClick) Send(); }
	public void OnDoubleClick() { if (trigger == Trigger.OnDoubleClick) Send(); }
	public void OnHover(bool isOver) { if (trigger == (isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut)) Send(); }
	public void OnPress(bool isPressed) { if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send(); }

	// A turned-off component or button takes no clicks.
	void Send()
	{
		UIButton button = GetComponent<UIButton>();
		if (!enabled || (button != null && !button.isEnabled)) return;
		if (onClick != null) onClick(gameObject);
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = (target != null) ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
