/*
 * Time and preference helpers for the client. UTCNow shifts the device clock by an offset learned
 * from the server's SERVER_TIME, and the expiry and remaining-time helpers measure against that
 * corrected clock. Most preference calls prefix keys with the logged-in member index, so each
 * account on a device keeps its own values. The Local variants and guest helpers use raw keys
 * shared by all accounts. Setters save PlayerPrefs at once.
 */
namespace MaldivesUnity.Util
{
    using System;
    using System.Text;

    using UnityEngine;

    using LitJson;

    using Champion;

    public class CommonUtil
    {
        /// <summary>
        /// Ticks added to DateTime.UtcNow to get server time; zero until RefreshServerTime runs.
        /// </summary>
        private static long serverTimeSpan = 0;

        public static DateTime UTCNow
        {
            get
            {
                return DateTime.UtcNow.AddTicks(serverTimeSpan);
            }
        }

        public static bool IsExpired(DateTime utcExpireTime)
        {
            // Counts as expired at the exact expiry instant too.
            return (UTCNow >= utcExpireTime);
        }

        public static TimeSpan GetRemainTime(DateTime utcExpireTime)
        {
            // Negative once the expiry time has passed.
            return (utcExpireTime - UTCNow);
        }

        public static DateTime GetDailyResetTime(DateTime now)
        {
            // Gives midnight at the start of the next calendar day, with Kind Unspecified; any
            // time on day D gives 00:00 of day D+1.
            DateTime tmp = now.AddDays(1);
            return new DateTime(tmp.Year, tmp.Month, tmp.Day, 0, 0, 0);
        }

        public static float CalculateUpdateSecond(TimeSpan remainTime, int digit)
        {
            // Returns 0 once time has run out and 1 otherwise.
            if (remainTime <= TimeSpan.Zero) {
                return 0;
            }
            
            return 1;
        }

        public static void RefreshServerTime(JsonData json)
        {
            // The offset is server ticks minus local UTC ticks. Example: a server 1000 ticks ahead
            // gives 1000, which UTCNow adds back.
            serverTimeSpan = (long)json["SERVER_TIME"] - DateTime.UtcNow.Ticks;
        }

        public static void Log(object message)
        {
        }

        public static void Log(MaldivesResult.ErrorLevel level, object message)
        {
        }

        protected static string GetPrefsKey(string key)
        {
            // Example: member 42 and key Volume give 42#Volume, so values written under another
            // member or before login are not visible.
            return string.Format("{0}#{1}", GameService.memberIdx, key);
        }

        public static void SetDateTime(string key, DateTime value)
        {
            // ToBinary keeps the Kind, so FromBinary in GetDateTime restores a local or UTC value
            // as stored.
            string strValue = value.ToBinary().ToString();
            SetString(key, strValue);
        }

        public static DateTime GetDateTime(string key, DateTime defaultValue = default(DateTime))
        {
            DateTime result = defaultValue;
            string str = GetString(key);
            long tmp = 0;

            // A missing or unparsable value falls back to defaultValue.
            if (long.TryParse(str, out tmp))
            {
                result = DateTime.FromBinary(tmp);
            }

            return result;
        }

        public static void SetVector3(string key, Vector3 value)
        {
            SetString(key, value.ToString("G9"));
        }

        public static Vector3 GetVector3(string key)
        {
            Vector3 vec = Vector3.zero;

            // Key検索
            string vecStr = GetString(key);
            // An empty or missing value and any parse failure both give a zero vector instead of
            // an exception.
            if (string.IsNullOrEmpty(vecStr))
            {
                return Vector3.zero;
            }

            // Vector3に変換
            try
            {
                vec = StringToVector3(vecStr);
            }
            catch (System.Exception)
            {
                return Vector3.zero;
            }

            return vec;
        }


