using System.Xml.Serialization;

namespace Marlboro.Npc
{
	// The total stat level from which an online opponent gets the grade's NPCs.
	public class OnlineNpcGradeData
	{
		[XmlAttribute("Grade")] public int grade;
		[XmlAttribute("LevelTotal")] public int levelTotal;
	}
}
