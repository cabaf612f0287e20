// Stand-in for the in-app web view plug-in (WebViewObject): keeps the page asked for and its visibility; shows nothing.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<string> callback;

    public string Url { get; private set; }
    public bool IsVisible { get; private set; }

    public void Init(Action<string> cb) { callback = cb; }
    public void LoadURL(string url) { Url = url; }
    public void SetVisibility(bool visible) { IsVisible = visible; }
}