        /// <summary>
        /// 文字列から Vector3 に変換する.
        /// </summary>
        /// <param name="sVector">"(x, y, z)" 形式の文字列</param>
        /// <returns>変換された Vector3</returns>
        public static Vector3 StringToVector3(string sVector)
        {
            // Remove the parentheses
            if (sVector.StartsWith("(") && sVector.EndsWith(")"))
            {
                // Parentheses are stripped only when both are present. float.Parse uses the
                // current culture, and fewer than three parts throws.
                sVector = sVector.Substring(1, sVector.Length - 2);
            }

            // split the items
            string[] sArray = sVector.Split(',');

            // store as a Vector3
            Vector3 result = new Vector3(
                float.Parse(sArray[0]),
                float.Parse(sArray[1]),
                float.Parse(sArray[2]));

            return result;
        }

        public static void SetJson(string key, object value)
        {
            string jsonString = JsonMapper.ToJson(value);
            SetString(key, jsonString);
        }

        public static T GetJson<T>(string key)
        {
            string json = GetString(key);
            T value = JsonMapper.ToObject<T>(json);

            return value;
        }

        public static void SetString(string key, string value)
        {
            key = GetPrefsKey(key);
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        public static string GetString(string key, string defaultValue = null)
        {
            key = GetPrefsKey(key);
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            key = GetPrefsKey(key);
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            key = GetPrefsKey(key);
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            key = GetPrefsKey(key);
            PlayerPrefs.SetFloat(key, value);
            PlayerPrefs.Save();
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            key = GetPrefsKey(key);
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            key = GetPrefsKey(key);

            // HasKey is checked first so an absent key returns defaultValue; any non-zero stored
            // int reads as true.
            if (PlayerPrefs.HasKey(key) == false)
            {
                return defaultValue;
            }

            int value = PlayerPrefs.GetInt(key, 0);
            return (value == 0 ? false : true);
        }

        public static void SetBool(string key, bool value)
        {
            int tmp = value ? 1 : 0;

            key = GetPrefsKey(key);
            PlayerPrefs.SetInt(key, tmp);
            PlayerPrefs.Save();
        }

        public static void DeleteKey(string key)
        {
            key = GetPrefsKey(key);
            // Unlike the setters, this is not followed by Save.
            PlayerPrefs.DeleteKey(key);
        }

		public static bool HasKey(string key)
		{
			// A null or empty key reports false before any prefix is added.
			if (string.IsNullOrEmpty(key))
			{
				return false;
			}

			key = GetPrefsKey(key);
			return PlayerPrefs.HasKey(key);
		}

        protected static string GetPrefs(string key)
        {
            key = GetPrefsKey(key);
            return PlayerPrefs.GetString(key);
        }

        public static void SetLocalPrefs(string key, string value)
        {
            // Uses the raw key without the member prefix, so the value is shared by all members on
            // the device.
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        public static string GetLocalPrefs(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        public static string GetLocalPrefs(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void DeleteLocalPrefs(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public static int GetTimezone(bool ignoreSummerTime)
        {
            // Takes local time minus UTC from two separate clock reads, then rounds to the
            // nearest minute; an offset of 539.99 minutes gives 540.
            TimeSpan offset = DateTime.Now - DateTime.UtcNow;

            if (ignoreSummerTime && TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now))
            {
                // During daylight saving, ignoreSummerTime takes one hour off.
                offset -= new TimeSpan(1, 0, 0);
            }

            return (int)Math.Round(offset.TotalMinutes, MidpointRounding.AwayFromZero);
        }

        public static DateTime GetLocalTimeFromUtc(DateTime utc)
        {
            // Applies the offset in force now, not the one at the given time.
            return utc + new TimeSpan(0, GetTimezone(false), 0);
        }

        public static DateTime GetUtcTimeFromLocal(DateTime local)
        {
            return local - new TimeSpan(0, GetTimezone(false), 0);
        }

        public static string GetGuestUserId()
        {
            // Guest identity is stored device-wide under unprefixed keys and defaults to an empty
            // string.
            return GetLocalPrefs("MALDIVES_ACCOUNT_NEW_GUEST_ID", string.Empty);
        }

        public static void SetGuestUserId(string uid)
        {
            SetLocalPrefs("MALDIVES_ACCOUNT_NEW_GUEST_ID", uid);
        }

        public static void SetGuestToken(string token)
        {
            SetLocalPrefs("MALDIVES_ACCOUNT_NEW_GUEST_TOKEN", token);
        }
    }
}
