/*
 * Holds one reward's id, type code and amount, copied from a RewardItem, and turns them into
 * display text through string table lookups. Both text methods map a one-letter type code to a key
 * suffix, append it to a fixed prefix, and resolve that key in the string table. Item, gacha and
 * consume rewards instead read their names from the item, gacha price or consume tables. The
 * reward description is delegated to a shared helper.
 */
using System.Collections.Generic;
using Marlboro;
using Marlboro.Rewards;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.GameCustomData;
using Marlboro.Xml;
using Marlboro.Gacha;


public class CommonReward
{
	public int _rewardID;
	public string _rewardType;
	public int _amount;

	public CommonReward(RewardItem item)
	{
		_rewardID = item.ID;
		_rewardType = item.TYPE;
		_amount = item.VALUE;
	}

	public string GetRewardDesc()
	{
		return MarlboroExtension.GetRewardDesc(_rewardID, _rewardType, _amount);
	}

	public string GetRewardGoodsName()
	{
		// Example: type "G" builds "Common_GoodsName_Gold". For "I" or "P" with no matching entry,
		// the bare prefix is looked up.
		var nameId = "Common_GoodsName_";

		switch (_rewardType)
		{
			case "C":	// diamond
				nameId += "Diamond";
				break;

			case "G":	// gold
				nameId += "Gold";
				break;

			case "X":	// status point
				nameId += "StatsPoint";
				break;

			case "T":	// glove ticket
				nameId += "GlovesTicket_001";
				break;

			case "A":	// stamina
				nameId += "Stamina";
				break;

			case "I":	// item(gear, costume, consume)
				var itemData = GameItemTable.Instance.GetItemData(_rewardID);
				if (itemData != null)
				{
					// Item rewards replace the whole key with the item's own name key rather than
					// appending to the prefix.
					nameId = itemData.nameID;
				}
				break;

			case "P":	// gacha
				if (MonoSingleton<GameItemManager>.instance.GachaPrice.ContainsKey(_rewardID))
				{
					// Uses the first price entry listed for this gacha id and returns its name
					// directly, skipping the string table lookup below.
					GachaPriceItem gachaItem = MonoSingleton<GameItemManager>.instance.GachaPrice[_rewardID][0];
					return MonoSingleton<GameItemManager>.instance.GetCommonGoodsName(gachaItem);
				}
				break;

            case "Z":   // friend point
                nameId += "FriendsPoint";
                break;
            case "W":   // consume item
                var consumeData = ConsumeItemTable.Instance.Get(_rewardID);
                if(consumeData != null)
                {
                    // Consume rewards return the looked-up name at once. If the id is not in the
                    // table, the bare prefix is looked up after the switch.
                    return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(consumeData.nameID);
                }
                break;
			default:
				// Unknown type codes resolve the key "ERROR" through the string table.
				nameId = "ERROR";
				break;
		}

		return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(nameId);
	}

	public string GetAwardDescription()
	{
		// Uses the same scheme with a different prefix. "H" is handled only here, and a type
		// outside the switch returns the literal "[ERROR]" rather than a table lookup.
		var nameId = "Common_AwardDescription_";

		switch (_rewardType)
		{
			case "C":	// diamond
                nameId = string.Format("{0}{1}", nameId, "Diamond");
				break;

			case "G":	// gold
                nameId = string.Format("{0}{1}", nameId, "Gold");
				break;

			case "X":	// status point
                nameId = string.Format("{0}{1}", nameId, "StatsPoint");
				break;

			case "T":	// glove ticket
                nameId = string.Format("{0}{1}", nameId, "GlovesTicket");
				break;

			case "H":	// coach
                nameId = string.Format("{0}{1}", nameId, "Coach");
				break;

			case "A":	// stamina
                nameId = string.Format("{0}{1}", nameId, "Stamina");
				break;

			case "I":	// item(gear, costume, consume)
				// An id of 0, an unknown id, or an item outside the three handled categories
				// leaves the bare prefix as the key.
				if (_rewardID == 0)
				{
					break;
				}
				
				var itemData = GameItemTable.Instance.GetItemData(_rewardID);
				if (itemData == null)
				{
					break;
				}
				if (itemData.category == GameItemCategory.GEAR)
				{
					nameId = string.Format("{0}{1}", nameId, "Gloves");
				}
				else if (itemData.category == GameItemCategory.COSTUME)
				{
					nameId = string.Format("{0}{1}", nameId, "Costume");
				}
				else if (itemData.category == GameItemCategory.CONSUME)
				{
					var consumeType = MarlboroExtension.GetConsumeType(itemData.itemID);
					switch (consumeType)
					{
						case ConsumeType.RESTORE_STAMINA:
							nameId = string.Format("{0}{1}", nameId, "Chocobar");
							break;
						case ConsumeType.BREAKTIME:
							nameId = string.Format("{0}{1}", nameId, "BreakTimeRage");
							break;
						case ConsumeType.RANKERMATCH:
							nameId = string.Format("{0}{1}", nameId, "RankerMatchCharge");
							break;
						default:
							// Consume items of any other type get an empty description instead of
							// a lookup.
							return string.Empty;
					}
				}
				break;

			case "P":	// gacha
				if (MonoSingleton<GameItemManager>.instance.GachaPrice != null && MonoSingleton<GameItemManager>.instance.GachaPrice.ContainsKey(_rewardID))
				{
					var priceItems = MonoSingleton<GameItemManager>.instance.GachaPrice[_rewardID];
					
					if (priceItems != null && priceItems.Count > 0)
						nameId = string.Format("{0}{1}", nameId, string.Format("GachaMail_{0}", priceItems[0].GachaName));

				}
				break;

			case "Z":   // friend point
                nameId = string.Format("{0}{1}", nameId, "FriendsPoint");
                break;
            case "W":   // consume item
                var consumeData = ConsumeItemTable.Instance.Get(_rewardID);
                if (consumeData != null)
                    nameId = string.Format("{0}{1}", nameId, consumeData.nameID);
                break;
			default:
				return "[ERROR]";
		}

		return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(nameId);
	}
}
