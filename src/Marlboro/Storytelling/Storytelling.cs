using System.Collections.Generic;

namespace Marlboro.Storytelling
{
	// A storytelling being played: its steps and the one it is at (the first when it starts).
	public class Storytelling
	{
		private readonly List<StorytellingNode> nodes;
		private readonly int current;

		public Storytelling(List<StorytellingNode> nodes)
		{
			this.nodes = nodes ?? new List<StorytellingNode>();
			current = 0;
		}

		public StorytellingNode GetCurrentNode()
		{
			return current < nodes.Count ? nodes[current] : null;
		}
	}
}
