// Stand-in for the Google Play Games plug-in (Play services not present): configuration is kept, sign-in through Social.localUser succeeds with a local player on this machine.
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { Success = 0, InternalError = 8 }

    public class PlayerStats
    {
    }

    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        public bool IsRequestingAuthCode { get; private set; }
        public bool IsForcingRefresh { get; private set; }
        public bool IsRequestingIdToken { get; private set; }
        public bool IsRequestingEmail { get; private set; }

        public class Builder
        {
            bool _authCode, _refresh, _idToken, _email;

            public Builder RequestServerAuthCode(bool forceRefresh) { _authCode = true; _refresh = forceRefresh; return this; }
            public Builder RequestIdToken() { _idToken = true; return this; }
            public Builder RequestEmail() { _email = true; return this; }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { IsRequestingAuthCode = _authCode, IsForcingRefresh = _refresh, IsRequestingIdToken = _idToken, IsRequestingEmail = _email };
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, InternalError = -2 }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
        public BasicApi.PlayGamesClientConfiguration Configuration { get; private set; }
        public PlatformConfiguration(BasicApi.PlayGamesClientConfiguration configuration) { Configuration = configuration; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public const string LocalUserId = "local-player";

        public static bool DebugLogEnabled;

        static PlayGamesPlatform _instance;
        BasicApi.PlayGamesClientConfiguration _config;

        PlayGamesPlatform(BasicApi.PlayGamesClientConfiguration config) { _config = config; }

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform(BasicApi.PlayGamesClientConfiguration.DefaultConfiguration)); }
        }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform(configuration);
        }

        /// <summary>Makes this the platform behind Social.localUser.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Activate(LocalUserId);
            return Instance;
        }

        public bool IsAuthenticated() { return Social.localUser.authenticated; }

        public void SignOut() { Social.SignOutLocalUser(); }

        public string GetUserId() { return IsAuthenticated() ? Social.localUser.id : "0"; }

        public string GetUserDisplayName() { return IsAuthenticated() ? Social.localUser.userName : string.Empty; }

        /// <summary>
        /// The email, ID token and server auth code are fixed strings made here, not values from
        /// Google sign-in; as in the plug-in, each is given only once signed in and only when the
        /// configuration asked for it.
        /// </summary>
        public string GetUserEmail() { return IsAuthenticated() && _config.IsRequestingEmail ? Social.localUser.userName + "@localhost" : null; }

        public string GetIdToken() { return IsAuthenticated() && _config.IsRequestingIdToken ? "local-id-token" : null; }

        public string GetServerAuthCode() { return IsAuthenticated() && _config.IsRequestingAuthCode ? "local-server-auth-code" : null; }
    }
}
