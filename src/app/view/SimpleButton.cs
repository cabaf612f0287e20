/*
 * Turns a button on or off by switching its collider and tinting its background, starting from
 * startEnable in Start.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
public class SimpleButton : MonoBehaviour {
	public UITexture bg;
	public BoxCollider boxCollider;
	public bool startEnable;
	//externに設定してはいけない。
	bool _buttonEnable = false;
	public bool buttonEnable
	{
		set{
			// When disabled the background is tinted to 60% gray at full alpha, and when enabled
			// it goes back to white.
			boxCollider.enabled = _buttonEnable = value;
			if(_buttonEnable)
				bg.color = new Color(1,1,1,1);
			else
				bg.color = new Color(0.6f,0.6f,0.6f,1);
		}
		get{
			return _buttonEnable;
		}
	}
	// Use this for initialization
	void Start () {
		buttonEnable = startEnable;
	}
}

}	// namespace com.quaretra.superstar.app.view
