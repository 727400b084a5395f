using Marlboro.GameItem;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// The info mark beside a glove option whose value is not known yet: Init gives it the option,
	/// and a tap shows the option's name and how its value is found (the option's grade colour).
	/// </summary>
	public class UIOptionAppearInfo : MonoBehaviour
	{
		public GearOption option { get; private set; }

		public void Init(GearOption gearOption)
		{
			option = gearOption;
			gameObject.SetActive(gearOption != null);
		}

		void OnClick()
		{
			if (option == null)
			{
				return;
			}
			string name = GearOptionTable.GetOptionName(option.Type, option.Param);
			string title = Marlboro.StringTable.StringTable.Instance.Format(GearOptionTable.GetRarityColorStringID(option.Rarity), name);
			string desc = Marlboro.StringTable.StringTable.Instance.GetItem("Common_GlovesStatsValue_ExpressWay_Unknown");
			UIPopupUtil.ShowCommonPopup(title, desc);
		}
	}
}
