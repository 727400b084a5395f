namespace Marlboro.UserData
{
	// What every profile of another player shows: who it is, the picture and whether its owner lets others see
	// the picture (MarlboroExtension.SetThumbnailImage hides it from non-friends when not).
	public abstract class ProfileBase
	{
		public long MemberIdx;
		public string UserName;
		public string ProfileImageUrl;
		public bool IsVisibleProfileImg;
	}
}
