using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Networking
{
    /// <summary>
    /// One request to a game server and the handler of its answer. The request is one JSON object:
    /// the command name under "cmd" first, then the payload's public members, e.g.
    /// {"cmd":"getRating","userName":"Survivor","scoreType":2}. TcpConnect hands an answer to the
    /// waiting command whose name matches the answer's "cmd"; it calls back on the socket's thread.
    /// </summary>
    public class CommandProcessor
    {
        private readonly object _payload;
        private readonly Action<JObject> _onAnswer;

        public CommandProcessor(string commandName, object payload, Action<JObject> onAnswer)
        {
            CommandName = commandName;
            _payload = payload;
            _onAnswer = onAnswer;
        }

        public string CommandName { get; private set; }

        public string CreateCommand(CommandProcessor command)
        {
            JObject json = command._payload == null ? new JObject() : JObject.FromObject(command._payload);
            json.Remove("cmd");
            json.AddFirst(new JProperty("cmd", command.CommandName));
            return json.ToString(Formatting.None);
        }

        /// <summary>
        /// Reads the first JSON object of the message; text after it is ignored, and a message that
        /// is not JSON is logged and dropped.
        /// </summary>
        public void ProcessCommand(string message)
        {
            JObject answer;
            try
            {
                var reader = new JsonTextReader(new StringReader(message)) { SupportMultipleContent = true };
                answer = JObject.Load(reader);
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.LogWarning("[CommandProcessor] " + CommandName + ": bad answer: " + e.Message);
                return;
            }

            if (_onAnswer != null)
                _onAnswer(answer);
        }

        /// <summary>
        /// The encrypted channel's answer: the command number byte, then the JSON text.
        /// </summary>
        public void ProcessCommand(byte[] message)
        {
            ProcessCommand(message.Length > 1 ? Encoding.UTF8.GetString(message, 1, message.Length - 1) : string.Empty);
        }
    }
}
