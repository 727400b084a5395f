using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Marlboro.Common
{
	/// <summary>
	/// The server certificate check for the game's HTTPS requests while MaldivesUnityController lives:
	/// a certificate is accepted when the platform finds no fault with it. (Requests to plain http
	/// addresses, as the stand-in server's, involve no certificate.)
	/// </summary>
	public static class MaldivesCertificatePolicy
	{
		private static int registered;

		public static void Register()
		{
			if (MaldivesCertificatePolicy.registered++ == 0)
			{
				ServicePointManager.ServerCertificateValidationCallback = MaldivesCertificatePolicy.Validate;
			}
		}

		public static void Unregister()
		{
			if (MaldivesCertificatePolicy.registered > 0 && --MaldivesCertificatePolicy.registered == 0)
			{
				ServicePointManager.ServerCertificateValidationCallback = null;
			}
		}

		private static bool Validate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
		{
			return errors == SslPolicyErrors.None;
		}
	}
}
