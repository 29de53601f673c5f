// Stand-in for UnityEngine.Social (engine and Play services not present): one local user who signs in at once on this machine.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public string id { get; set; } = "0";
            public string userName { get; set; } = "Player";
            public bool authenticated { get; set; }

            /// <summary>
            /// Never fails and shows nothing; in Unity the outcome depends on the active social
            /// platform, which for Play Games runs its sign-in flow.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("[Social] local user signed in: " + userName);
                if (callback != null) callback(true);
            }

            public override string ToString() { return userName + " (" + id + ")"; }
        }

        static readonly LocalUser _localUser = new LocalUser();

        public static ILocalUser localUser { get { return _localUser; } }

        internal static void Activate(string userId) { _localUser.id = userId; }

        internal static void SignOutLocalUser() { _localUser.authenticated = false; }
    }
}
