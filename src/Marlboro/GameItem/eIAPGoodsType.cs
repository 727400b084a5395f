/*
 * Kinds of goods an in-app product grants: currencies, stamina, gloves, clan and battle items.
 */
namespace Marlboro.GameItem
{
	// What an in-app product gives.
	public enum eIAPGoodsType
	{
		GLOVE,
		BANK,
		ClanKOHPRecoveryItem01,
		ClanRageRiseItem01,
		ClanExtraDEFItem01,
		DIAMOND,
		GOLD,
		CONSUMABLE,
		ClanOffenceRecoveryDrink,
		STAMINA,
		CASH,
		BATTLE_ITEM,
	}
}
