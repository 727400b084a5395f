/*
 * Renders one achievement row. Set runs three steps in turn: the state sprite and background tint,
 * a completed or pending title, and a description. Each step looks up the reward state for the ID
 * itself. The description adds the progress rate only while the reward is not yet taken. The steps
 * are virtual, so a subclass can change any part.
 */
using UnityEngine;
using Marlboro;
using Marlboro.StringTable;

public class UIAchievementItem : MonoBehaviour {

	[SerializeField]
	protected UILabelHelper _LabelTitle;

	[SerializeField]
	protected UILabelHelper _LabelDesc;

	[SerializeField]
	protected UISprite _SpriteState;

	[SerializeField]
	protected UISprite _SpriteBackground;

	public void Set(int achievementID)
	{
		this.SetStateSprite(achievementID);
		this.SetTitle(achievementID);
		this.SetDesc(achievementID);
	}

	protected virtual void SetStateSprite(int achievementID)
	{
		// Rewarded rows get the first sprite and the first tint, others the second; each widget is
		// optional.
		bool bRewarded = AchievementManager.instance.IsRewarded(achievementID);
		if (this._SpriteState != null)
		{
			this._SpriteState.spriteName = (bRewarded ? "TCH_ShopGUI_ico_missionS" : "TCH_ShopGUI_ico_missionF"); 
		}
		if (this._SpriteBackground != null)
		{
			this._SpriteBackground.color = (bRewarded ? new Color(0.901f, 0.701f, 0.133f) : new Color(0.831f, 0.749f, 0.631f));
		}
	}

	protected virtual void SetTitle(int achievementID)
	{
		if (this._LabelTitle == null)
		{
			return;
		}
		bool bRewarded = AchievementManager.instance.IsRewarded(achievementID);
		string titleId = (!bRewarded) ? "Popup_GlovesInfo_MissionCondition_Yet" : "Popup_GlovesInfo_MissionCondition_Completed"; 
		this._LabelTitle.SetTextWithId(titleId);
	}

	protected virtual void SetDesc(int achievementID)
	{
		if (this._LabelDesc == null)
		{
			return;
		}
		bool bRewarded = AchievementManager.instance.IsRewarded(achievementID);
		string descText = AchievementManager.GetDescText(achievementID);
		// A rewarded row shows only the description wrapped by the format string ID.
		if (bRewarded)
		{
			this._LabelDesc.SetTextWithId("Scene_Costum_Condition_TitleColor", new object[]
			{
				descText
			});
        }
        else
        {
			Achievement achievement = AchievementManager.instance.GetAchievement(achievementID);
			// Pending rows append the rate after a space. When the achievement is not found, the
			// rate is empty and the text ends in a trailing space.
			string rate = (achievement != null) ? achievement.rate : string.Empty;
            this._LabelDesc.Text = string.Format("{0} {1}", StringTable.Instance.Format("Scene_Costum_Condition_TitleColor", new object[]
			{
				descText
			}), rate);
        }

    }
}
