// Stands in for the game's server: an error answer (RESULT_CODE, ERROR_LEVEL, ERROR_MESSAGE) raised by a handler.
using System;

namespace GameServer
{
	public class ServerError : Exception
	{
		public ServerError(int code, string message, bool fatal = false) : base(message)
		{
			this.Code = code;
			this.Fatal = fatal;
		}

		public int Code { get; private set; }

		/// <summary>
		/// The client restarts the game on a FATAL error.
		/// </summary>
		public bool Fatal { get; private set; }
	}
}
