/*
 * A reward scroll row that shows a trophy value and switches between an enabled and a disabled
 * background.
 */
using UnityEngine;

public class UIRewardScrollItem : MonoBehaviour 
{
	[SerializeField]
	UILabelHelper labelTrophy;
	[SerializeField]
	GameObject enableBG;
	[SerializeField]
	GameObject disableBG;

	public void SetLabelTrophy(int trophy)
	{
		if(labelTrophy != null)
		{
			labelTrophy.DoRefresh(new object[] { trophy });
		}
	}

	public void SetBackGround(bool active)
	{
		// Exactly one of the two backgrounds is active.
		enableBG.SetActive(active);
		disableBG.SetActive(!active);
	}
}
