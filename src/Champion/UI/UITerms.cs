/*
 * Shows one terms-and-privacy panel that loads both pages into web views and reports the player's
 * acceptance through a callback. Show creates the panel from a prefab on first use, then
 * SetTermUrl starts both page loads with the accept button disabled. OnLoadComplete re-enables the
 * button once no load is pending and keeps track of whether every load succeeded. Accepting turns
 * on notifications and shows a dated confirmation only when all pages loaded, always calls the
 * callback with that result, and hides the panel. Hiding destroys it and clears the static
 * instance, so the next Show loads the prefab again.
 */
using System;
using System.Collections.Generic;
using NorveVan;
using Marlboro.StringTable;
using Marlboro.Xml;
using Champion.Util;
using MaldivesUnity;
using MaldivesUnity.UI;
using MaldivesUnity.Util;
using UnityEngine;
using UnityEngine.Events;

namespace Champion.UI
{
    public class UITerms : MonoBehaviour
    {
        private static readonly string PrefabName = "prefabs/ui/panel/termspanel";
        
        private System.Action<bool> onDone;
        /// <summary>
        /// Only one panel exists at a time; OnDestroy clears this.
        /// </summary>
        private static UITerms instance;

        [SerializeField]
        private UIButton buttonAccept;
        [SerializeField]
        private UIWebviewWidget webviewTerms;
        [SerializeField]
        private UIWebviewWidget webviewPrivacy;
        
        bool loadingSuccess;
        /// <summary>
        /// Web views whose load has not yet reported back; the button stays disabled while this set
        /// is non-empty.
        /// </summary>
        HashSet<UIWebviewWidget> loadings = new HashSet<UIWebviewWidget>();

        private bool isButtonEnabled
        {
            get
            {
                return buttonAccept != null && buttonAccept.isEnabled;
            }
            set
            {
                if (buttonAccept != null)
                {
                    buttonAccept.isEnabled = value;
                }
            }
        }

        /// <summary>
        /// If the prefab cannot be loaded or attached, it returns without calling the callback.
        /// </summary>
        public static void Show(Action<bool> callback)
        {
            // first
            if (instance == null)
            {
                GameObject prefab = ResourceManager.Load<GameObject>(PrefabName);
                if (prefab == null)
                {
                    return;
                }
                instance = GameObjectUtils.AttatchObject<UITerms>(UIManager.instance.Root, prefab);
                if (instance == null)
                {
                    return;
                }
            }

            // The page addresses are chosen by the user's language.
            NorveVanConfig.Terms terms = Settings<Configuration>.Instance.norveVanConfig.GetTerms(MaldivesLocale.userLanguage);
            
            instance.gameObject.SetActive(true);
            instance.onDone = callback;
            instance.SetTermUrl(terms);
        }

        /// <summary>
        /// loadingSuccess starts true and is ANDed with each result, so a single failure makes it
        /// false. Null web views are skipped and never enter the pending set. The button is
        /// re-enabled only from OnLoadComplete.
        /// </summary>
        void SetTermUrl(NorveVanConfig.Terms terms)
        {
            isButtonEnabled = false;

            loadingSuccess = true;

            var timeout = Settings<Configuration>.Instance.timeoutSeconds;
            var retryCount = Settings<Configuration>.Instance.retryCount;

            var webviewList = new UIWebviewWidget[] { webviewTerms, webviewPrivacy };
            var urlList = new string[] { terms.policy, terms.privacy };
            var count = Mathf.Min(webviewList.Length, urlList.Length);

            loadings.Clear();
            for (var i=0; i< count; ++i)
            {
                var webview = webviewList[i];
                if (webview == null)
                {
                    continue;
                }

                webview.backButtonEnable = false;

                loadings.Add(webview);

                webview.LoadPage(urlList[i], timeout, retryCount, OnLoadComplete);
            }
        }

        /// <summary>
        /// E.g. terms succeed and privacy fails: after the second call the set is empty, the button
        /// enables, and loadingSuccess is false.
        /// </summary>
        void OnLoadComplete(UIWebviewWidget webview, bool success, string message)
        {
            loadings.Remove(webview);

            loadingSuccess &= success;

            var enabled = loadings.Count == 0;
            isButtonEnabled = enabled;
        }

        void OnDestroy()
        {
            instance = null;
        }

        /// <summary>
        /// Deactivating the panel destroys it, so every close ends this instance.
        /// </summary>
        void OnDisable()
        {
            GameObjectUtils.SafeDestroy(gameObject);
        }

        /// <summary>
        /// Even after a failed load the callback runs, with false, and the panel closes, but the
        /// notification settings are not changed and no popup is shown.
        /// </summary>
        public void OnAllowTerms()
        {
            if (loadingSuccess)
            {
                NotificationHelper.Allow(true);
                NotificationHelper.AllowNight(true);

                string title = string.Empty;
                string message = string.Empty;

                string okLabel = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Confirmation");

                DateTime nowUTC = CommonUtil.UTCNow;
                DateTime nowLocalTime = CommonUtil.GetLocalTimeFromUtc(nowUTC);

                title = StringTable.instance.GetItem("Common_Terms_Allow_SubTitle_Android");
                // The confirmation message carries today's local date in yyyy-MM-dd form.
                message = StringTable.instance.Format("Common_Terms_Allow_Context_Android", nowLocalTime.ToString("yyyy-MM-dd"));

                ShowAlert(title, message, okLabel);
            }

            if (onDone != null)
                onDone(loadingSuccess);

            gameObject.SetActive(false);
        }

        void ShowAlert(string title, string message, string ok)
        {
            UIPopupUtil.ShowCommonPopup(title, message);
        }
    }
}
