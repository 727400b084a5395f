/*
 * Links a notification key to an indicator, with an optional formatted key and a reset flag check.
 */
using Champion.Game;
using System;
using UnityEngine;

namespace Champion.UI
{
    [Serializable]
    public class NotificationIcon
    {
        public string keyName;
        public string valueName;
        public ResetFlag resetFlag;

        private string keyFormatName;

        /// <summary>
        /// Once Format has run, its result replaces keyName as the key.
        /// </summary>
        public string key { get { return ((string.IsNullOrEmpty(keyFormatName) == false) ? keyFormatName : keyName); } }

        public bool Match()
        {
            return NotificationExtension.Exist(key);
        }
        public void Format(params object[] args)
        {
            // Uses keyName as a format string: keyName "Quest_{0}" with argument 3 gives
            // "Quest_3".
            keyFormatName = string.Format(keyName, args);
        }

        public bool HasFlag(ResetFlag check)
        {
            // True when the two flag sets share at least one bit.
            int result = ((int)check & (int)resetFlag);
            return (result != 0);
        }
    }
}
