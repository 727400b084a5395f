using Marlboro.MatchBot;

namespace MaldivesUnity
{
	/// <summary>
	/// A player's profile as "Profile/RequestProfile" answers it (PICKED_NPC_DATA {userprofiledata}): the
	/// player as a fight shows them (MatchUserProfile: who they are, their boxer, gloves, skills and stats).
	/// </summary>
	public class UserProfileData
	{
		public MatchUserProfile userprofiledata;
	}
}
