// Stand-in for the Fyber ads SDK (service not present): every request is filled at once, and a started ad reports on the next frame that it was closed after finishing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat { INTERSTITIAL, REWARDED_VIDEO, BANNER }

    public enum AdStatus { OK, Error }

    public class RequestError
    {
        public string Description;
        public RequestError(string description) { Description = description; }
    }

    public class AdResult
    {
        public AdFormat AdFormat;
        public AdStatus Status;
        public string Message;
    }

    public interface RequestCallback
    {
        void OnAdAvailable(Ad ad);
        void OnAdNotAvailable(AdFormat adFormat);
        void OnRequestError(RequestError error);
    }

    public class Ad
    {
        public AdFormat AdFormat { get; private set; }

        public Ad(AdFormat format) { AdFormat = format; }

        /// <summary>Shows the ad; on the next frame AdFinished reports it closed after finishing.</summary>
        public void Start()
        {
            Debug.Log("[Fyber] showing " + AdFormat);
            var result = new AdResult { AdFormat = AdFormat, Status = AdStatus.OK, Message = "CLOSE_FINISHED" };
            FyberDispatcher.Post(() => FyberCallback.RaiseAdFinished(result));
        }
    }

    public static class FyberCallback
    {
        public static event Action<string> NativeError;
        public static event Action<AdResult> AdFinished;

        internal static void RaiseAdFinished(AdResult result) { if (AdFinished != null) AdFinished(result); }
        internal static void RaiseNativeError(string message) { if (NativeError != null) NativeError(message); }
    }

    public static class FyberLogger
    {
        public static bool Enabled;
        public static void EnableLogging(bool enable) { Enabled = enable; }
    }

    public class Fyber
    {
        public static bool Started { get; private set; }
        readonly string _appId;
        string _securityToken;

        Fyber(string appId) { _appId = appId; }

        public static Fyber With(string appId) { return new Fyber(appId); }

        public Fyber WithSecurityToken(string securityToken) { _securityToken = securityToken; return this; }

        /// <summary>
        /// The security token is stored but never sent; the Fyber SDK starts its session with the
        /// app id and the token together.
        /// </summary>
        public void Start()
        {
            Started = true;
            Debug.Log("[Fyber] started for app " + _appId);
        }
    }

    public abstract class Requester<T> where T : Requester<T>
    {
        RequestCallback _callback;
        protected abstract AdFormat Format { get; }

        public T WithCallback(RequestCallback callback) { _callback = callback; return (T)this; }

        /// <summary>The request is always filled: the callback gets an ad at once.</summary>
        public void Request()
        {
            if (_callback != null) _callback.OnAdAvailable(new Ad(Format));
        }
    }

    public class InterstitialRequester : Requester<InterstitialRequester>
    {
        protected override AdFormat Format { get { return AdFormat.INTERSTITIAL; } }
        public static InterstitialRequester Create() { return new InterstitialRequester(); }
    }

    public class RewardedVideoRequester : Requester<RewardedVideoRequester>
    {
        public bool NotifyUser { get; private set; }
        protected override AdFormat Format { get { return AdFormat.REWARDED_VIDEO; } }
        public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }
        /// <summary>
        /// The flag is only stored; nothing is shown to the user when an ad completes, as the Fyber
        /// SDK does when this is set.
        /// </summary>
        public RewardedVideoRequester NotifyUserOnCompletion(bool notify) { NotifyUser = notify; return this; }
    }

    public static class IntegrationAnalyzer
    {
        public static void ShowTestSuite() { Debug.Log("[Fyber] integration test suite (nothing to show)"); }
    }

    /// <summary>Runs posted callbacks on the next frame, on the main loop.</summary>
    internal class FyberDispatcher : MonoBehaviour
    {
        static FyberDispatcher _instance;
        static readonly List<Action> _queue = new List<Action>();

        internal static void Post(Action action)
        {
            lock (_queue) _queue.Add(action);
            if (_instance == null)
            {
                var go = new GameObject("~FyberDispatcher");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<FyberDispatcher>();
            }
        }

        void Update()
        {
            Action[] actions;
            lock (_queue) { actions = _queue.ToArray(); _queue.Clear(); }
            foreach (var a in actions) a();
        }
    }
}
