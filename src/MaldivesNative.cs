using System.Globalization;

using UnityEngine;

/// <summary>
/// The game's native device plug-in, as the device that runs this build has it: no native library.
/// The country comes from the system's region, vibration goes to the engine, and there is no
/// anti-cheat library to make a cookie.
/// </summary>
public static class MaldivesNative
{
	public const string UnknownCountryCode = "ZZ";

	/// <summary>
	/// The country of the game's home market (the service's zone, ZoneCode.Korea).
	/// </summary>
	private const string HomeCountryCode = "KR";

	/// <summary>
	/// Whether the device is in the game's home market (which shows the home market's terms and
	/// night-notification rules): a device whose country is the home market's.
	/// </summary>
	public static bool IsDomestic()
	{
		return MaldivesNative.GetCountryCode() == MaldivesNative.HomeCountryCode;
	}

	/// <summary>
	/// The device's two-letter country code, UnknownCountryCode when the system names no country.
	/// </summary>
	public static string GetCountryCode()
	{
		try
		{
			string code = RegionInfo.CurrentRegion.TwoLetterISORegionName;
			if (code != null && code.Length == 2 && code != "IV")
			{
				return code.ToUpperInvariant();
			}
		}
		catch (System.ArgumentException)
		{
		}
		return MaldivesNative.UnknownCountryCode;
	}

	public static void Vibrate(long milliseconds)
	{
		if (milliseconds > 0)
		{
			Handheld.Vibrate();
		}
	}

	/// <summary>
	/// The anti-cheat cookie for a server seed, made by the native anti-cheat library. A device
	/// without that library has none: null. (The server answers its seed request without a seed when it
	/// doesn't check cookies; then this isn't called.)
	/// </summary>
	public static string GetXignCodeCookie(string seed)
	{
		return null;
	}
}
