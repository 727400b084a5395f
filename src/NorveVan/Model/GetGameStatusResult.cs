/*
 * Holds the game status reply. Code, Msg, Url and ext are mapped from JSON keys; the resource
 * pair, version status, nested messages and GlobalMsg are filled later by code.
 * GetGameStatusResponse.ParseResult sets the nested messages and ParseExtData splits ext.
 * GetMessage picks the text to show, preferring a localized global message over Msg.
 */
using MaldivesUnity.LitJson;
using MaldivesUnity;
using Marlboro.StringTable;
using System.Collections.Generic;
using UnityEngine;

namespace NorveVan.Model
{
    public class GetGameStatusResult : NorveVanResult
    {
        [JsonAttrib(Name = "Code")]
        public string Code
        {
            get;
            private set;
        }

        [JsonAttrib(Name = "Msg")]
        public string Msg
        {
            get;
            private set;
        }

        [JsonAttrib(Name = "Url")]
        public string Url
        {
            get;
            private set;
        }

        [JsonAttrib(Name = "ext")]
        public string ExtData
        {
            get;
            private set;
        }

        /// <summary>
        /// Set only by ParseExtData, so it stays null until that method runs on an ext value with
        /// at least two parts.
        /// </summary>
        public string ResourcesUrl
        {
            get;
            private set;
        }

        public string ResourcesKey
        {
            get;
            private set;
        }

        public string VersionStatus
        {
            get;
            internal set;
        }

        public MaintenanceInfo MaintenanceMsg
        {
            get;
            internal set;
        }

        public MarketUpdateInfo MarketUpdateMsg
        {
            get;
            internal set;
        }

        public class MaintenanceInfo
        {
            [JsonAttrib(Name = "utcStartTime")]
            public string UtcStartTime { get; private set; }

            [JsonAttrib(Name = "utcEndTime")]
            public string UtcEndTime { get; private set; }

            [JsonAttrib(Name = "messages")]
            public Dictionary<string, string> Messages { get; private set; }
        }

        public class MarketUpdateInfo
        {
            [JsonAttrib(Name = "messages")]
            public Dictionary<string, string> Messages { get; private set; }
        }

        /// <summary>
        /// Filled by ParseGlobalMsg and never cleared, so a value set once survives later calls
        /// that match nothing.
        /// </summary>
        public string GlobalMsg
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs ParseGlobalMsg itself, so callers need no earlier call; Msg is the fallback when no
        /// matching localized message was built.
        /// </summary>
        public string GetMessage()
        {
            ParseGlobalMsg();
            return string.IsNullOrEmpty(GlobalMsg) ? Msg : GlobalMsg;
        }

        public void ParseExtData()
        {
            if (string.IsNullOrEmpty(ExtData))
                return;

            // Example: ext "abc,def,ghi" gives key "abc" and URL "def", and parts after the second
            // are ignored; a value without a comma leaves both properties untouched.
            string[] extData = ExtData.Split(new char[] { ',' });

            if (extData == null || 2 > extData.Length)
                return;

            ResourcesKey = extData[0];
            ResourcesUrl = extData[1];
        }

        public void ParseGlobalMsg()
        {
            // Code "1" builds the maintenance text followed by its local time range, and "2" the
            // market update text; any other code leaves GlobalMsg as it was.
            if (Code.Equals("1"))
            {
                if(MaintenanceMsg != null && MaintenanceMsg.Messages.Count != 0)
                {
                    string message = NorveVanHelper.GetLocaleMessage(MaintenanceMsg.Messages);
                    string maintenanceTime = NorveVanHelper.GetMaintenanceTime(MaintenanceMsg.UtcStartTime, MaintenanceMsg.UtcEndTime);
                    GlobalMsg = string.Format("{0}\n{1}", message, maintenanceTime);
                }
            }
            else if (Code.Equals("2"))
            {
                if(MarketUpdateMsg != null && MarketUpdateMsg.Messages.Count != 0)
                {
                    GlobalMsg = NorveVanHelper.GetLocaleMessage(MarketUpdateMsg.Messages);
                }
            }
        }
    }
}
