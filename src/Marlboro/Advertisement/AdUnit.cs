using System;
using MaldivesUnity.LitJson;

namespace Marlboro.Advertisement
{
	/// <summary>
	/// The server's state of one ad unit for the player (an item of AD_INFO_LIST): how many times it may
	/// still be watched today, how many times it was used, when it may be watched again, and its value,
	/// which each feature reads in its own way (the free searches it grants, the reward multiplier of a
	/// bonus).
	/// </summary>
	public class AdUnit
	{
		[JsonAttrib("AD_ID")]
		public int ID;

		[JsonAttrib("VALUE")]
		public int Value;

		[JsonAttrib("REMAIN_COUNT")]
		public int RemainCount;

		[JsonAttrib("USE_COUNT")]
		public int UseCount;

		[JsonAttrib("NEXT_TIME")]
		public DateTime NextTime;
	}
}
