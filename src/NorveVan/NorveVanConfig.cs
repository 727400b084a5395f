/*
 * Serializable client settings, edited in the Unity inspector: game and bundle identifiers,
 * market, timeout, retry count, community address and terms links per language. Substituir fills
 * the $…$ placeholders shared by the request templates, and GetTerms picks the terms set for a
 * language.
 */
using System;
using Champion.Util;
using Marlboro.StringTable;
using UnityEngine;

namespace NorveVan
{
    [Serializable]
    public class NorveVanConfig
    {
        [SerializeField, Tooltip("Contoso에서 관리하는 게임 식별 번호")]
        private string _ssn;
        /// <summary>
        /// 게임 식별 번호
        /// </summary>
        public string Ssn
        {
            get { return this._ssn; }
        }

        [SerializeField, Tooltip("Contoso에서 관리하는 게임 번들 문자열")]
        private string _bundleid;
        /// <summary>
        /// 게임 번들 문자열
        /// </summary>
        public string Bundleid
        {
            get { return this._bundleid; }
        }

        [SerializeField, Tooltip("상점 코드")]
        private Market _market;
        /// <summary>
        /// 상점 코드
        /// </summary>
        public Market Market
        {
            get { return this._market; }
        }

        /// <summary>
        /// 서버 통신시 타임아웃 시간(초)
        /// </summary>
        [SerializeField, Tooltip("서버 통신시 타임아웃 시간(초)")]
        private float _timeOutSecond = 5f;

        public float timeOutSecond
        {

            get { return this._timeOutSecond; }
        }

        /// <summary>
        /// 서버 통신시 재시도 횟수
        /// </summary>
        [SerializeField, Tooltip("서버 통신시 재시도 횟수")]
        private int _retryCount = 2;

        public int retryCount
        {
            get { return this._retryCount; }
        }

        [SerializeField, Tooltip("Contoso 에서 관리하는 공식카페 주소")]
        private string _CommunityUrl;
        public string communityURL
        {
            get { return this._CommunityUrl; }
        }

        /// <summary>
        /// Always reports Korea, whatever the device region.
        /// </summary>
        public ZoneCode zone
        {
            get { return ZoneCode.Korea; }
        }

        public Lang lang
        {
            // Derived from the user's language on every read, so it follows changes made at
            // runtime.
            get { return MaldivesLocale.ConvertToLang(MaldivesLocale.userLanguage); }
        }


        [Serializable]
        public struct Terms
        {
            public string policy;
            public string privacy;
            public string cancel;
        }

        [SerializeField]
        public Terms termsEN;

        [SerializeField]
        public Terms termsKR;

        public string Substituir(string parameter)
        {
            // Each pair is applied in order with string.Replace. Placeholders missing from the
            // input are skipped, others such as $USN$ are left for the caller, and a null value
            // removes its placeholder. Market and zone go out as enum numbers, and the language as
            // its enum name with underscores turned into hyphens. Example: "ssn=$SSN$" with _ssn
            // "123" becomes "ssn=123".
            foreach (var s in new[] {
        //키  치환값
        new[] {"$SSN$", _ssn},
        new[] {"$BUNDLEID$", _bundleid},
        new[] {"$MARKET$", ((int)_market).ToString()},
        new[] {"$GAMEVERSION$", Champion.BuildVersion.Version},
        new[] {"$LANG$", lang.ToString().Replace('_', '-')},
        new[] {"$ZONE$", ((int)zone).ToString()},
        new[] {"$COUNTRY$", MaldivesNative.GetCountryCode()},})
            {
                var key = s[0];
                var value = s[1];

                parameter = parameter.Replace(key, value);
            }
            return parameter;
        }


        /// <summary>
        /// Only Korean gets termsKR; every other language, None included, falls back to termsEN.
        /// </summary>
        public Terms GetTerms(LangId language)
        {
            switch (language)
            {
                case Marlboro.StringTable.LangId.Kor_Kor:
                    return termsKR;
                default:
                    return termsEN;
            }
        }
    }
}
