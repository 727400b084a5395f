// Stand-in for the Unity engine: UnityEngine.SocialPlatforms.IUserProfile (a user of the social platform).
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
    }
}
