/*
 * Shows the invite count of the InviteReward passed in the intent under REWARD_ITEM.
 */
using UnityEngine;
using MaldivesUnity.Channel;

public class UIInviteReward : MonoBehaviour {

	[SerializeField] UISprite _rewardSprite;
	[SerializeField] UILabel _inviteCount;

	public void OnCreate(Intent it) {
		InviteReward item = it["REWARD_ITEM"] as InviteReward;
		_inviteCount.text = item.inviteCount.ToString ();
	}
}
