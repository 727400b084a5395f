/*
 * Sets Animator bool parameters for a start, arrive, skip and end sequence, and forwards
 * ShowRewardPopup to another object.
 */
using UnityEngine;

public class UISendMessageAnimator : MonoBehaviour 
{
	[SerializeField] 
	private Animator	target;
	[SerializeField] 
	private GameObject	PopupObject;

	public void StartAnimation()
	{
		target.SetBool("StartAnimation", true);
		target.SetBool("EndAnimation", false);
		target.SetBool("TargetArrive", false);
	}

	public void TargetArrive()
	{
		target.SetBool("TargetArrive", true);
	}
	
	public void EndAnimation()
	{
		// Ending clears the other flags, including Skip, so the next StartAnimation begins from a
		// clean state.
		target.SetBool("EndAnimation", true);
		target.SetBool("StartAnimation", false);
		target.SetBool("TargetArrive", false);
		target.SetBool("Skip", false);
	}

	public void SkipAnimation()
	{
		target.SetBool("Skip", true);
	}

	public void ShowRewardPopup()
	{
		PopupObject.SendMessage("ShowRewardPopup");
	}
}
