using UnityEngine;
using System;

public class WebViewControl
{
    static Action<string> callback;
    public static WebViewObject WebViewObject = null;

    /// <summary>
    /// Creates a new WebViewObject on every call and overwrites the static reference, and the Init
    /// callback clears it on any message.
    /// </summary>
    public static void Show(string url)
    {
        WebViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        WebViewObject.Init(
            (msg) => {
                WebViewObject = null;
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
