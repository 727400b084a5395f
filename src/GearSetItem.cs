using System.Collections.Generic;
using Champion.UI.Gear;
using Marlboro.GameItem;

// A gear set a boxer has complete: its pieces among his gears, its grade and level (those of its lowest piece),
// and the options it gives at that grade.
public class GearSetItem
{
	private readonly Dictionary<TargetCategory, GearItem> pieces = new Dictionary<TargetCategory, GearItem>();

	public GearSetData SetData { get; private set; }

	public GearSetItem(GearSetData setData, List<GearItem> gears)
	{
		SetData = setData;
		foreach (GearItem gear in gears)
		{
			if (gear == null)
			{
				continue;
			}
			TargetCategory category = setData.GetTargetCategory(gear.id);
			if (category != TargetCategory.NONE)
			{
				pieces[category] = gear;
			}
		}
	}

	public int SetId
	{
		get { return SetData.ID; }
	}

	public int Rarity
	{
		get
		{
			int rarity = int.MaxValue;
			foreach (GearItem gear in pieces.Values)
			{
				rarity = System.Math.Min(rarity, gear.Rarity);
			}
			return pieces.Count > 0 ? rarity : 0;
		}
	}

	// The level index the set's options take: the lowest piece's level.
	public int Level
	{
		get
		{
			int level = int.MaxValue;
			foreach (GearItem gear in pieces.Values)
			{
				level = System.Math.Min(level, gear.level);
			}
			return pieces.Count > 0 ? level : 0;
		}
	}

	public int MaxLevel
	{
		get
		{
			int level = int.MaxValue;
			foreach (GearItem gear in pieces.Values)
			{
				level = System.Math.Min(level, gear.MaxLevel);
			}
			return pieces.Count > 0 ? level : 0;
		}
	}

	public List<GearOption> Options
	{
		get
		{
			List<GearOption> options = new List<GearOption>();
			int[] ids = SetData.GetOptions(Rarity);
			if (ids != null)
			{
				foreach (int id in ids)
				{
					GearOption option = GearOptionTable.Instance.Get(id);
					if (option != null)
					{
						options.Add(option);
					}
				}
			}
			return options;
		}
	}

	public GearItem GetTargetItem(TargetCategory category)
	{
		GearItem gear;
		pieces.TryGetValue(category, out gear);
		return gear;
	}

	public bool Contains(GearItem gear)
	{
		return gear != null && pieces.ContainsValue(gear);
	}
}
