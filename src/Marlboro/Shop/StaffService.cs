/*
 * The player's staff (sponsors, ring girls) requests ("Staff/<action>"):
 *   RequestStaffInfo                               -> STAFF_INFO_LIST [StaffInfo], COMMISSION_POINT
 *   RequestStaffPurchase  PRODUCT_ID, IS_UNLOCK, PRICE_IS_CASH -> the same, and the player's wealth
 *   RequestStaffAd        STAFF_ID, AD_ID           -> the same (a staff hired for watching an ad)
 * A shop or store purchase that hires staff answers with STAFF_INFO_LIST too (RefreshStaffInfo).
 */
using System;
using System.Collections.Generic;

using MaldivesUnity;
using MaldivesUnity.LitJson;
using Champion.Advertisement;
using Marlboro.MatchBot;

namespace Marlboro.Shop
{
	public static class StaffService
	{
		public delegate void OnStaffInfo(MaldivesResult result, List<StaffInfo> staffInfos, int commissionPoint, bool isUnlock);

		public static void RequestStaffInfo(OnStaffInfo callback)
		{
			StaffService.Send("Staff/RequestStaffInfo", new JsonData(), false, callback);
		}

		public static void RequestStaffPurchase(int productId, bool isUnlock, bool isCash, OnStaffInfo callback)
		{
			JsonData packet = new JsonData();
			packet["PRODUCT_ID"] = productId;
			packet["IS_UNLOCK"] = isUnlock;
			packet["PRICE_IS_CASH"] = isCash;
			StaffService.Send("Staff/RequestStaffPurchase", packet, isUnlock, callback);
		}

		public static void RequestStaffAd(int staffId, int adId, OnStaffInfo callback)
		{
			JsonData packet = new JsonData();
			packet["STAFF_ID"] = staffId;
			AdService.Set(packet, adId);
			StaffService.Send("Staff/RequestStaffAd", packet, false, callback);
		}

		/// <summary>
		/// An answer that carries the player's staff (a purchase that hired one) updates the staff manager.
		/// </summary>
		public static void RefreshStaffInfo(JsonData ack)
		{
			if (ack == null || !ack.ContainsKey("STAFF_INFO_LIST") || ack["STAFF_INFO_LIST"] == null || !StaffManager.available)
			{
				return;
			}
			StaffManager.instance.SetPlayerStaffInfo(JsonMapper.ToObject<List<StaffInfo>>(ack["STAFF_INFO_LIST"].ToJson()));
			if (ack.ContainsKey("COMMISSION_POINT") && ack["COMMISSION_POINT"] != null)
			{
				StaffManager.instance.SetCommissionPoint((int)ack["COMMISSION_POINT"]);
			}
		}

		private static void Send(string url, JsonData packet, bool isUnlock, OnStaffInfo callback)
		{
			MaldivesUnityController.Instance.SendPacket(url, packet, new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
			{
				List<StaffInfo> staffInfos = null;
				int commissionPoint = 0;
				if (result.isSuccess)
				{
					staffInfos = (ack.ContainsKey("STAFF_INFO_LIST") && ack["STAFF_INFO_LIST"] != null) ? JsonMapper.ToObject<List<StaffInfo>>(ack["STAFF_INFO_LIST"].ToJson()) : new List<StaffInfo>();
					commissionPoint = (ack.ContainsKey("COMMISSION_POINT") && ack["COMMISSION_POINT"] != null) ? (int)ack["COMMISSION_POINT"] : 0;
					PCDataManager.instance.RefreshProfile(ack);
					AdManager.instance.Refresh(ack);
				}
				if (callback != null)
				{
					callback(result, staffInfos, commissionPoint, isUnlock);
				}
			}));
		}
	}
}
