using System;
using System.Collections.Generic;
using MaldivesUnity.LitJson;
using Marlboro.Stat;

namespace Marlboro.Coach
{
	// A coach the player has (COACH_LIST): its name, the stats it trains and until when it is busy.
	public class Coach
	{
		[JsonAttrib(Name = "COACH_ID")]
		public int ID;

		[JsonAttrib(Name = "NAME")]
		public string Name;

		[JsonAttrib(Name = "TRAINABLE_STATS")]
		public List<TrainableStat> TrainableStats = new List<TrainableStat>();

		[JsonAttrib(Name = "USE_END_TIME")]
		public DateTime useEndTime;
	}
}
