/*
 * Promoter match rows by integer id; GetPromoterMatchData passes the id straight to the base
 * table's Get.
 */
namespace Marlboro.PromoterMatch
{
	// The promoter matches by id.
	public class PromoterMatchTable : Marlboro.Xml.BaseTable<int, PromoterMatchData, PromoterMatchContainer, PromoterMatchTable>
	{
		public PromoterMatchData GetPromoterMatchData(int matchId)
		{
			return Get(matchId);
		}
	}
}
