/*
 * Adds up the option values of equipped costume items for each option type and turns each total
 * into a multiplier. BuildItemOptions rebuilds the table from scratch and skips items that are not
 * costume data or have option ID 0. Values of the same type from several items are summed.
 * GetEquipCostumeOptionValue reads the table, and since Update and Reset do nothing, the table
 * changes only when it is rebuilt.
 */
using Marlboro;
using Marlboro.CostumeSet;
using Marlboro.GameItem;
using Marlboro.Security;
using Marlboro.Xml;
using System.Collections.Generic;

public class CostumeOptionSystem : CharacterComponent
{
	public CostumeOptionSystem (Character c) : base (c)
	{
		_bodyOptionTable.Clear ();
	}

	private Dictionary<CostumeItemOption, ev_int> _bodyOptionTable = new Dictionary<CostumeItemOption, ev_int> ();

	public override void Update ()
	{
	}

	public override void Reset ()
	{
	}

	public bool IsExist (CostumeItemOption type)
	{
		return _bodyOptionTable.ContainsKey (type);
	}

	public float GetEquipCostumeOptionValue (CostumeItemOption type)
	{
		ev_int param;

		if (_bodyOptionTable.TryGetValue (type, out param)) {
			if (type == CostumeItemOption.TakeDamageRate)  // 데미지 받는 회복력
			{
				// Totals count as percentages: TakeDamageRate lowers the multiplier, every other
				// type raises it, and a type missing from the table gives 1. E.g. a total of 15
				// gives 0.85 for TakeDamageRate and 1.15 for the others.
				return 1.0f - (int)param * 0.01f;
			} else {
				return 1.0f + (int)param * 0.01f;
			}
		}

		return 1.0f;
	}

	private class OptionParam
	{
		public CheckFunction checkFunc;
		public ApplyFunction applyFunc;
		public List<KeyValuePair<int, ev_int>> options = new List<KeyValuePair<int, ev_int>> ();
	}

	delegate void ApplyFunction (Character target, CostumeSetOptionData option, int level);
	delegate bool CheckFunction (GearOptionType optionType, int typeParam);

	//
	// 장착된 장비 아이템에서 옵션을 만든다.
	//
	public void BuildItemOptions (IList<InventoryItem> costumeItems)
	{
		_bodyOptionTable.Clear ();

		if (costumeItems != null)
			for (int i = 0; i < costumeItems.Count; i++) {
				InventoryItem invItem = costumeItems [i];
				CostumeItemData costumeData = GameItemTable.Instance.GetItemData (invItem.id) as CostumeItemData;

				if (costumeData == null || costumeData.optionID == 0)
					continue;

				var list = BaseTable<int, CostumeItemData, CostumeItemContainer, CostumeItemTable>.Instance.GetCostumeOptionElemList (costumeData.optionID);
				if (list == null)
					continue;

				list.ForEach (p => {
				    if (!_bodyOptionTable.ContainsKey (p.TypeID)) {
				        _bodyOptionTable.Add (p.TypeID, p.ValueParam);
				    }
				    else
				    {
				        _bodyOptionTable[p.TypeID] += p.ValueParam;
				    }
				});
            }
	}
}
