// Stand-in for the Unity engine: UnityEngine.Social (the platform's social user: never signed in, no name).
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        private sealed class LocalUser : ILocalUser
        {
            public string userName
            {
                get { return ""; }
            }
        }
    }
}
