using System.Collections.Generic;
using Marlboro.MatchBot;
using Marlboro.UserData;

namespace MaldivesUnity
{
	/// <summary>
	/// A player's profile as "Profile/RequestProfile" answers it (PICKED_NPC_DATA {userprofiledata}): the
	/// player as a fight shows them (MatchUserProfile: who they are, their boxer, gloves, skills and stats) and their
	/// play log's counters (playlog, the profile's play record).
	/// </summary>
	public class UserProfileData
	{
		public MatchUserProfile userprofiledata;

		public List<PlayLog> playlog;
	}
}
