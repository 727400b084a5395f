using UnityEngine;

using Marlboro;

namespace MaldivesUnity
{
	/// <summary>
	/// A day of the attendance stamp card: its reward, the day's number, and the stamp mark on the days the
	/// player attended. On the card shown as today's result (not isConfirm) today's mark stays off until
	/// OnResult stamps it, with the mark's tweens played.
	/// </summary>
	public class UIStampListItem : MonoBehaviour
	{
		[SerializeField]
		private UICommonRewardIcon rewardIcon;

		[SerializeField]
		private UILabel dayLabel;

		[SerializeField]
		private GameObject stampMark;

		[SerializeField]
		private GameObject todayMark;

		/// <summary>
		/// The day's reward as the reward popup shows it; null for a day without one.
		/// </summary>
		public CommonReward commonReward { get; private set; }

		public void Init(Stamp.StampRewardItemInfo rewardInfo, bool isConfirm)
		{
			this.commonReward = (rewardInfo != null && rewardInfo.Reward != null) ? new CommonReward(rewardInfo.Reward) : null;

			if (this.rewardIcon != null && rewardInfo != null && rewardInfo.Reward != null)
			{
				this.rewardIcon.Init(rewardInfo.Reward);
			}
			if (this.dayLabel != null)
			{
				this.dayLabel.text = (rewardInfo != null) ? rewardInfo.StampDay.ToString() : string.Empty;
			}

			long stamped = MaldivesStamp.Available ? MaldivesStamp.Instance.userStampCount : 0L;
			int day = (rewardInfo != null) ? rewardInfo.StampDay : 0;
			bool today = day > 0 && day == stamped;
			// Today's stamp is put on by OnResult when the card shows today's attendance.
			this.SetStamped(day > 0 && (day < stamped || (today && isConfirm)), false);
			if (this.todayMark != null)
			{
				this.todayMark.SetActive(today);
			}
		}

		/// <summary>
		/// Stamps the day, with the mark's animation.
		/// </summary>
		public void OnResult()
		{
			this.SetStamped(true, true);
		}

		private void SetStamped(bool stamped, bool animate)
		{
			if (this.stampMark == null)
			{
				return;
			}
			this.stampMark.SetActive(stamped);
			if (!stamped || !animate)
			{
				return;
			}
			foreach (UITweener tween in this.stampMark.GetComponentsInChildren<UITweener>(true))
			{
				tween.ResetToBeginning();
				tween.Play(true);
			}
		}
	}
}
