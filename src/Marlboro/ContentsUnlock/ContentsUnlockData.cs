using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.ContentsUnlock
{
	// A content that unlocks: <Data ID="Coach" NpcID="0" Achievements="1001,1002" Notify="true"
	// StringID="Common_ContentsLock_Coach"/>: it opens once all its achievements are done (completable or
	// rewarded); Notify marks it new when it opens; StringID says what opens it. A content of an arcade
	// NPC names the NPC.
	public class ContentsUnlockData
	{
		[XmlKey]
		[XmlAttribute("ID")] public string Id;

		[XmlAttribute("NpcID")] public int NpcID;
		[XmlAttribute("Achievements")] public string achievements;
		[XmlAttribute("Notify")] public bool Notify;
		[XmlAttribute("StringID")] public string StringID;

		private List<int> achvIdList;

		[XmlIgnore]
		public List<int> AchvIdList
		{
			get
			{
				if (achvIdList == null)
				{
					achvIdList = new List<int>();
					foreach (string part in XmlUtil.Split(achievements))
					{
						int id;
						if (int.TryParse(part, out id))
						{
							achvIdList.Add(id);
						}
					}
				}
				return achvIdList;
			}
		}
	}
}
