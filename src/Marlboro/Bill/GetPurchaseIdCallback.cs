using MaldivesUnity;
using MaldivesUnity.LitJson;

namespace Marlboro.Bill
{
	// The store server's answer to a purchase id request.
	public delegate void GetPurchaseIdCallback(MaldivesResult result, JsonData ack);
}
