using System.Collections.Generic;
using System.Xml.Serialization;
using Marlboro.GameItem;

namespace Champion.UI.Gear
{
	// A gear set: its pieces (the item of each TargetCategory and the text of each), names, the look and mega
	// punch effect it gives when complete, and its options by grade.
	// <Data ID="1" NameID=".." DescID=".." SeasonDescID=".." Parts=".." Effect=".." Season="false"
	//  Hat="4001" Robe="4002" Glove="1001" HatDesc=".." RobeDesc=".." GloveDesc=".."><Options Rarity IDs/>...</Data>
	public class GearSetData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int ID;
		[XmlAttribute("NameID")] public string NameId;
		[XmlAttribute("DescID")] public string DescId;
		[XmlAttribute("SeasonDescID")] public string SeasonDescId;
		[XmlAttribute("Parts")] public string PartsName;
		[XmlAttribute("Effect")] public string EffectName;
		[XmlAttribute("Season")] public bool isSeason;
		[XmlAttribute("Hat")] public int hat;
		[XmlAttribute("Robe")] public int robe;
		[XmlAttribute("Glove")] public int glove;
		[XmlAttribute("HatDesc")] public string hatDesc;
		[XmlAttribute("RobeDesc")] public string robeDesc;
		[XmlAttribute("GloveDesc")] public string gloveDesc;

		[XmlElement("Options", typeof(GearSetOptionData))]
		public List<GearSetOptionData> options = new List<GearSetOptionData>();

		// The item id of a piece (0 for NONE or a piece the set lacks).
		public int GetTargetItem(TargetCategory category)
		{
			switch (category)
			{
				case TargetCategory.HAT: return hat;
				case TargetCategory.ROBE: return robe;
				case TargetCategory.GLOVE: return glove;
			}
			return 0;
		}

		public int[] GetTargetItems()
		{
			List<int> items = new List<int>();
			foreach (int id in new int[] { hat, robe, glove })
			{
				if (id != 0)
				{
					items.Add(id);
				}
			}
			return items.ToArray();
		}

		// The items that make one piece (none for NONE or a piece the set lacks).
		public int[] GetTargetItems(TargetCategory category)
		{
			int id = GetTargetItem(category);
			return id != 0 ? new int[] { id } : new int[0];
		}

		// Which piece an item is; NONE when it is no piece of the set.
		public TargetCategory GetTargetCategory(int itemId)
		{
			if (itemId == 0) return TargetCategory.NONE;
			if (itemId == hat) return TargetCategory.HAT;
			if (itemId == robe) return TargetCategory.ROBE;
			if (itemId == glove) return TargetCategory.GLOVE;
			return TargetCategory.NONE;
		}

		public string GetTargetDesc(TargetCategory category)
		{
			switch (category)
			{
				case TargetCategory.HAT: return hatDesc;
				case TargetCategory.ROBE: return robeDesc;
				case TargetCategory.GLOVE: return gloveDesc;
			}
			return DescId;
		}

		// The option ids at a grade (the highest grade listed not above it); null when none is.
		public int[] GetOptions(int rarity)
		{
			GearSetOptionData best = null;
			foreach (GearSetOptionData data in options)
			{
				if (data.rarity <= rarity && (best == null || data.rarity > best.rarity))
				{
					best = data;
				}
			}
			if (best == null)
			{
				return null;
			}
			List<int> ids = new List<int>();
			foreach (string part in XmlUtil.Split(best.ids))
			{
				int id;
				if (int.TryParse(part, out id))
				{
					ids.Add(id);
				}
			}
			return ids.ToArray();
		}

		// The share of the set's pieces among the gears (0 to 1).
		public float GetProgress(List<GearItem> gears)
		{
			int[] items = GetTargetItems();
			if (items.Length == 0)
			{
				return 0f;
			}
			int have = 0;
			foreach (int id in items)
			{
				if (gears != null && gears.Exists(g => g != null && g.id == id))
				{
					have++;
				}
			}
			return (float)have / items.Length;
		}
	}
}
