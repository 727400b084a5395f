using Marlboro.Vip;
using UnityEngine;

namespace Champion.UI.Sponsor
{
	/// <summary>
	/// A sponsor (VIP) mark: the sponsor's icon, its grade's look, or nothing for no sponsor.
	/// </summary>
	public class UISponsorInfo : MonoBehaviour
	{
		[SerializeField]
		private UISprite icon;

		[SerializeField]
		private UIWidgetStyleController gradeStyle;

		[SerializeField]
		private GameObject emptyObject;

		public VipData data { get; private set; }

		public void Set(VipData vip, VipGradeType grade)
		{
			data = vip;
			bool has = vip != null;
			if (emptyObject != null)
			{
				emptyObject.SetActive(!has);
			}
			if (icon != null)
			{
				icon.gameObject.SetActive(has);
				if (has)
				{
					icon.spriteName = vip.GetIconName();
				}
			}
			if (gradeStyle != null)
			{
				gradeStyle.Select(EnumUtil<VipGradeType>.Instance.GetEnumString(grade));
			}
		}
	}
}
