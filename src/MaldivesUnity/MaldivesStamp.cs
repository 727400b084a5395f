/*
 * The daily attendance stamp.
 * Game data (Intent): STAMP_LIST [Stamp: StampIdx, StampTitle, StartTime, EndTime (UTC),
 *   RewardInfo [{StampDay (from 1), Reward (RewardItem: TYPE, ID, VALUE)}]], USER_STAMP_COUNT (the days the
 *   player stamped on the card running now).
 * Request "Stamp/Event" STAMP_IDX (the card running now): stamps today unless the player already did
 *   -> USER_STAMP_COUNT, IS_NEW_STAMP (bool: this request stamped today), REWARD_LIST [GameItemReward] (the
 *      day's reward, applied), and the player's changed wealth and profile (PCDataManager.RefreshProfile).
 * Sent by Init, without blocking the screen (MaldivesUnityController's ignore set); a new stamp makes the
 * stamp popup due once (IsStampPopup).
 */
using System;
using System.Collections.Generic;

using Marlboro;
using Marlboro.Rewards;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;

namespace MaldivesUnity
{
	public class MaldivesStamp : MaldivesBase<MaldivesStamp>
	{
		/// <summary>
		/// Stamps in a row of the card: a week.
		/// </summary>
		public static readonly int columnLimit = 7;

		private bool stampPopup;

		/// <summary>
		/// The stamp cards the server runs for the player.
		/// </summary>
		public List<Stamp> stampItems { get; private set; }

		/// <summary>
		/// The card running now; null when none does.
		/// </summary>
		public Stamp stampInfo { get; private set; }

		/// <summary>
		/// The days the player stamped on the card running now.
		/// </summary>
		public long userStampCount { get; private set; }

		public override void Init(Intent it)
		{
			this.stampItems = MaldivesStamp.FromIntent<List<Stamp>>(it, "STAMP_LIST") ?? new List<Stamp>();
			this.stampItems.RemoveAll(stamp => stamp == null);
			this.stampInfo = this.stampItems.Find(stamp => stamp.StartTime <= CommonUtil.UTCNow && !CommonUtil.IsExpired(stamp.EndTime));
			object count = (it != null) ? it["USER_STAMP_COUNT"] : null;
			this.userStampCount = (count is JsonData) ? (long)(JsonData)count : ((count != null) ? Convert.ToInt64(count) : 0L);
			this.stampPopup = false;
			base.Init(it);
			this.Attend();
		}

		/// <summary>
		/// Today's stamp was given and its popup is due: true once, then false until the next stamp.
		/// </summary>
		public bool IsStampPopup()
		{
			if (!this.stampPopup || this.stampInfo == null)
			{
				return false;
			}
			this.stampPopup = false;
			return true;
		}

		/// <summary>
		/// Stamps today on the card running now.
		/// </summary>
		private void Attend()
		{
			if (this.stampInfo == null || this.isBusy)
			{
				return;
			}
			JsonData packet = new JsonData();
			packet["STAMP_IDX"] = this.stampInfo.StampIdx;
			this.isBusy = true;
			MaldivesUnityController.Instance.SendPacket("Stamp/Event", packet, (MaldivesResult result, JsonData req, JsonData ack) =>
			{
				this.isBusy = false;
				if (!result.isSuccess)
				{
					return;
				}
				if (ack.ContainsKey("USER_STAMP_COUNT"))
				{
					this.userStampCount = (long)ack["USER_STAMP_COUNT"];
				}
				bool newStamp = ack.ContainsKey("IS_NEW_STAMP") && (bool)ack["IS_NEW_STAMP"];
				if (newStamp)
				{
					List<GameItemReward> rewards = ack.ContainsKey("REWARD_LIST") ? ack["REWARD_LIST"].ParseArray<GameItemReward>() : null;
					RewardService.ApplyReward(rewards);
					PCDataManager.instance.RefreshProfile(ack);
					MaldivesMailPost.Instance.Invalidate();
					this.stampPopup = true;
				}
			});
		}
	}
}
