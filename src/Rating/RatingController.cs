using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Networking;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Rating
{
    /// <summary>
    /// The player's leaderboard scores. ApplyValue adds to the counters that RatingData keeps and
    /// sends the category's total to the rating server ("saveRating"); LoadRating asks the server
    /// for a category's list ("getRating"), caches it and raises OnRatingLoaded. One request is on
    /// the wire at a time, since TcpConnect takes one answer per receive; answers come on the
    /// socket's thread and are handed out in Update. Nothing is sent until Verify has the server
    /// list.
    /// </summary>
    public class RatingController : SingletonMonoBehaviour<RatingController>
    {
        private const float ANSWER_TIMEOUT = 5f;

        public event Action<GetRatingInfo[]> OnRatingLoaded;

        private RatingData _data;
        private TcpConnect _server;
        private CommandProcessor _waiting;
        private float _sentTime;

        private readonly Dictionary<RatingType, CachedRating> _cache = new Dictionary<RatingType, CachedRating>();
        private readonly List<RatingType> _toSave = new List<RatingType>();
        private readonly List<KeyValuePair<RatingType, Action<GetRatingInfo[]>>> _toLoad =
            new List<KeyValuePair<RatingType, Action<GetRatingInfo[]>>>();
        private readonly ConcurrentQueue<Action> _answers = new ConcurrentQueue<Action>();

        protected override void OnAwake()
        {
            _data = new RatingData();
            _data.Load();
        }

        public void ApplyValue(RatingType type, int value = 1)
        {
            _data.AddValue(type, value);
            _data.Cache();

            if (!_toSave.Contains(type))
                _toSave.Add(type);
        }

        /// <summary>
        /// The callback, when given, gets the list as OnRatingLoaded does.
        /// </summary>
        public void LoadRating(RatingType type, Action<GetRatingInfo[]> callback)
        {
            _toLoad.Add(new KeyValuePair<RatingType, Action<GetRatingInfo[]>>(type, callback));
        }

        /// <summary>
        /// The last list loaded for the category, or null when none was loaded yet.
        /// </summary>
        public CachedRating GetCachedRating(RatingType type)
        {
            CachedRating cached;
            return _cache.TryGetValue(type, out cached) ? cached : null;
        }

        private void Update()
        {
            Action answer;
            while (_answers.TryDequeue(out answer))
                answer();

            if (_waiting != null && Time.realtimeSinceStartup - _sentTime > ANSWER_TIMEOUT)
                _waiting = null;

            Verify verify = Verify.Instance;
            if (_waiting != null || verify == null || !verify.JsonLoaded)
                return;

            if (_toSave.Count > 0)
            {
                RatingType type = _toSave[0];
                _toSave.RemoveAt(0);
                Send(SaveCommand(type));
            }
            else if (_toLoad.Count > 0)
            {
                var request = _toLoad[0];
                _toLoad.RemoveAt(0);
                Send(LoadCommand(request.Key, request.Value));
            }
        }

        private void Send(CommandProcessor command)
        {
            try
            {
                if (_server == null)
                {
                    _server = new TcpConnect();
                    _server.Connect(true);
                }

                _waiting = command;
                _sentTime = Time.realtimeSinceStartup;
                _server.SendCommand(command);
            }
            catch (Exception e)
            {
                Debug.LogWarning("[RatingController] rating server unreachable: " + e.Message);
                _server = null;
            }
        }

        private CommandProcessor SaveCommand(RatingType type)
        {
            var info = new GetRatingInfo
            {
                level = PlayerStats.GetCurrentLevel(),
                userName = AccountName,
                scoreType = (int)type,
                score = _data.GetValue(type)
            };
            CommandProcessor command = null;
            command = new CommandProcessor("saveRating", info, answer => _answers.Enqueue(() => Answered(command)));
            return command;
        }

        private CommandProcessor LoadCommand(RatingType type, Action<GetRatingInfo[]> callback)
        {
            CommandProcessor command = null;
            command = new CommandProcessor("getRating", new { userName = AccountName, scoreType = (int)type }, answer =>
            {
                RatingType loadedType;
                GetRatingInfo[] list;
                try
                {
                    loadedType = (RatingType)(answer.Value<int?>("scoreType") ?? (int)type);
                    JToken ratings = answer["ratings"];
                    list = ratings == null ? new GetRatingInfo[0] : ratings.ToObject<GetRatingInfo[]>();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("[RatingController] bad rating list: " + e.Message);
                    _answers.Enqueue(() => Answered(command));
                    return;
                }

                _answers.Enqueue(() =>
                {
                    Answered(command);
                    Loaded(loadedType, list, callback);
                });
            });
            return command;
        }

        /// <summary>
        /// TcpConnect gives an answer to the first waiting command of its name, so any answer of
        /// the waiting command's name frees the wire.
        /// </summary>
        private void Answered(CommandProcessor command)
        {
            if (_waiting != null && _waiting.CommandName == command.CommandName)
                _waiting = null;
        }

        private void Loaded(RatingType type, GetRatingInfo[] list, Action<GetRatingInfo[]> callback)
        {
            _cache[type] = new CachedRating { RType = type, CacheTime = DateTime.Now, RatingInfo = list };

            if (callback != null)
                callback(list);
            if (OnRatingLoaded != null)
                OnRatingLoaded(list);
        }

        private static string AccountName
        {
            get { return SingletonMonoBehaviour<NetworkController>.Instance.AccountInfo.accountName; }
        }
    }
}
