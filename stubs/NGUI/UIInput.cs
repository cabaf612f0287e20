// Stand-in for the NGUI widget library: UIInput, a text entry field shown through its label (no keyboard here).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);
	public delegate void OnUpdateLabel(UILabel label);
	public delegate void OnUpdateText(string text);

	public UILabel label;
	public int maxChars;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public OnSubmit onSubmit;
	public OnUpdateLabel onUpdateLabel;
	public OnUpdateText onUpdateText;
	string mDefaultText = "";
	string mText = "";
	bool mSelected;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
			UpdateLabel();
		}
	}

	public bool selected { get { return mSelected; } set { mSelected = value; UpdateLabel(); } }

	// The empty field shows defaultText in its label.
	public void ForceSetDefaultTextAndClear(string defaultText)
	{
		mDefaultText = defaultText ?? "";
		text = "";
	}

	// What the keyboard's return key does.
	public void Submit()
	{
		if (onSubmit != null) onSubmit(mText);
		GameObject go = (eventReceiver != null) ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName)) go.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
	}

	void UpdateLabel()
	{
		if (label != null) label.text = (mText.Length == 0 && !mSelected) ? mDefaultText : mText;
		if (onUpdateText != null) onUpdateText(mText);
		if (onUpdateLabel != null) onUpdateLabel(label);
	}
}
