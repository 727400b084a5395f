// The web view this widget wraps is a device stand-in: the platform's web view is not here, so the widget keeps the
// URL it was asked to show (and the pages shown before it, for going back) and reports the page shown or closed to
// its callers (the page shown a frame later, as a device's page loads); a URL that is not http(s) fails as a page the
// device could not open. The device's keys reach the game itself (the back key goes to the game's back handling), so
// the web view forwards none.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A web page shown over an area of the UI (terms, notices, help): LoadPage shows a URL and calls
/// back when it is loaded (or failed); pages keep a history for CanGoBack/GoBack. While any web
/// view shows a page, showWebview is true; HideAll/ShowAll take every shown one off the screen and
/// put them back (a popup that must be seen over them).
/// </summary>
public class UIWebviewWidget : MonoBehaviour
{
	public delegate void LoadComplete(UIWebviewWidget webview, bool success, string message);

	public delegate void ReceivedKey(UIWebviewWidget webview, int keyCode);

	private static readonly List<UIWebviewWidget> shown = new List<UIWebviewWidget>();

	private static readonly List<UIWebviewWidget> hidden = new List<UIWebviewWidget>();

	/// <summary>
	/// Whether the page's own back button (going back in its history) is on.
	/// </summary>
	public bool backButtonEnable = true;

	public event ReceivedKey OnReceivedKey;

	private readonly List<string> history = new List<string>();

	private bool visible = true;

	/// <summary>
	/// True while some web view shows a page.
	/// </summary>
	public static bool showWebview
	{
		get
		{
			foreach (UIWebviewWidget w in shown)
			{
				if (w != null && w.visible && w.isActiveAndEnabled)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// The page shown (null before the first load).
	/// </summary>
	public string url
	{
		get { return history.Count > 0 ? history[history.Count - 1] : null; }
	}

	public static void HideAll()
	{
		foreach (UIWebviewWidget w in shown.ToArray())
		{
			if (w != null && w.visible)
			{
				w.visible = false;
				hidden.Add(w);
			}
		}
	}

	public static void ShowAll()
	{
		foreach (UIWebviewWidget w in hidden)
		{
			if (w != null)
			{
				w.visible = true;
			}
		}
		hidden.Clear();
	}

	/// <summary>
	/// Shows the page; onComplete runs with success once it is shown, with false and a message
	/// when the URL cannot be opened. timeout and retryCount are the device's to honour.
	/// </summary>
	public void LoadPage(string pageUrl, float timeout, int retryCount, LoadComplete onComplete)
	{
		Uri uri;
		bool valid = !string.IsNullOrEmpty(pageUrl)
			&& Uri.TryCreate(pageUrl, UriKind.Absolute, out uri)
			&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);

		if (!valid)
		{
			if (onComplete != null)
			{
				onComplete(this, false, "cannot open the page: " + (pageUrl ?? "(none)"));
			}
			return;
		}

		history.Add(pageUrl);
		if (!shown.Contains(this))
		{
			shown.Add(this);
		}
		Debug.Log("Web view " + name + " shows " + pageUrl);

		if (onComplete != null)
		{
			StartCoroutine(Loaded(onComplete));
		}
	}

	// A device's web view reports the page loaded after the call that asked for it.
	private System.Collections.IEnumerator Loaded(LoadComplete onComplete)
	{
		yield return null;
		onComplete(this, true, null);
	}

	public bool CanGoBack()
	{
		return backButtonEnable && history.Count > 1;
	}

	public void GoBack()
	{
		if (!CanGoBack())
		{
			return;
		}
		history.RemoveAt(history.Count - 1);
		Debug.Log("Web view " + name + " back to " + url);
	}

	void OnDisable()
	{
		Close();
	}

	void OnDestroy()
	{
		Close();
	}

	private void Close()
	{
		if (shown.Remove(this))
		{
			Debug.Log("Web view " + name + " closed");
		}
		hidden.Remove(this);
		history.Clear();
	}
}
