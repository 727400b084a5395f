/*
 * Defines the request and response base types. A concrete request supplies test and live addresses
 * and a query template; CreateWWW picks an address by environment, fills the template and starts
 * the download. A response creates its request type by reflection in its constructor. It exposes
 * polling state (done, error, timeout, retry) for NorveVanClient.Run and parses the body once into
 * a NorveVanResult subclass.
 */
using System;
using System.Text;
using Champion.Util;
using MaldivesUnity;
using UnityEngine;

namespace NorveVan
{
    public abstract class NorveVanRequest
    {
        private const string USE_UDW_ORIGIN_KEY = "UseUDWOrigin";

        public static bool UseOrigin
        {
            // Persisted so the choice of origin host survives restarts: true is stored as 1, and
            // false deletes the key, which reads back as the default 0.
            get { return PlayerPrefs.GetInt(USE_UDW_ORIGIN_KEY, 0) > 0; }
            set
            {
                if (value == true)
                    PlayerPrefs.SetInt(USE_UDW_ORIGIN_KEY, 1);
                else
                    PlayerPrefs.DeleteKey(USE_UDW_ORIGIN_KEY);
                // Saving at once writes the flag to disk instead of waiting for a normal shutdown.
                PlayerPrefs.Save();
            }
        }

        public abstract string TestUrl
        {
            get;
        }

        public abstract string LiveUrl
        {
            get;
        }

        public abstract string Parameter
        {
            get;
        }

        internal UnityEngine.WWW CreateWWW()
        {
            StringBuilder url = new StringBuilder();

            switch (Champion.Util.Settings.Instance.PelvedexEnvironment)
            {
                case Consts.PelvedexEnvironment.Live:
                    url.Append(LiveUrl);
                    break;
                case Consts.PelvedexEnvironment.Test:
                    url.Append(TestUrl);
                    break;
                default:
                    // Environments other than Live and Test throw, so no request starts.
                    throw new Exception("대상서버 설정 에러");
            }

            url.Append('?');
            url.Append(Champion.Util.Settings.Instance.norveVanConfig.Substituir(Parameter));

            // 공백제거
            string tmpUrl = url.ToString();
            // Every space is removed from the finished URL rather than encoded, including any
            // inside substituted values.
            return new UnityEngine.WWW(tmpUrl.Replace(" ", string.Empty));
        }
    }

    public abstract class NorveVanResponse : IDisposable
    {
        private UnityEngine.WWW _www;

        private NorveVanResult _result;

        private float _beginTime;

        private int _retryCount;

        internal NorveVanResponse()
        {
            // The request type needs a public parameterless constructor; the download starts here,
            // and the retry budget is copied from retryCountMax.
            var request = (NorveVanRequest)Activator.CreateInstance(this.requestType);
            this.www = request.CreateWWW();
            this._retryCount = this.retryCountMax;
        }

        protected abstract Type requestType { get; }
        protected abstract Type resultType { get; }


        protected virtual float timeOutSecond
        {
            get { return 15f; }
        }

        protected virtual int retryCountMax
        {
            get { return 0; }
        }

        #region 프로퍼티

        /// <summary>
        /// Checked in order: no download gives null, then the download's own error, then the
        /// timeout text; after Result has disposed the download this is null.
        /// </summary>
        public string errorMessage
        {
            get
            {
                if (this.www == null)
                    return null;

                if (this.www.error != null)
                    return this.www.error;

                if (this.timeOut == true)
                    return string.Format("[NETWORK] Request TimeOut\nBEGIN: {0}\tTIMEOUT: {1}", this._beginTime, this.timeOutSecond);

                return null;
            }
        }

        public bool IsDone
        {
            get { return (this.www != null && this.www.isDone); }
        }

        public float Progress
        {
            get { return this.www.progress; }
        }

        public bool error
        {
            get { return (string.IsNullOrEmpty(this.errorMessage) == false); }
        }

        public bool canRetry
        {
            get { return (this._retryCount > 0); }
        }

        public bool timeOut
        {
            // Example: a download started at 10.0 s with a 15 s limit counts as timed out from
            // 25.0 s on, unless it has finished.
            get { return (this.IsDone == false && UnityEngine.Time.realtimeSinceStartup >= this._beginTime + this.timeOutSecond); }
        }

        public float waitingTime
        {
            get { return UnityEngine.Time.realtimeSinceStartup - this._beginTime; }
        }

        public string url
        {
            get { return (this.www != null) ? this.www.url : string.Empty; }
        }

        private UnityEngine.WWW www
        {
            get { return this._www; }
            set
            {
                // Each new download resets the start time, so a Retry gets a full timeout window
                // again.
                this._www = value;
                if (value != null)
                    this._beginTime = UnityEngine.Time.realtimeSinceStartup;
            }
        }

        public NorveVanResult Result
        {
            get
            {
                // Parsing happens once and is cached, while an errored download yields null
                // without caching. The download is disposed after parsing, so IsDone, url and
                // errorMessage afterwards behave as if no request existed.
                if (this._result == null && this.www != null && this.www.isDone == true)
                {
                    if (string.IsNullOrEmpty(this.www.error) == false)
                        return null;

                    this._result = ParseResult(this.www.text);
                    if (this.www != null)
                    {
                        this.www.Dispose();
                        this.www = null;
                    }
                }

                return this._result;
            }
        }

        #endregion

        internal virtual NorveVanResult ParseResult(string json)
        {
            return MaldivesUnity.LitJson.JsonMapper.ToObject(json, this.resultType) as NorveVanResult;
        }

        public void Dispose()
        {
            if (this.www != null)
            {
                this.www.Dispose();
                this.www = null;
            }
        }

        /// <summary>
        /// Example: retryCountMax 2 allows two retries, three downloads in all; each new download
        /// reuses the previous URL.
        /// </summary>
        public void Retry()
        {
            if (this.canRetry == false)
                return;

            this._retryCount--;
            string retryUrl = this.url;
            if (this.www != null)
            {
                this.www.Dispose();
                this.www = null;
            }

            this.www = new UnityEngine.WWW(retryUrl);
        }
    }

    /// <summary>
    /// Common base for parsed results; with only an internal constructor, no type outside this
    /// assembly can derive from it.
    /// </summary>
    public abstract class NorveVanResult
    {
        internal NorveVanResult()
        {
        }
    }
}
