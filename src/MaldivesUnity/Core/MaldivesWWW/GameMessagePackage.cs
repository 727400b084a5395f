using System;
using System.Collections.Generic;
using MaldivesUnity.LitJson;

namespace MaldivesUnity.Core.MaldivesWWW
{
	/// <summary>
	/// The game messages (GAME_MSG_LIST of "SystemMessage/RequestGameMessageList"): the news of the game
	/// the server holds for the player, newest first, and when it last changed them.
	/// </summary>
	public class GameMessagePackage
	{
		[JsonAttrib(Name = "MESSAGE_LIST")]
		public List<string> MessageList = new List<string>();
		[JsonAttrib(Name = "UPDATE_TIME")]
		public DateTime UpdateTime;
	}
}
