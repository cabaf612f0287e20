using UnityEngine;
using System;

public class WebViewControl
{
    static Action<string> callback;
    public static WebViewObject WebViewObject = null;

    /// <summary>
    /// Creates a new WebViewObject on every call, destroying any previous one, and the Init
    /// callback forwards messages to the static callback.
    /// </summary>
    public static void Show(string url)
    {
        if (WebViewObject != null)
            GameObject.Destroy(WebViewObject.gameObject);
        WebViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        WebViewObject.Init(
            (msg) => {
                if (callback != null) callback(msg);
            });
        WebViewObject.LoadURL(url);
        WebViewObject.SetVisibility(true);
    }

    /// <summary>
    /// Hides only the current WebViewObject and does not destroy it, so it requires Show to have
    /// run first.
    /// </summary>
    public static void Hide()
    {
        WebViewObject.SetVisibility(false);
    }

}
