using System;
using UnityEngine;

namespace Champion.Advertisement
{
	/// <summary>
	/// The ad network's settings kept in the Configuration asset: the application id the network is
	/// started with and the rewarded video ad unit the AdManager loads. The defaults are the network's
	/// published test ids, which serve test ads only.
	/// </summary>
	[Serializable]
	public class AdmobConfig
	{
		[SerializeField]
		private string appId = "ca-app-pub-3940256099942544~3347511713";

		[SerializeField]
		private string rewardedVideoUnitId = "ca-app-pub-3940256099942544/5224354917";

		public string AppId { get { return appId; } }

		public string RewardedVideoUnitId { get { return rewardedVideoUnitId; } }
	}
}
