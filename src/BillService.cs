/*
 * Fetches billing goods information for the configured market.
 */
using System.Collections.Generic;
using Champion.Util;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using Marlboro.Bill;

public class BillService
{
	public delegate void OnDownloadBillGoodsInfo(MaldivesResult result, List<BillGoodsInfo> infoList);

	public static void DownloadBillGoodsInformation(OnDownloadBillGoodsInfo result)
	{
		JsonData jsonData = new JsonData();
		// The market enum is sent as its int value, which ties the request to
		// Configuration.Market.
		jsonData["MARKET_TYPE"] = (int)Configuration.Market;
		MaldivesUnityController.Instance.SendPacket("Bill/DownloadBillGoodsInformation", jsonData, delegate(MaldivesResult download_result, JsonData req, JsonData ack)
		{
			List<BillGoodsInfo> list = null;
			if (download_result.isSuccess)
			{
				// On failure the callback gets a null list; on success BILL_GOODS_INFO is mapped
				// as a whole list.
				list = JsonMapper.ToObject<List<BillGoodsInfo>>(ack["BILL_GOODS_INFO"].ToJson());
			}
			result?.Invoke(download_result, list);
		});
	}
}
