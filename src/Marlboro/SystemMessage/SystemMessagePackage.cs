using System;
using System.Collections.Generic;
using MaldivesUnity.LitJson;

namespace Marlboro.SystemMessage
{
	// The system messages the server holds for the player (SYSTEM_MSG_LIST), newest first, and when it last
	// changed them.
	public class SystemMessagePackage
	{
		[JsonAttrib(Name = "MESSAGE_LIST")]
		public List<string> MessageList = new List<string>();

		[JsonAttrib(Name = "UPDATE_TIME")]
		public DateTime UpdateTime;
	}
}
