using System.Xml.Serialization;

namespace Marlboro.SuperRich
{
	// A super rich staff mission set: <Staff ID="1" StorytellingID="30"/>: the storytelling that offers it;
	// its missions are the mission rows of its id.
	public class SuperRichMissionData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int Id;

		[XmlAttribute("StorytellingID")] public int StorytellingID;
	}
}
