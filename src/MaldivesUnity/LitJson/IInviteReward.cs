namespace MaldivesUnity.LitJson
{
	/// <summary>
	/// One reward of a friend-invite step (InviteRewardItem): its kind, amount and game item.
	/// </summary>
	public interface IInviteReward
	{
		string rewardType { get; }

		int amount { get; }

		int gameitemId { get; }
	}
}
