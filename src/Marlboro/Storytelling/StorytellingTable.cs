using System.Collections.Generic;

namespace Marlboro.Storytelling
{
	// The storytellings by id, each its steps in order (the lines of one node number together), and the
	// speakers' views.
	public class StorytellingTable : Marlboro.Xml.BaseTable<int, List<StorytellingNode>, StorytellingContainer, StorytellingTable>
	{
		private readonly Dictionary<int, StorytellingActorData> actors = new Dictionary<int, StorytellingActorData>();

		protected override void OnLoad(StorytellingContainer loaded)
		{
			actors.Clear();
			if (loaded == null)
			{
				return;
			}
			foreach (StorytellingData data in loaded.items)
			{
				List<StorytellingNode> nodes;
				if (!Items.TryGetValue(data.storytellingId, out nodes))
				{
					nodes = new List<StorytellingNode>();
					Items[data.storytellingId] = nodes;
				}
				StorytellingNode node = nodes.Find(n => n.node == data.node);
				if (node == null)
				{
					node = new StorytellingNode();
					node.storytellingId = data.storytellingId;
					node.node = data.node;
					nodes.Add(node);
				}
				node.storytellingDataList.Add(data);
			}
			foreach (List<StorytellingNode> nodes in Items.Values)
			{
				nodes.Sort((a, b) => a.node.CompareTo(b.node));
			}
			foreach (StorytellingActorData actor in loaded.actors)
			{
				actors[actor.Id] = actor;
			}
		}

		// A new play of the storytelling; null for an id the table lacks.
		public Storytelling CreateStorytelling(int storytellingId)
		{
			List<StorytellingNode> nodes;
			if (!Items.TryGetValue(storytellingId, out nodes))
			{
				return null;
			}
			return new Storytelling(nodes);
		}

		// The speakers of the storytelling, each once; an actor the table lacks has no view.
		public List<StorytellingActorData> GetActorList(int storytellingId)
		{
			List<StorytellingNode> nodes;
			if (!Items.TryGetValue(storytellingId, out nodes))
			{
				return null;
			}
			List<StorytellingActorData> list = new List<StorytellingActorData>();
			HashSet<int> seen = new HashSet<int>();
			foreach (StorytellingNode node in nodes)
			{
				foreach (StorytellingData data in node.storytellingDataList)
				{
					if (!seen.Add(data.NpcID))
					{
						continue;
					}
					StorytellingActorData actor;
					if (!actors.TryGetValue(data.NpcID, out actor))
					{
						actor = new StorytellingActorData();
						actor.Id = data.NpcID;
					}
					list.Add(actor);
				}
			}
			return list;
		}

		// The view of the speaker; null when it has none.
		public string GetPrefabName(int actorId)
		{
			StorytellingActorData actor;
			return actors.TryGetValue(actorId, out actor) ? actor.Prefab : null;
		}
	}
}
