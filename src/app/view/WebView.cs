/*
 * Opens a URL by building a new WebViewObject each time, destroying any earlier one first.
 * Messages passed to its Init callback are logged, and the view is made visible. The static Hide
 * does nothing.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{

public class WebView : GamePanelContents
{
	//
	private static WebView Instance;
	public WebViewObject ViewObject;

	public static void Purge()
	{
		Instance = null;
	}

	protected override void OnAwake()
	{
		Instance = this;
	}

	protected override void OnStart()
	{
	}

	public static void Show(string url)
	{
		if (Instance.ViewObject != null)
		{
			UnityEngine.Object.Destroy(Instance.ViewObject.gameObject);
		}
		// The WebViewObject sits on its own new GameObject, not under this panel.
		Instance.ViewObject = ( new GameObject ("WebViewObject") ).AddComponent<WebViewObject>();
		Instance.ViewObject.Init ((msg) => {
			Debug.Log(string.Format("CallFromJS[{0}]", msg));
		});
		Instance.ViewObject.LoadURL(url);
		Instance.ViewObject.SetVisibility(true);
	}

	public static void Hide()
	{
	}
}

}	// namespace com.quaretra.superstar.app.view
