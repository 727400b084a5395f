using System.Collections.Generic;

using Facebook.Unity;
using Marlboro.GameAuth;
using Champion.SocialPlatforms;

namespace Champion
{
	/// <summary>
	/// The sign-in platforms of this device (an Android one): the guest account always; the device's own
	/// (Google Play) when its sign-in service is there, which it isn't here; Facebook through its SDK, whose
	/// sign-in asks the player in its dialog. The login panel shows the platforms supported; a
	/// platform not available can't be signed in with.
	/// </summary>
	public static class CustomSocial
	{
		private static readonly Dictionary<PlatformType, ISocialPlatform> platforms = new Dictionary<PlatformType, ISocialPlatform>();

		/// <summary>
		/// The device's own platform, tried first by the automatic sign-in.
		/// </summary>
		public static PlatformType DefaultPlatform
		{
			get { return PlatformType.GooglePlay; }
		}

		/// <summary>
		/// The other platform the login panel offers.
		/// </summary>
		public static PlatformType ExtraPlatform
		{
			get { return PlatformType.Facebook; }
		}

		/// <summary>
		/// The platform is one this build offers on this device.
		/// </summary>
		public static bool IsSupport(PlatformType platform)
		{
			return platform == PlatformType.Guest || platform == CustomSocial.DefaultPlatform || platform == CustomSocial.ExtraPlatform;
		}

		/// <summary>
		/// The platform can be signed in with now: the guest always, Facebook once its SDK is there, the
		/// device's own platform only with its sign-in service (missing here).
		/// </summary>
		public static bool IsAvailable(PlatformType platform)
		{
			switch (platform)
			{
			case PlatformType.Guest:
				return true;
			case PlatformType.Facebook:
				if (!FB.IsInitialized)
				{
					FB.Init();
				}
				return FB.IsInitialized;
			default:
				return false;
			}
		}

		/// <summary>
		/// The platform's social side; null for a platform that has none (the guest, the device's own here).
		/// </summary>
		public static ISocialPlatform Get(PlatformType platform)
		{
			if (platform != PlatformType.Facebook)
			{
				return null;
			}
			ISocialPlatform social;
			if (!CustomSocial.platforms.TryGetValue(platform, out social))
			{
				social = new FacebookPlatform();
				CustomSocial.platforms[platform] = social;
			}
			return social;
		}

		/// <summary>
		/// The game came back in front (or went behind): back in front, Facebook counts the app's activation, as
		/// its SDK asks on every resume.
		/// </summary>
		public static void OnApplicationFocus(bool focus)
		{
			if (focus && FB.IsInitialized)
			{
				FB.ActivateApp();
			}
		}
	}
}
