/*
 * Shows one news page: a background image loaded from a texture path, with a centred loading icon
 * and label visible until the load callback fires. Refresh is the entry point: it sets the loading
 * text, starts the load and records the news id that GetNewsId returns, which is -1 before the
 * first Refresh. The SetPanelContent methods and SetCloseBtn point the page's UIButtonMessage
 * components at a receiver object and method name, so the clicks are handled by that receiver.
 */
using UnityEngine;
using System;
using com.quaretra.superstar.app.view;

public class GameNewsObject : View
{
	public UICache Background;
	public UICache Loading;
	public UISprite LoadingIcon;

	public UIButtonMessage btnClose;
	public UILabel LoadingText;
	public float LoadingIconPadding = .0f;
	private int newsId = -1;

	/// <summary>
	/// Settings passed to Refresh. Dispose resets only ids to -1 and leaves path and loadingText as
	/// they were.
	/// </summary>
	public class Params : IDisposable
	{
		public int ids;
		public TexturePath path;
		public string loadingText = null;
		public Params()
		{
		}

		public void Dispose()
		{
			ids = -1;
		}
	}

	/// <summary>
	/// The icon and label x positions come from CalculateCenterLeftRight each time loading is
	/// switched on.
	/// </summary>
	private void SetLoading(bool on)
	{
		if(on==true){
			if(Loading){
				Loading.gameObject.SetActive(true);
				if(LoadingText&&LoadingIcon){
					UIWidgetExtension.CenterPositionAB ab;
		            ab = LoadingIcon.CalculateCenterLeftRight(LoadingText, 0f);
					LoadingIcon.transform.SetLocalPositionX(ab.posA);
					LoadingText.transform.SetLocalPositionX(ab.posB);
				}
			}
		}else{
			if(Loading){
				Loading.gameObject.SetActive(false);
			}
		}
	}
	private void SetBackgroundTexture(TexturePath path)
	{
		SetLoading(true);
		// The loading overlay is hidden whether or not the load succeeded.
		Background.texture.SetTexture(path, false, true, (bool succeed) =>{
			SetLoading(false);
		});
	}

	public int GetNewsId() { return newsId; }

	public void Refresh(GameNewsObject.Params p)
	{
		if(LoadingText){
			LoadingText.text = p.loadingText;
		}
		SetBackgroundTexture(p.path);
		newsId = p.ids;
	}

	/// <summary>
	/// Assigns a texture that is already loaded, so no loading overlay is shown.
	/// </summary>
	void SetBackgroundTexture(Texture2D texture)
	{
		Background.texture.ClearTexture();
		Background.texture.mainTexture = texture;
	}

    public void SetPanelContent(GameObject target, string functionName)
    {
        UIButtonMessage btmsg = this.gameObject.GetComponent<UIButtonMessage>();
        if (btmsg != null)
        {
            btmsg.target = target;
            btmsg.functionName = functionName;
        }
    }
    /// <summary>
    /// Every UIButtonMessage gets the target. Only OnClick ones take onClick and only OnMouseOver
    /// ones take onPress; components with other triggers keep their function name.
    /// </summary>
    public void SetPanelContent2(GameObject target, string onClick, string onPress)
    {
        UIButtonMessage[] btmsg = this.gameObject.GetComponents<UIButtonMessage>();

        for (int i = 0; i < btmsg.Length; i++)
        {
            if (btmsg[i] != null)
            {
                btmsg[i].target = target;
                if (btmsg[i].trigger == UIButtonMessage.Trigger.OnClick)
                    btmsg[i].functionName = onClick;
                else if (btmsg[i].trigger == UIButtonMessage.Trigger.OnMouseOver)
                    btmsg[i].functionName = onPress;
            }
        }
    }

    public void SetCloseBtn(GameObject target, string functionName)
    {
        if (null != btnClose)
        {
            btnClose.target = target;
            btnClose.functionName = functionName;
        }
    }
}
