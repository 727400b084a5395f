// Stands in for the game's server: one request as a handler sees it (the packet, the member its session names,
// the query of a GET, the server's own address).
using System.Collections.Specialized;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Call
	{
		public GameState State;

		/// <summary>
		/// The path without its leading slash ("Game/requestGameData", "API/GetServiceInfo.aspx").
		/// </summary>
		public string Path;

		/// <summary>
		/// The packet of a POST (an empty object for a GET).
		/// </summary>
		public JsonObject Body;

		/// <summary>
		/// The query of a GET.
		/// </summary>
		public NameValueCollection Query;

		/// <summary>
		/// The member whose session the packet carries (null on the requests made before login).
		/// </summary>
		public Member Member;

		/// <summary>
		/// This server as the client reached it ("http://127.0.0.1:5080").
		/// </summary>
		public string BaseUrl;

		public string Arg(string name, string fallback = "")
		{
			string value = this.Query == null ? null : this.Query[name];
			return value ?? fallback;
		}

		/// <summary>
		/// The member, which must have made its character (the lobby's requests).
		/// </summary>
		public Member Boxer
		{
			get
			{
				if (this.Member == null)
				{
					throw new ServerError(ErrorCode.InvalidSession, "no session");
				}
				if (!this.Member.HasCharacter)
				{
					throw new ServerError(ErrorCode.NoCharacter, "the member has no character yet");
				}
				return this.Member;
			}
		}
	}
}
