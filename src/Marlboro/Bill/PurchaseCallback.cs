using MaldivesUnity;
using MaldivesUnity.LitJson;

namespace Marlboro.Bill
{
	// The store server's answer to a purchase's receipt.
	public delegate void PurchaseCallback(MaldivesResult result, JsonData ack);
}
