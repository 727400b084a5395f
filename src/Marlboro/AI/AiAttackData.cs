using System.Xml.Serialization;

namespace Marlboro.AI
{
	// How much an AI prefers each attack (weights) and which side (side: the right hand's share in
	// percent). AiManager also fills one from a boxer's skills.
	public class AiAttackData
	{
		[XmlAttribute("Jab")] public int jab;
		[XmlAttribute("Hook")] public int hook;
		[XmlAttribute("Uppercut")] public int uppercut;
		[XmlAttribute("Side")] public int side = 50;

		public int total
		{
			get { return jab + hook + uppercut; }
		}
	}
}
