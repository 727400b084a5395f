// Stand-in for the Unity engine: UnityEngine.SocialPlatforms.ILocalUser (the signed-in user of the platform).
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
    }
}
