// Stand-in for unity-webview's WebViewObject: there is no browser here, so no page is shown.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public void Init() { }

    public void LoadURL(string url) { }

    public void SetMargins(int left, int top, int right, int bottom) { }

    public void SetVisibility(bool visibility) { }
}
