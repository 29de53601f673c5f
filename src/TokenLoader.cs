/*
 * Sets up Google Play Games sign-in and provides button handlers for signing in and out. Start
 * configures the client to request a server auth code, an ID token and the email, then activates
 * it as the platform behind Social.localUser. mWaitingForAuth blocks a second sign-in request
 * until the callback clears it. In debug builds, each step and the signed-in account details are
 * appended to the status text.
 */
using UnityEngine;
using UnityEngine.UI;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using GooglePlayGames.BasicApi.SavedGame;


public class TokenLoader : MonoBehaviour
{
    private bool mAuthenticating;
    private bool mWaitingForAuth;
    [SerializeField]
    private Text mStatusText;
    private void Start()
    {
        if (Debug.isDebugBuild && mStatusText != null)
        {
            mStatusText.text = mStatusText.text + "Start\n";
        }
        var builder = new PlayGamesClientConfiguration.Builder();
        var config = builder.RequestServerAuthCode(true)
                .RequestIdToken()
                .RequestEmail()
                .Build();
        PlayGamesPlatform.DebugLogEnabled = false;
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        ShowGoogleStatus();
    }

    public void AuthenticateClick()
    {
        if (Debug.isDebugBuild && mStatusText != null)
        {
            mStatusText.text = mStatusText.text + "AuthenticateClick\n";
        }
        AuthenticateGoogle();
    }
    public void SignOutClick()
    {
        if (Debug.isDebugBuild && mStatusText != null)
        {
            mStatusText.text = mStatusText.text + "SignOutClick\n";
        }
        SignOutGoogle();
    }

    private void SignOutGoogle()
    {
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.SignOut();
        }
        // Cleared even when no user was signed in, so a stale pending flag cannot block the next
        // attempt.
        mWaitingForAuth = false;
    }
    /// <summary>
    /// Skips the request when already signed in or still waiting. ShowGoogleStatus runs right after
    /// the request is issued, not from the callback, so it reports the state at that moment.
    /// </summary>
    private void AuthenticateGoogle()
    {
        if (!Social.localUser.authenticated && !mWaitingForAuth)
        {
            if (Debug.isDebugBuild && mStatusText != null)
            {
                mStatusText.text = mStatusText.text + "!Social.localUser.authenticated\n";
            }
            mWaitingForAuth = true;
            // The callback clears the wait flag on both success and failure.
            Social.localUser.Authenticate((bool success) =>
            {
                mWaitingForAuth = false;
                if (!success)
                {
                    if (Debug.isDebugBuild && mStatusText != null)
                    {
                        mStatusText.text = mStatusText.text + "Social.localUser.Authenticate Error\n";
                    }
                }
            });
        }
        ShowGoogleStatus();

    }

    /// <summary>
    /// Does nothing outside debug builds or without a status text; otherwise appends the account
    /// fields separated by =, showing null values as empty.
    /// </summary>
    private void ShowGoogleStatus()
    {
        if (!Debug.isDebugBuild || mStatusText == null)
        {
            return;
        }
        mStatusText.text = mStatusText.text + "ShowGoogleStatus\n";
        if (Social.localUser.authenticated)
        {
            mStatusText.text = mStatusText.text +
                "<=" + objToStr(Social.localUser.userName) +
                "=" + objToStr(Social.localUser) +
                "=>\n";
            mStatusText.text = mStatusText.text +
                objToStr(PlayGamesPlatform.Instance.IsAuthenticated()) + "=";
            
            mStatusText.text = mStatusText.text +
                objToStr(PlayGamesPlatform.Instance.GetIdToken()) + "=";

            mStatusText.text = mStatusText.text +
                objToStr(PlayGamesPlatform.Instance.GetServerAuthCode()) + "=";
            mStatusText.text = mStatusText.text +
                objToStr(PlayGamesPlatform.Instance.GetUserDisplayName()) + "=";
            mStatusText.text = mStatusText.text +
                objToStr(PlayGamesPlatform.Instance.GetUserEmail()) + "=";
            mStatusText.text = mStatusText.text +
                objToStr(PlayGamesPlatform.Instance.GetUserId()) + " \n";
            
        }
        else
        {
            mStatusText.text = mStatusText.text + "ShowGoogleStatus Error\n";
        }
    }

    /// <summary>
    /// Null becomes an empty string instead of throwing on ToString.
    /// </summary>
    private string objToStr(object obj)
    {
        return (obj ?? String.Empty).ToString();
    }
}
