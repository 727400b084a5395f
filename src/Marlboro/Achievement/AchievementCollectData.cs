/*
 * Turns the Items text into item ids on the first read and keeps that list for later reads.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Achievement
{
	// The items a collection achievement asks for: <Collection ID="1" Items="2001,2002,2003"/>.
	public class AchievementCollectData
	{
		[XmlAttribute("ID")] public int ID;
		[XmlAttribute("Items")] public string items;

		private List<int> collectList;

		[XmlIgnore]
		public List<int> CollectList
		{
			get
			{
				// The list is built only once, so later changes to items are not picked up.
				if (collectList == null)
				{
					collectList = new List<int>();
					foreach (string part in XmlUtil.Split(items))
					{
						int id;
						// A part that fails to parse as an integer, such as an empty one, is
						// skipped.
						if (int.TryParse(part, out id))
						{
							collectList.Add(id);
						}
					}
				}
				return collectList;
			}
		}
	}
}
