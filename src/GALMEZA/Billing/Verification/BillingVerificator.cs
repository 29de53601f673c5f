/*
 * Keeps a queue of purchases and reports a verdict for each one. WritePurchaseData adds a purchase
 * to a list that is saved as JSON in PlayerPrefs, and Setup supplies the connection and the
 * timers. One coroutine then takes the head of the list and runs Ask on a worker thread. Ask sends
 * a single command over TCP and reads until a newline. A verdict removes the purchase and raises
 * OnVerificationResult; no verdict keeps it at the head for a retry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Networking;
using Newtonsoft.Json;
using UnityEngine;

namespace GALMEZA.Billing.Verification
{
    /// <summary>
    /// Keeps purchases waiting for their check (in PlayerPrefs, so they survive a restart) and
    /// asks the billing server about them one at a time with a "verifyPurchase" command in
    /// TcpConnect's plain format. A purchase is Success only when the server answers
    /// "verified":true; any other answer is Failed and the purchase is dropped. With no answer it
    /// asks again after VerifyDelayPaymentTime. Nothing is checked before Setup.
    /// </summary>
    public class BillingVerificator : MonoBehaviour, IVerificator
    {
        /// <summary>
        /// PlayerPrefs key that holds the JSON list of purchases still waiting for a verdict.
        /// </summary>
        private const string PREFS_KEY = "billing_pending";
        private const string COMMAND_NAME = "verifyPurchase";
        private const int BUFFER_SIZE = 100000;

        public event Action<VerificationResult, IPurchaseData> OnVerificationResult;

        private byte _applicationNumber;
        private VerificationTimers _timers;
        private ConnectionInfo _connection;
        /// <summary>
        /// Purchases in arrival order. Only the first one is asked about, so a purchase that gets
        /// no answer holds back every purchase behind it.
        /// </summary>
        private List<VerificationData> _pending;
        private IEnumerator _checking;

        private void Awake()
        {
            string saved = PlayerPrefs.GetString(PREFS_KEY);
            try
            {
                // An absent key gives an empty string, so there is nothing to restore. Unreadable
                // JSON is logged and the list starts empty.
                if (!string.IsNullOrEmpty(saved))
                    _pending = JsonConvert.DeserializeObject<List<VerificationData>>(saved);
            }
            catch (JsonException e)
            {
                Debug.LogWarning("[BillingVerificator] saved purchases unreadable: " + e.Message);
            }
            if (_pending == null)
                _pending = new List<VerificationData>();
        }

        public void Setup(byte applicationNumber, VerificationTimers timers, ConnectionInfo primaryConnection)
        {
            _applicationNumber = applicationNumber;
            _timers = timers;
            _connection = primaryConnection;
            StartChecking();
        }

        public void WritePurchaseData(VerificationData data)
        {
            _pending.Add(data);
            Save();
            StartChecking();
        }

        private void StartChecking()
        {
            // Only one pass runs at a time, none runs before Setup gives a connection, and none
            // runs for an empty list. A later WritePurchaseData or Setup starts the pass.
            if (_checking != null || _connection == null || _pending.Count == 0)
                return;

            _checking = CheckPending();
            StartCoroutine(_checking);
        }

        private IEnumerator CheckPending()
        {
            // This wait happens once per pass, not once per purchase.
            yield return new WaitForSecondsRealtime(_timers.FirstMinuteVerifyTime);

            while (_pending.Count > 0)
            {
                VerificationData data = _pending[0];
                // Ask blocks on the network, so it runs off the main thread while the coroutine
                // polls it once a frame.
                Task<bool?> ask = Task.Run(() => Ask(data));
                while (!ask.IsCompleted)
                    yield return null;

                if (ask.Result == null)
                {
                    // With no verdict, the same purchase is asked about again after this delay.
                    yield return new WaitForSecondsRealtime(_timers.VerifyDelayPaymentTime);
                    continue;
                }

                // The purchase is removed and saved before listeners hear the verdict, so a
                // reported purchase is not checked again after a restart.
                _pending.Remove(data);
                Save();
                if (OnVerificationResult != null)
                    OnVerificationResult(ask.Result.Value ? VerificationResult.Success : VerificationResult.Failed, data);
            }

            _checking = null;
        }

        /// <summary>
        /// The server's verdict, or null when it could not be reached or did not answer in time.
        /// </summary>
        private bool? Ask(VerificationData data)
        {
            bool? verified = null;
            var payload = new
            {
                applicationNumber = _applicationNumber,
                productID = data.ProductID,
                token = data.Token,
                accountName = data.AccountName,
                purchaseType = data.PurchaseType.ToString()
            };
            // verified stays null unless this callback runs. When it runs, anything but a JSON
            // true in "verified" (false, missing or null) becomes false, which means Failed.
            var command = new CommandProcessor(COMMAND_NAME, payload,
                answer => verified = answer.Value<bool?>("verified") == true);
            // Converts seconds to milliseconds, with a minimum of 1: a VerifyPaymentTime of 2.5
            // gives 2500, and 0 gives 1.
            int timeout = Mathf.Max(1, (int)(_timers.VerifyPaymentTime * 1000));

            try
            {
                using (var client = new TcpClient())
                {
                    // Wait returns false when the connection takes longer than the timeout. A
                    // failed connection throws instead and ends up in the catch.
                    if (!client.ConnectAsync(_connection.Address, _connection.Port).Wait(timeout))
                        return null;

                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = timeout;
                    stream.WriteTimeout = timeout;
                    byte[] request = Encoding.ASCII.GetBytes(command.CreateCommand(command));
                    stream.Write(request, 0, request.Length);

                    var answer = new StringBuilder();
                    var buffer = new byte[BUFFER_SIZE];
                    int read;
                    // Keeps reading until a newline arrives or the server closes the stream. A
                    // read that takes longer than the timeout throws.
                    while (answer.ToString().IndexOf('\n') < 0 && (read = stream.Read(buffer, 0, buffer.Length)) > 0)
                        answer.Append(Encoding.ASCII.GetString(buffer, 0, read));

                    command.ProcessCommand(answer.ToString());
                }
            }
            catch (Exception e)
            {
                Debug.Log("[BillingVerificator] no answer from the billing server: " + e.Message);
                return null;
            }

            return verified;
        }

        private void Save()
        {
            PlayerPrefs.SetString(PREFS_KEY, JsonConvert.SerializeObject(_pending));
            PlayerPrefs.Save();
        }
    }
}
