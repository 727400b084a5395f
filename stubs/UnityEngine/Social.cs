// Stand-in for the Unity engine: UnityEngine.Social (the platform's social user: never signed in).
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

            public string id
            {
                get { return "0"; }
            }

            public bool authenticated
            {
                get { return false; }
            }
        }
    }
}
