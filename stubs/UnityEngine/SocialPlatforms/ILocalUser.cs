// Stand-in for the Unity engine: UnityEngine.SocialPlatforms.ILocalUser (the user signed in to the platform).
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser : IUserProfile
    {
    }
}
