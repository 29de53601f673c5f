using System;

namespace GooglePlayGames {
    /// <summary>
    /// Call the SetRequest, SetWebClientId, SetAccountName and AddOauthScopes methods before the
    /// auth operation, since they decide what it requests. FetchTokens reports its result as an int
    /// through callback, not a return value, and Signout clears the cached token.
    /// </summary>
    interface TokenClient {

        // Retrieves the user email from the token client
        string GetEmail();

        // Retrieves the auth code from the token client
        string GetAuthCode();

        // Retrieves the id token from the token client
        string GetIdToken();

        // Clears the cached token from the client
        void Signout();

        // Sets the client to request an auth code during the auth operation
        void SetRequestAuthCode(
            bool flag, bool forceRefresh);

        // Sets the client to request the profile during the auth operation
        void SetRequestEmail(bool flag);

        // Sets the client to request the id token during the auth operation
        void SetRequestIdToken(bool flag);

        // Sets the client's web application ID
        void SetWebClientId(string webClientId);

        // Sets the account name for the client
        void SetAccountName(string accountName);

        // Adds the specified scopes to be requested
        void AddOauthScopes(string[] scopes);

        // Sets the default settings for whether or not to show any popups when
        // logging in.
        void SetHidePopups(bool flag);

        //Determines whether the token client will launch an intent to talk to
        //the service
        bool NeedsToRun();

        // Fetches an updated auth token from the service
        void FetchTokens(Action<int> callback);
    }
}
