// Stand-in for the UniWebView plugin (UniWebView, UniWebViewEdgeInsets): a web view not rebuilt; it keeps its values and shows nothing.
// UniWebViewOrientation is the project's own (Assets/GameCode/UI/UIEnums.cs).
using UnityEngine;

public class UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    public event LoadCompleteDelegate OnLoadComplete;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

    public string url;
    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

    public bool IsShown { get; private set; }

    // Nothing is fetched: the page "loads" at once.
    public void Load()
    {
        if (OnLoadComplete != null)
            OnLoadComplete(this, true, null);
    }

    public void Show()
    {
        IsShown = true;
    }

    public void Hide()
    {
        IsShown = false;
    }
}
