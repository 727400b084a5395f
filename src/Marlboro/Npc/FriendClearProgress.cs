using MaldivesUnity.LitJson;

namespace Marlboro.Npc
{
	// How far a friend got in the arcade (FRIEND_CLEAR_PROGRESS): the friend and the last NPC it cleared.
	public class FriendClearProgress
	{
		[JsonAttrib(Name = "MEMBER_IDX")]
		public long MemberIdx;

		[JsonAttrib(Name = "NPC_ID")]
		public short NpcID;
	}
}
