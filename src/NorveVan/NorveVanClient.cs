/*
 * Drives the service requests from a singleton MonoBehaviour. Each request builds a response
 * object, and building it already starts the download. The Run coroutine then polls it every frame
 * until it finishes, fails or times out, retrying within the response's own budget. Game status
 * and notice requests fall back once between the normal and origin live hosts through the
 * persisted UseOrigin flag. Notice results flow into NorveVanHelper, which stores them and starts
 * loading them. The static helpers build the help desk link and open the withdrawal page.
 */
using System;
using System.Collections;
using NorveVan.Model;
using Marlboro;
using Marlboro.GameAuth;
using Marlboro.StringTable;
using MaldivesUnity;

namespace NorveVan
{
    public class NorveVanClient : MonoSingleton<NorveVanClient>
    {
        /// <summary>
        /// 게임상태 요청
        /// </summary>
        public void RequestGameStatus(Action<GetGameStatusResult> successCallback, Action<string> failedCallback)
        {
            var response = new GetGameStatusResponse();
            // On failure the flag is flipped before recursing, because the next response reads
            // UseOrigin while it is constructed. A failure while already on the origin host clears
            // the flag and reports, so at most two top-level attempts are made. A success on
            // origin leaves the flag set for later runs.
            MonoBehaviorEx.StartCoroutine(this, Run(response, successCallback, error =>
            {
                if (NorveVanRequest.UseOrigin == true)
                {
                    NorveVanRequest.UseOrigin = false;
                    failedCallback?.Invoke(error);
                }
                else
                {
                    NorveVanRequest.UseOrigin = true;
                    RequestGameStatus(successCallback, failedCallback);
                }
            }), e => failedCallback?.Invoke(e?.ToString()));
        }

        public void RequestNoticeUrl()
        {
            var response = new GetNoticeUrlResponse();
            // Same host fallback as RequestGameStatus, but a final failure is dropped without any
            // callback.
            MonoBehaviorEx.StartCoroutine(this, Run<GetNoticeUrlResult>(response, OnRequestNoticeUrl, error =>
            {
                if (NorveVanRequest.UseOrigin == true)
                {
                    NorveVanRequest.UseOrigin = false;
                }
                else
                {
                    NorveVanRequest.UseOrigin = true;
                    RequestNoticeUrl();
                }
            }), e => { });
        }

        private void OnRequestNoticeUrl(GetNoticeUrlResult result)
        {
            NorveVanHelper.SetNotice(result);
            NorveVanHelper.LoadNotices();
        }

        /// <summary>
        /// Each frame checks errors before timeouts. A timeout with retries left starts a fresh
        /// download; otherwise the error text goes to failedCallback. Result is read only after the
        /// loop, because reading it disposes the download.
        /// </summary>
        private IEnumerator Run<RESULT>(NorveVanResponse response, Action<RESULT> successCallback, Action<string> failedCallback)
            where RESULT : NorveVanResult
        {
            while (response.IsDone == false)
            {
                if (response.error)
                {
                    failedCallback?.Invoke(response.errorMessage);
                    yield break;
                }

                if (response.timeOut)
                {
                    if (response.canRetry == false)
                    {
                        failedCallback?.Invoke(response.errorMessage);
                        yield break;
                    }
                    response.Retry();
                }


                yield return null;
            }

            if (response.error)
            {
                failedCallback?.Invoke(response.errorMessage);
                yield break;
            }

            // The as cast yields null if the parsed result is not a RESULT.
            successCallback(response.Result as RESULT);
        }

        /// <summary>
        /// Hands over whatever Result the response holds at once, without waiting for the download.
        /// </summary>
        private IEnumerator RunCached<RESULT>(NorveVanResponse response, Action<RESULT> successCallback)
            where RESULT : NorveVanResult
        {
            successCallback(response.Result as RESULT);
            yield break;
        }

        public override void OnReset()
        {
        }

        public static string GetCsUrl(string uid, string userName)
        {
            string testcs = "https://helpdesk.contoso.example";
            string cs = "https://helpdesk.contoso.example";
            string param = "game_name=$SSN$&user_nickname=$NICKNAME$&user_app_id=$USN$&device_info=$DEVICEINFO$&game_ver=$GAMEVERSION$&os_ver=$OSVER$&platform=$MARKET$";

            System.Text.StringBuilder url = new System.Text.StringBuilder();
            var config = Champion.Util.Settings.Instance.norveVanConfig;

            switch (Champion.Util.Settings.Instance.PelvedexEnvironment)
            {
                case Consts.PelvedexEnvironment.Test:
                    url.Append(testcs);
                    break;
                case Consts.PelvedexEnvironment.Live:
                    url.Append(cs);
                    break;
                default:
                    throw new Exception("대상서버 설정 에러");
            }


            // The first pass fills the game, market and version placeholders; the user-specific
            // ones are then replaced with URL-escaped values.
            param = config.Substituir(param);

            param = param.Replace("$USN$", UnityEngine.WWW.EscapeURL(uid));
            param = param.Replace("$DEVICEINFO$", UnityEngine.WWW.EscapeURL(UnityEngine.SystemInfo.deviceModel));
            param = param.Replace("$OSVER$", UnityEngine.WWW.EscapeURL(UnityEngine.SystemInfo.operatingSystem));
            param = param.Replace("$NICKNAME$", UnityEngine.WWW.EscapeURL(userName));

            url.Append('?');
            url.Append(config.Substituir(param));

            // The nation code is appended only when the string table defines a non-empty entry for
            // it.
            string nation = string.Empty;
            if (StringTable.Instance.IsExist("Help_Desk_Nation") == true)
                nation = StringTable.Instance.GetItem("Help_Desk_Nation");

            if (!string.IsNullOrEmpty(nation))
            {
                url.AppendFormat("&n={0}", nation);
            }

            return url.ToString();
        }

        public void OpenWithdraw()
        {
            var config = Champion.Util.Settings.Instance.norveVanConfig;
            var terms = config.GetTerms(StringTable.Language);

            if (string.IsNullOrEmpty(terms.cancel))
                return;

            UnityEngine.Application.OpenURL(terms.cancel);
        }
    }
}
