// Stand-in for the NGUI widget library: UICheckbox, a box that tells its event receiver when it is checked or cleared.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	// CHECKED: the new state is checked. BUSY: the change was made by code, not by a tap.
	[System.Flags]
	public enum FLAG { NONE = 0, CHECKED = 1, BUSY = 2 }

	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	bool mChecked;

	public bool isChecked { get { return mChecked; } set { Set(value, FLAG.BUSY); } }

	// A tap turns the box over.
	public void OnClick() { if (enabled) Set(!mChecked, FLAG.NONE); }

	void Set(bool state, FLAG flag)
	{
		if (mChecked == state) return;
		mChecked = state;
		if (state) flag |= FLAG.CHECKED;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, flag, SendMessageOptions.DontRequireReceiver);
	}
}
