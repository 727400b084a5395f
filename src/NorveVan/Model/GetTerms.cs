/*
 * Holds three text fields read from a terms reply, and a response type that pairs them with their
 * request type, casts the generic result and takes its timeout and retry limits from shared
 * configuration settings.
 */
using MaldivesUnity.LitJson;
using System;

namespace NorveVan.Model
{
    public class GetTermsResult : NorveVanResult
    {
        public GetTermsResult() { }
        
        [JsonAttrib(Name = "Terms")]
        public string Terms { get; private set; }

        [JsonAttrib(Name = "Privacy")]
        public string Privacy { get; private set; }

        /// <summary>
        /// The JSON key "Cancel" fills the Withdraw property, so the key and property names differ.
        /// </summary>
        [JsonAttrib(Name = "Cancel")]
        public string Withdraw { get; private set; }
    }

    public class GetTermsResponse : NorveVanResponse
    {
        public GetTermsResponse() : base() { }
        protected override Type requestType { get { return typeof(GetTermsRequest); } }
        protected override Type resultType { get { return typeof(GetTermsResult); } }
        /// <summary>
        /// Uses "as", so this is null when Result is null or of another type.
        /// </summary>
        public GetTermsResult TermsResult { get { return Result as GetTermsResult; } }
        /// <summary>
        /// The setting is read on each access, so changing it affects later reads.
        /// </summary>
        protected override float timeOutSecond { get { return Champion.Util.Settings<Champion.Util.Configuration>.Instance.timeoutSeconds; } }
        protected override int retryCountMax { get { return Champion.Util.Settings<Champion.Util.Configuration>.Instance.retryCount; } }
    }
}
