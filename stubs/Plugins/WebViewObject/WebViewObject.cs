// Stand-in for the unity-webview plugin (WebViewObject): a web view that keeps the page asked for, its margins and its
// visibility; no page is shown. Url, Margins and Visible are for the host (not plugin API).
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour {
    public string Url { get; private set; }
    public int[] Margins { get; private set; } = new int[4];
    public bool Visible { get; private set; }

    public void Init(Action<string> cb, bool transparent, string ua) { }

    public void LoadURL(string url) { Url = url; }

    public void SetMargins(int left, int top, int right, int bottom) { Margins = new[] { left, top, right, bottom }; }

    public void SetVisibility(bool v) { Visible = v; }
}
