using MaldivesUnity;
using MaldivesUnity.LitJson;

namespace Marlboro.Bill
{
	// The store server's answer to a cancelled purchase.
	public delegate void CancelPurchaseCallback(MaldivesResult result, JsonData ack);
}
