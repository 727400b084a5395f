using System.Xml.Serialization;

namespace Marlboro.Storytelling
{
	// A speaker of the storytellings and its view: <Actor ID="101" Prefab="Storytelling/Npc_101"/>.
	public class StorytellingActorData
	{
		[XmlAttribute("ID")] public int Id;
		[XmlAttribute("Prefab")] public string Prefab;
	}
}
