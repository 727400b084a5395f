using Marlboro.GameItem;
using UnityEngine;

namespace Champion.UI.Gear
{
	/// <summary>
	/// A material a grade-up needs: its card and "held/needed", in the shortage colour (and with the
	/// shortage mark) when the player holds fewer than needed.
	/// </summary>
	public class UIGearMaterialUpgrade : UIGearMaterial
	{
		[SerializeField]
		private UILabel countLabel;

		[SerializeField]
		private GameObject shortageMark;

		[SerializeField]
		private Color enoughColor = Color.white;

		[SerializeField]
		private Color shortageColor = Color.red;

		public bool shortage { get; private set; }

		public void Set(GearMaterialData material, int cost, int own)
		{
			Set(material);
			shortage = cost > own;
			if (countLabel != null)
			{
				countLabel.text = string.Format("{0}/{1}", own, cost);
				countLabel.color = shortage ? shortageColor : enoughColor;
			}
			if (shortageMark != null)
			{
				shortageMark.SetActive(shortage);
			}
		}
	}
}
