/*
 * Internal platform hooks for player stats, popup gravity, platform configuration and token
 * clients. GetPlayerStats reports a status code together with stats through its callback, and
 * CreateTokenClient takes a reset flag.
 */
using System;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        void GetPlayerStats(IntPtr apiClientPtr,
            Action<BasicApi.CommonStatusCodes, BasicApi.PlayerStats>
            callback);

        void SetGravityForPopups(IntPtr apiClient,
            BasicApi.Gravity gravity);

        PlatformConfiguration CreatePlatformConfiguration(
            BasicApi.PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);
    }
}
