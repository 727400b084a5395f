namespace Marlboro.UserData
{
	// What every profile of another player shows: who it is, its name and its picture, and whether the player
	// lets others who are not friends see that picture (MarlboroExtension.SetThumbnailImage).
	public class ProfileBase
	{
		public long MemberIdx;
		public string UserName;
		public string ProfileImageUrl;
		public bool IsVisibleProfileImg;
	}
}
