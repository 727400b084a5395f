/*
 * Keeps notice state in static fields and turns it into popups. SetNotice copies a notice result
 * in. LoadNotices starts downloads for all game notices and for event notices not hidden today.
 * ShowNotices shows them one by one: each popup's click calls back for the next until the queue
 * empties and the caller's callback runs. Hidden event notices are remembered per day in
 * PlayerPrefs. The class also localizes server messages, formats maintenance windows and builds
 * the feedback and web notice URLs.
 */
using NorveVan.Model;
using Marlboro.GameAuth;
using MaldivesUnity;
using System;
using System.Collections.Generic;
using Champion.Util;
using Marlboro.StringTable;
using UnityEngine;

namespace NorveVan
{
    public class NorveVanHelper
    {
        static GetNoticeUrlResult.NoticeInfo[] GameNotices = null;
        static GetNoticeUrlResult.EventInfo[] EventNotices = null;
        public static string GameVersionCode = null;

        public static string WebNoticeUrl
        {
            get;
            private set;
        }

        public static bool IsLobbyList
        {
            get;
            private set;
        }

        public static bool IsNewLobbyList
        {
            get;
            set;
        }

        /// <summary>
        /// A URL is shown only when it does not occur anywhere in the stored string; an empty URL
        /// is always found, so it counts as hidden.
        /// </summary>
        public static bool CheckShowEventNotice(string url)
        {
            return GetDontShowUrls().IndexOf(url) == -1;
        }

        public static void DontShowEventNotice(string url)
        {
            string dontShowUrls = GetDontShowUrls();
            if (dontShowUrls.IndexOf(url) == -1)
            {
                // URLs are concatenated with no separator, and matching is by substring.
                PlayerPrefs.SetString("EventNotice/DontShow/Urls", dontShowUrls + url);
            }
        }

        private static string GetDontShowUrls()
        {
            // DontShowUrls and DayIndex
            int currentDayIndex = (int)(DateTime.Now - new DateTime(2000, 1, 1)).TotalDays;
            int savedDayIndex = PlayerPrefs.GetInt("EventNotice/DontShow/DayIndex", 0);
            if (currentDayIndex != savedDayIndex)
            {
                PlayerPrefs.SetInt("EventNotice/DontShow/DayIndex", currentDayIndex);
                PlayerPrefs.SetString("EventNotice/DontShow/Urls", string.Empty);
            }
            return PlayerPrefs.GetString("EventNotice/DontShow/Urls", string.Empty);
        }

        public static void ResetDontShowEventNotice()
        {
            PlayerPrefs.DeleteKey("EventNotice/DontShow/DayIndex");
            PlayerPrefs.DeleteKey("EventNotice/DontShow/Urls");
        }

        public static void SetNotice(GetNoticeUrlResult result)
        {
            // A null result clears only the two arrays; the web URL and lobby flags keep their
            // previous values.
            if (result == null)
            {
                GameNotices = null;
                EventNotices = null;
                return;
            }

            GameNotices = result.NoticeArray;
            EventNotices = result.EventArray;
            WebNoticeUrl = result.WebNoticeUrl;
            IsLobbyList = result.IsLobbyList;
            IsNewLobbyList = result.IsNewLobbyList;
        }

        public static int GameNoticeCount
        {
            get { return (GameNotices == null) ? 0 : GameNotices.Length; }
        }

        public static int EventNoticeCount
        {
            get { return (EventNotices == null) ? 0 : EventNotices.Length; }
        }

        public static bool hasGameNotice
        {
            get { return (GameNoticeCount > 0); }
        }

        public static bool hasEventNotice
        {
            get { return (EventNoticeCount > 0); }
        }

        public static bool hasWebNotice
        {
            get { return (string.IsNullOrEmpty(WebNoticeUrl) == false); }
        }

        public static bool IsReveiwVersion
        {
            // True only for the exact code "5"; null or empty gives false.
            get { return (string.IsNullOrEmpty(GameVersionCode) == true) ? false : GameVersionCode.Equals("5"); }
        }


        public static GetNoticeUrlResult.NoticeInfo GetGameNotice(int index)
        {
            // Only the upper bound is checked, so a negative index must not be passed.
            return (GameNotices == null || index >= GameNotices.Length) ? null : GameNotices[index];
        }

        public static GetNoticeUrlResult.EventInfo GetEventNotice(int index)
        {
            return (EventNotices == null || index >= EventNotices.Length) ? null : EventNotices[index];
        }

