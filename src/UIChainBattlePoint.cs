/*
 * Shows the sprite for one chain direction, chosen by isTopBottom, and labels it with the clan-war
 * chain bonus from the custom data table, formatted through the string table.
 */
using Marlboro.GameCustomData;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIChainBattlePoint : MonoBehaviour
{
	[SerializeField] private UISprite topBottomSprite;
	[SerializeField] private UISprite bottomTopSprite;
	[SerializeField] private UILabel clanBonusPoint;

	public void Initialization(bool isTopBottom)
	{
		topBottomSprite.cachedGameObject.SetActive(isTopBottom);
		bottomTopSprite.cachedGameObject.SetActive(!isTopBottom);
		var chainBonus = GameCustomTable.Instance.GetClanWarChainBonusValue();
		clanBonusPoint.text = StringTable.Instance.Format("Scene_Clan_BattleMap_ChainPoint", chainBonus);
	}
}
