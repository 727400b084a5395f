using Champion.UI.Sponsor;
using Marlboro.Vip;
using UnityEngine;

namespace Champion.UI.Boxer
{
	/// <summary>
	/// A boxer's sponsor on a match preview: the sponsor mark and, for the player's own boxer, the
	/// grade reached with that sponsor.
	/// </summary>
	public class UIBoxerInfoSponsor : MonoBehaviour
	{
		[SerializeField]
		private UISponsorInfo sponsor;

		[SerializeField]
		private UILabel levelLabel;

		public void Set(VipInfo vip, bool mine)
		{
			if (sponsor != null)
			{
				sponsor.Set(vip != null ? vip.data : null, vip != null ? vip.type : VipGradeType.VIP_GRADE_NONE);
			}
			if (levelLabel != null)
			{
				bool show = mine && vip != null;
				levelLabel.gameObject.SetActive(show);
				if (show)
				{
					levelLabel.text = MonoSingleton<VipManager>.instance.GetVipLevel(vip.Vip_ID).ToString();
				}
			}
		}
	}
}
