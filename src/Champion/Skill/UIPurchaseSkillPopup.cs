using UnityEngine;

namespace Champion.Skill
{
	/// <summary>
	/// The skill tree's prompt to buy the next skill slot (an object of the skill tree panel, not a
	/// popup of the popup manager): its buy button asks the panel to buy the slot and its close
	/// button hides it; the panel hides it when leaving.
	/// </summary>
	public class UIPurchaseSkillPopup : MonoBehaviour
	{
		public void OnClickPurchase()
		{
			UISkillTreePanel panel = NGUITools.FindInParents<UISkillTreePanel>(gameObject);
			if (panel != null)
			{
				panel.OnPurchaseClick();
			}
		}

		public void OnClickClose()
		{
			gameObject.SetActive(false);
		}
	}
}
