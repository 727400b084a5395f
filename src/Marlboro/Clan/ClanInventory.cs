namespace Marlboro.Clan
{
	/// <summary>
	/// The clan items a clan holds for its wars: the recovery drinks its attackers may use in a fight.
	/// </summary>
	public class ClanInventory
	{
		public long ClanIdx;
		public int OffenceRecoveryDrink;
	}
}
