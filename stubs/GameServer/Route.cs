// Stands in for the game's server: how one path is answered (a JSON answer or, for the web pages the client opens,
// a page), whether it needs a session and whether it changes the state.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Route
	{
		/// <summary>
		/// The JSON answer (for a POST of the game's wire format, RESULT_CODE is added).
		/// </summary>
		public Func<Call, JsonObject> Answer;

		/// <summary>
		/// A page (text/html) instead of a JSON answer.
		/// </summary>
		public Func<Call, string> Page;

		/// <summary>
		/// A picture (image/png bytes) instead of a JSON answer.
		/// </summary>
		public Func<Call, byte[]> Picture;

		/// <summary>
		/// The packet must carry a live session (SESSION_KEY, MEMBER_IDX).
		/// </summary>
		public bool NeedsSession;

		/// <summary>
		/// The answer may change the state (it is saved afterwards).
		/// </summary>
		public bool Changes;

		/// <summary>
		/// A GET (the status, notice and terms services) rather than the game's POST.
		/// </summary>
		public bool IsGet;
	}
}