        /// <summary>
        /// Pairs a notice with its download. Creating one starts the WWW request at once, and a
        /// request still loading does not count as an error.
        /// </summary>
        class NoticeParam
        {
            public UnityEngine.WWW www;
            public string url;
            public string link;
            public bool useDontShow;

            public NoticeParam(string url, string link, bool useDontShow)
            {
                this.www = new UnityEngine.WWW(url);
                this.url = url;
                this.link = link;
                this.useDontShow = useDontShow;
            }

            public bool hasLink
            {
                get { return !string.IsNullOrEmpty(link); }
            }

            public bool error
            {
                get { return (this.www != null && !string.IsNullOrEmpty(this.www.error)); }
            }
        }

        static Queue<NoticeParam> _notices = new Queue<NoticeParam>();
        /// <summary>
        /// Downloads still queued from an earlier call are disposed first. Event notices come
        /// before game notices. Only event notices are filtered by the daily hide list and flagged
        /// for the hide option, and ignoreDontShow set to true skips that filter. Returns the
        /// number queued.
        /// </summary>
        public static int LoadNotices(bool ignoreDontShow = false)
        {
            foreach (NoticeParam notice in _notices)
            {
                if (notice != null && notice.www != null)
                    notice.www.Dispose();
            }
            _notices.Clear();
            for (int i = 0; i < EventNoticeCount; i++)
            {
                GetNoticeUrlResult.EventInfo info = GetEventNotice(i);
                if (ignoreDontShow == false && CheckShowEventNotice(info.Url) == false)
                    continue;
                _notices.Enqueue(new NoticeParam(info.Url, info.Link, true));
            }
            for (int i = 0; i < GameNoticeCount; i++)
            {
                GetNoticeUrlResult.NoticeInfo info = GetGameNotice(i);
                _notices.Enqueue(new NoticeParam(info.Url, info.Link, false));
            }
            return _notices.Count;
        }

        static System.Action onShowNotice;
        public static void ShowNotices(System.Action onShowAll = null)
        {
            // The callback lives in a static field, so a second call before the first sequence
            // ends replaces it.
            onShowNotice = onShowAll;
            ShowNotice();
        }

        static void ShowNotice()
        {
            NoticeParam currNotice = null;
            // Entries whose download failed are skipped and disposed; the first entry without an
            // error, even one still loading, is shown.
            while (_notices.Count > 0)
            {
                currNotice = _notices.Dequeue();
                if (currNotice != null && !currNotice.error)
                    break;
                if (currNotice != null && currNotice.www != null)
                    currNotice.www.Dispose();
                currNotice = null;
            }

            // With nothing left to show, the stored callback runs, ending the chain started by
            // ShowNotices.
            if (currNotice == null)
            {
                if (onShowNotice != null)
                    onShowNotice();
                return;
            }

            Intent data = new Intent();
            // Passing ShowNotice as the popup's click action makes each dismissal show the next
            // queued notice; the download is handed to the popup and not disposed here.
            UIPopupActivity.OnClickAction onClickAction = ShowNotice;
            data["URL"] = currNotice.url;
            data["WWW"] = currNotice.www;
            data["Action"] = onClickAction;
            if (currNotice.hasLink == true)
                data["Link"] = currNotice.link;
            if (currNotice.useDontShow == true)
                data["UseDontShow"] = currNotice.useDontShow;
            UIPopupUtil.ShowPopup("EventNoticePopup", data, true);
        }

        /// <summary>
        /// Uses the current locale code and falls back to the "en" entry, which must then exist or
        /// the dictionary lookup throws.
        /// </summary>
        public static string GetLocaleMessage(Dictionary<string, string> messages)
        {
            string localeCode = getLocaleCode();

            string message;
            if (messages.ContainsKey(localeCode))
            {
                message = messages[localeCode];
            }
            else
            {
                message = messages["en"];
            }

            return message;
        }

        public static string GetMaintenanceTime(object utcStartTime, object utcEndTime)
        {
            // Convert.ToDateTime parses with the current culture. ToLocalTime treats a value with
            // no time zone as UTC, and leaves a value parsed with an explicit offset as already
            // local. The output reads "(start date start time ~ end date end time)" in short local
            // formats.
            DateTime startTime = Convert.ToDateTime(utcStartTime).ToLocalTime();
            DateTime endTime = Convert.ToDateTime(utcEndTime).ToLocalTime();

            string maintenanceTime = string.Format("({0} {1} ~ {2} {3})",
                startTime.ToShortDateString(),
                startTime.ToShortTimeString(),
                endTime.ToShortDateString(),
                endTime.ToShortTimeString());

            return maintenanceTime;
        }


