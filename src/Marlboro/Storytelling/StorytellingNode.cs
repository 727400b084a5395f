using System.Collections.Generic;

namespace Marlboro.Storytelling
{
	// A step of a storytelling: the lines played together.
	public class StorytellingNode
	{
		public int storytellingId;
		public int node;
		public List<StorytellingData> storytellingDataList = new List<StorytellingData>();
	}
}
