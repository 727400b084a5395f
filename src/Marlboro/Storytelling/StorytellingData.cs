using System.Xml.Serialization;

namespace Marlboro.Storytelling
{
	// A line of a storytelling: <Data StorytellingID="20" Node="1" NpcID="101" Transform="None"
	// DescriptionID="Story_20_1" Audio="" Animation="Talk"/>: in that node, the speaker, how it moves,
	// its text and the sound and animation played with it.
	public class StorytellingData
	{
		[XmlAttribute("StorytellingID")] public int storytellingId;
		[XmlAttribute("Node")] public int node;
		[XmlAttribute("NpcID")] public int NpcID;
		[XmlAttribute("Transform")] public StorytellingTransformType TransformType;
		[XmlAttribute("DescriptionID")] public string DescriptionID;
		[XmlAttribute("Audio")] public string AudioName;
		[XmlAttribute("Animation")] public string AnimationName;
	}
}
