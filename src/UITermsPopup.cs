/*
 * Loads the terms and privacy pages for the user's language into two web views and enables the
 * accept button only after every started load has reported back. Each load is tracked in a set,
 * and a shared success flag is AND-ed with every result. Accepting turns notifications on and
 * shows a dated confirmation alert only if every load succeeded; it closes the popup either way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Champion.Util;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity.Util;

public class UITermsPopup : UIPopupActivity
{
    public Action<bool> onDone;


	[SerializeField]
	UIButton buttonAccept;
	[SerializeField]
	UIWebviewWidget webviewTerms;
    [SerializeField]
    UIWebviewWidget webviewPrivacy;

    /// <summary>
    /// Starts true and can only become false, so a single failed page blocks the notification
    /// opt-in.
    /// </summary>
    bool loadingSuccess = true;
    HashSet<UIWebviewWidget> loadings = new HashSet<UIWebviewWidget>();

    public override void OnCreate (Intent it)
    {
        NorveVan.NorveVanConfig.Terms terms = Settings<Configuration>.Instance.norveVanConfig.GetTerms(MaldivesLocale.userLanguage);
        SetTermUrl(terms);
    }

	public override void OnClose()
    {
	}

    void SetTermUrl(NorveVan.NorveVanConfig.Terms terms)
    {
        // load element settings
        float timeOut = Settings<Configuration>.Instance.timeoutSeconds;
        int retryCount = Settings<Configuration>.Instance.retryCount;

        // load element
        UIWebviewWidget[] loadTargets = new UIWebviewWidget[] { this.webviewTerms, this.webviewPrivacy };
        string[] loadURLs = new string[] { terms.policy, terms.privacy };
        // Pairs targets with URLs by index, so only as many loads start as the shorter array
        // holds.
        int length = Mathf.Min(loadTargets.Length, loadURLs.Length);

        this.loadings.Clear();
        for (int i = 0; i < length; i++)
        {
            UIWebviewWidget target = loadTargets[i];
            if (target == null)
            {
                continue;
            }

            target.backButtonEnable = false;

            // The target is recorded before LoadPage, so a completion reported during the call
            // still finds it to remove.
            this.loadings.Add(target);
            target.LoadPage(loadURLs[i], timeOut, retryCount, this.OnLoadComplete);
            target.OnReceivedKey += this.OnWebviewReceivedKeyCode;
        }

		if (buttonAccept != null) 
		{
			// Accept is disabled after the loads are started; OnLoadComplete re-enables it once
			// the set is empty.
			buttonAccept.isEnabled = false;
		}
	}

	private void OnLoadComplete(UIWebviewWidget webview, bool success, string message)
	{
        this.loadings.Remove(webview);
        this.loadingSuccess &= success;

        var allComplete = this.loadings.Count == 0;
		if (allComplete && this.buttonAccept != null) 
		{
			this.buttonAccept.isEnabled = true;
		}
	}

	void OnWebviewReceivedKeyCode(UIWebviewWidget webView, int keyCode)
	{
		// The Back or Escape key in either web view cancels the popup.
		if(keyCode == (int)AndroidKeyCode.Back || keyCode == (int)AndroidKeyCode.Escape)
		{
			OnCancel();
		}
	}

	public void OnAllowTerms()
	{
		if (this.loadingSuccess) 
		{
			NotificationHelper.Allow (true);
			NotificationHelper.AllowNight (true);

			string info = string.Empty;
			string message = string.Empty;
			string confirmString = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem ("Common_Confirmation");

			var localTime = CommonUtil.GetLocalTimeFromUtc(CommonUtil.UTCNow);

			info = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Terms_Allow_SubTitle_Android");
			message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Common_Terms_Allow_Context_Android", localTime.ToString("yyyy-MM-dd"));

			EtceteraAndroid.showAlert( info, message, confirmString );
		}

		OnCancel();
	}
}
