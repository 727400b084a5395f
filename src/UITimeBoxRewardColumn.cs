/*
 * Fills one reward row with a sprite, a caption and an amount, looking the text up in the string
 * table. One overload takes the sprite name and both string keys directly; the other reads them
 * from a box rate group.
 */
using UnityEngine;

public class UITimeBoxRewardColumn : MonoBehaviour
{
	[SerializeField]
	UISprite	imgReward;
	[SerializeField]
	UILabelHelper	labelReward;
	[SerializeField]
	UILabelHelper	labelRewardVal;

	public void SetRewardColumn(string imgName, string content, string value)
	{
		if (imgReward != null)
		{
			imgReward.spriteName = imgName;
		}

		if (labelReward != null)
		{
			// Both content and value are string table keys, not display text.
			labelReward.DoRefresh(new object[] { Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string,string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(content) });
		}

		if (labelRewardVal != null)
		{
			labelRewardVal.DoRefresh(new object[] { Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId,System.Collections.Generic.Dictionary<string,string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(value) });
		}
	}

    public void SetRewardColumn(Marlboro.Box.BoxRateGroupData groupData)
    {
        // A null group leaves the row unchanged.
        if (groupData == null)
            return;

        if (imgReward != null)
        {
            // The group's image is used as the sprite name as is.
            imgReward.spriteName = groupData.image;
        }

        if (labelReward != null)
        {
            string content = string.Empty;
            // An empty kind or amount id clears its label instead of looking up a key.
            if (!string.IsNullOrEmpty(groupData.kindId))
            {
                content = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(groupData.kindId);
            }
            labelReward.DoRefresh(new object[] { content });
        }

        if (labelRewardVal != null)
        {
            string val = string.Empty;
            if (!string.IsNullOrEmpty(groupData.amountId))
            {
                val = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem(groupData.amountId);
            }
            labelRewardVal.DoRefresh(new object[] { val });
        }
    }
}
