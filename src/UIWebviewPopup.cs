/*
 * Shows a web page in a popup. OnCreate reads the URL, and whether USE_BACK_BUTTON is present,
 * from the intent. It then subscribes to key events and loads the page with timeout and retry
 * values from the shared settings. After each load, the on-screen back button is shown only when
 * back navigation is enabled and the page has history. A hardware back or escape key leaves back
 * navigation to the page if it can go back, and otherwise closes the popup through OnCancel.
 */
using System;
using UnityEngine;
public class UIWebviewPopup : UIPopupActivity
{
    [SerializeField]
    private UIWebviewWidget webview;

    [SerializeField]
    private GameObject backButton;

    private bool UseBackButton { get; set; }
    
    private bool ShowBackButton
    {
        set
        {
            if (backButton != null)
            {
                backButton.SetActive(value);
            }
        }
    }
    
    public override void OnCreate(Intent it)
    {
        string url = string.Empty;
        UseBackButton = false;
        ShowBackButton = false;
        
        
        if (it != null)
        {
            url = it["URL"] as string;
            // Only the key's presence matters, not its value.
            UseBackButton = it.Contains("USE_BACK_BUTTON");
        }

        if (webview != null)
        {
            float timeout = Champion.Util.Settings<Champion.Util.Configuration>.Instance.timeoutSeconds;
            int retry = Champion.Util.Settings<Champion.Util.Configuration>.Instance.retryCount;
            webview.backButtonEnable = UseBackButton;
            webview.OnReceivedKey += OnWebviewReceivedKeyCode;
            webview.LoadPage(url, timeout, retry, OnLoadComplete);
        }
    }
    
    public void OnLoadComplete(UIWebviewWidget webview, bool success, string errorMessage)
    {
        // Ignores loads from any other widget, and does nothing when back navigation is off.
        if (!UseBackButton || this.webview != webview)
            return;

        ShowBackButton = webview.CanGoBack();
    }

    public override void OnClose()
    {
        if (webview != null)
        {
            webview.OnReceivedKey -= OnWebviewReceivedKeyCode;  
        }
    }

    public void OnGoBackClick()
    {
        if (webview != null)
        {
            webview.GoBack();
        }
    }
    
    private void OnWebviewReceivedKeyCode(UIWebviewWidget webView, int keyCode)
    {
        if (keyCode == 4     // Android : KeyEvent.KEYCODE_BACK
            || keyCode == 111)  // Android : KeyEvent.KEYCODE_ESCAPE
        {
            if (UseBackButton && webView.CanGoBack())
                return;
            
            OnCancel();
        }
    }
}