        /// <summary>
        /// Takes the part of the LangId name before the first underscore, lowercased, so Kor_Kor
        /// gives "kor". If that part contains lowercase "zh", the second part is kept after a
        /// hyphen, so a name like zh_TW would give "zh-tw". None and All give "en".
        /// </summary>
        private static string getLocaleCode()
        {
            LangId langId = StringTable.Language;

            string localeCode = "en";

            if (langId != LangId.None && langId != LangId.All)
            {
                string[] langIdString = langId.ToString().Split('_');
                localeCode = langIdString[0];

                if (localeCode.IndexOf("zh") > -1)
                {
                    localeCode = localeCode + "-" + langIdString[1];
                }
            }

            return localeCode.ToLower();
        }


        /// <summary>
        /// Test and Live choose the base address and any other environment throws; the query
        /// carries the game number, language and memberIdx as gusn.
        /// </summary>
        public static string GetFeedbackUrl(long memberIdx)
        {
            string url = null;

            var config = Champion.Util.Settings.Instance.norveVanConfig;

            switch (Champion.Util.Settings.Instance.PelvedexEnvironment)
            {
                case Consts.PelvedexEnvironment.Live:
                    url = "http://event.contoso.example/gamereview";
                    break;
                case Consts.PelvedexEnvironment.Test:
                    url = "http://ts-event.contoso.example/gamereview";
                    break;
                default:
                    throw new Exception("대상서버 설정 에러");
            }

            string param = "ssn=$SSN$&lang=$LANG$&gusn=$GUSN$";
            string message = config.Substituir(param);
            message = message.Replace("$GUSN$", memberIdx.ToString());

            return $"{url}?{message}";
        }

        public static string GetWebNoticeUrl(string url, PlatformType platform, string usn, long memberIdx)
        {
            // The raw url is stored before the empty check, so an empty url also clears
            // WebNoticeUrl and makes hasWebNotice false.
            WebNoticeUrl = url;

            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }

            string parameter = @"ssn=$SSN$&market=$MARKET$&zone=$ZONE$&lang=$LANG$&country=$COUNTRY$&pelvedex_ptype=$PLATFORM$&pelvedex_pusn=$USN$&pelvedex_world=1&pelvedex_gusn=$GUSN$&pelvedex_deviceId=&pelvedex_fp=$FP$";

            var urlBuilder = new System.Text.StringBuilder();
            urlBuilder.Append(WebNoticeUrl);

            // An address that already carries ssn= keeps its own value, and the template drops its
            // copy.
            if (WebNoticeUrl.Contains("ssn="))
            {
                parameter = parameter.Replace("ssn=$SSN$&", string.Empty);
            }

            var config = Champion.Util.Settings.Instance.norveVanConfig;

            var ssn = config.Ssn;
            var platformStr = ((int)platform).ToString();
            usn = UnityEngine.WWW.EscapeURL(usn);
            var gusn = memberIdx.ToString();
            // ResourceManager.MakeMd5 is applied to the concatenated fields, using the escaped
            // usn: ssn "100", platform 2, usn "u" and memberIdx 7 give the input "1002u17".
            string fpvalue = string.Format("{0}{1}{2}{3}{4}", ssn, platformStr, usn, 1, memberIdx);
            var fp = ResourceManager.MakeMd5(fpvalue);

            parameter = config.Substituir(parameter);
            parameter = parameter.Replace("$PLATFORM$", platformStr);
            parameter = parameter.Replace("$USN$", usn);
            parameter = parameter.Replace("$GUSN$", gusn);
            parameter = parameter.Replace("$FP$", fp);
            parameter = parameter.Replace("DEVICEID", MaldivesUnity.MaldivesNotification.Instance.NotificationDeviceID);

            // The query is joined with & when the address already has a query string, otherwise
            // with ?.
            if (WebNoticeUrl.Contains("?"))
            {
                urlBuilder.Append('&');
            }
            else
            {
                urlBuilder.Append('?');
            }
            urlBuilder.Append(parameter);

            return urlBuilder.ToString();
        }
    }
}
