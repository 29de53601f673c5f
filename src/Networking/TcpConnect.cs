/*
 * Keeps one TCP connection to a multiplayer or rating server whose addresses come from
 * Verify.Instance. It sends commands built by CommandProcessor objects and hands each reply to the
 * first waiting processor with the same name. With a non-empty key, outgoing messages are
 * AES-encrypted, Base64-encoded and ended with a newline. Incoming bytes are then split on
 * newlines, joined across reads in _concatBuffer, decrypted and dispatched by their first byte.
 * Without a key, each received chunk is read as ASCII and dispatched by the name after "cmd". A
 * failed connect tries the other server, and a send on a dropped socket stores the data,
 * reconnects and sends it once connected.
 */
using System;
using System.Net.Sockets;
using System.Text;

using System.Net;
using System.IO;

using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using System.Net.Security;

namespace Networking
{
    public class TcpConnect
    {
        /// <summary>
        /// This is the size of one socket read and also the longest partial line that can be held
        /// between reads.
        /// </summary>
        private const int BUFFER_SIZE = 100000;
        private byte[] _recieveBuffer = new byte[BUFFER_SIZE];
        private Socket _clientSocket;
        private byte[] _cryptKey;
        private string _initializationVector;
        private RijndaelManaged _aes;
        private string _ip;
        private int _port;
        /// <summary>
        /// These are processors waiting for a reply. Each reply removes the first match by name, so
        /// a processor serves one reply only. A pool thread and callers both touch the list, so
        /// every access is locked.
        /// </summary>
        private List<CommandProcessor> _commands = new List<CommandProcessor>();

        /// <summary>
        /// These fields carry a line that is split across reads. _startPos is how many bytes of it
        /// are stored, and _skipUntilNewLine drops the bytes of a line too long to fit until its
        /// newline arrives.
        /// </summary>
        private byte[] _concatBuffer = new byte[BUFFER_SIZE];
        private bool _socketLocked;
        private int _startPos;
        private bool _concatBufferUsed;
        private bool _skipUntilNewLine;

        private bool _isRatingServer;
        private bool _isPrimaryServer;
        /// <summary>
        /// This holds one message that could not be sent because the socket was down;
        /// ConnectCallback sends it and clears it after a reconnect succeeds.
        /// </summary>
        private byte[] _pendingData;
        

        /// <summary>
        /// An empty key leaves _aes null and switches both sending and receiving to the plain ASCII
        /// path.
        /// </summary>
        public TcpConnect(string cryptKey = "", string initVector = "")
        {
            _cryptKey = Encoding.UTF8.GetBytes(cryptKey);
            _initializationVector = initVector;
            CreateAes();
        }

        public bool IsConnected
        {
            get { return _clientSocket.Connected; }
        }

        /// <summary>
        /// With KeySize 256 and BlockSize 128, the key must be 32 UTF-8 bytes and the vector 16, or
        /// setting Key or IV throws.
        /// </summary>
        private void CreateAes()
        {
            if (_cryptKey.Length > 0)
            {
                _aes = new RijndaelManaged();
                _aes.BlockSize = 128;
                _aes.KeySize = 256;
                _aes.Mode = CipherMode.CBC;
                _aes.Padding = PaddingMode.PKCS7;
                _aes.Key = _cryptKey;
                _aes.IV = Encoding.UTF8.GetBytes(_initializationVector);
            }
        }

        /// <summary>
        /// The connect here is synchronous and blocks the caller until it succeeds or fails.
        /// </summary>
        public void Connect(bool isRatingServer = false)
        {
            _socketLocked = false;
            _isRatingServer = isRatingServer;
            _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {
              

                // The isRatingServer flag picks which pair of configured servers is used; the
                // secondary of the same pair is the fallback.
                var server = Verify.Instance;
                JsonCollection selectedServer;
                if (!_isRatingServer)
                    selectedServer = server.PrimaryMultiplayerServer;
                else
                    selectedServer = server.PrimaryRatingServer;

                _ip = selectedServer.IPAdress;
                _port = selectedServer.Port;

                _clientSocket.Connect(new IPEndPoint(IPAddress.Parse(_ip), _port));
                // The flag records which server of the pair is in use, so a later reconnect can
                // try the other one.
                _isPrimaryServer = true;
            }
            catch (SocketException ex)
            {
                UnityEngine.Debug.Log("###### connect exeption : ip : " + _ip + " port : " + _port + " message : " + ex.Message);

                TryToConnectToSecondaryServer();
            }

            // This does nothing if neither server accepted the connection, so no receive loop is
            // started.
            BeginReceive();
        }

        private void BeginReceive()
        {
            if (_clientSocket == null)
                return;

            if (_clientSocket.Connected)
            {
                _clientSocket.SendTimeout = 1000;
                _clientSocket.ReceiveTimeout = 1000;
                // The OS receive buffer is matched to the read buffer so one read can take up to
                // 100000 bytes.
                _clientSocket.ReceiveBufferSize = _recieveBuffer.Length;
                _clientSocket.BeginReceive(_recieveBuffer, 0, _recieveBuffer.Length, SocketFlags.None, ReceiveCallback, null);
            }
        }

        private void TryToConnectToSecondaryServer()
        {
            try
            {
              

                var server = Verify.Instance;
                JsonCollection selectedServer;
                if (!_isRatingServer)
                    selectedServer = server.SecondaryMultiplayerServer;
                else
                    selectedServer = server.SecondaryRatingServer;

                _ip = selectedServer.IPAdress;
                _port = selectedServer.Port;

                _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                _clientSocket.Connect(new IPEndPoint(IPAddress.Parse(_ip), _port));
                _isPrimaryServer = false;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(ex.Message);

                // Any failure here is logged and left without starting a receive, so the socket
                // stays unconnected until a send triggers ReconnectSocket.
                return;
            }

            BeginReceive();
        }

        private void ReceiveCallback(IAsyncResult iar)
        {
            // A receive ends on a pool thread: a socket closed or reset under it is logged, as the engine
            // logs a thread's error, instead of ending the app.
            try { Receive(iar); }
            catch (Exception ex) { UnityEngine.Debug.LogError("###### Socket receive exception : " + ex.Message); }
        }

        /// <summary>
        /// The method handles one completed read, dispatches every whole line in it, keeps any
        /// trailing partial line, then starts the next read. For example, reading "AB\nCD"
        /// dispatches "AB" and stores "CD" with _startPos 2. A following "EF\n" then appends "EF"
        /// at offset 2 and dispatches "CDEF".
        /// </summary>
        private void Receive(IAsyncResult iar)
        {
            int recieved = _clientSocket.EndReceive(iar);

            // A zero result means the peer closed the connection; returning without BeginReceive
            // ends the receive loop.
            if (recieved <= 0)
                return;

            string textMessage = string.Empty;

            byte[] data = new byte[recieved];

            if (_cryptKey.Length > 0)
            {
                Buffer.BlockCopy(_recieveBuffer, 0, data, 0, recieved);

                int startDataLine = 0;

                for (int i = 0; i < recieved; i++)
                {
                    // Byte 10 is the newline ending each encrypted message. Base64 text never
                    // contains it, so it can only be a delimiter.
                    if (data[i] == 10)
                    {

                        int countBytes = i - startDataLine;

                        // This newline ends a line whose start was already dropped for being too
                        // long, so the line is discarded and the state resets.
                        if (_skipUntilNewLine)
                        {
                            _skipUntilNewLine = false;
                            _concatBufferUsed = false;
                            _startPos = 0;
                        }
                        else if (_concatBufferUsed && _startPos + countBytes > _concatBuffer.Length)
                        {
                            // Joining this piece to the stored start would pass the buffer end, so
                            // the whole line is discarded.
                            _concatBufferUsed = false;
                            _startPos = 0;
                        }
                        else if (_concatBufferUsed)
                        {
                            // The stored start of the line is joined with the bytes up to this
                            // newline, and the joined copy is decrypted.
                            Buffer.BlockCopy(data, startDataLine, _concatBuffer, _startPos, countBytes);

                            int concatSize = _startPos + countBytes;

                            byte[] gBuffer = new byte[concatSize];
                            Buffer.BlockCopy(_concatBuffer, 0, gBuffer, 0, concatSize);

                            _concatBufferUsed = false;
                            _startPos = 0;

                            gBuffer = DecryptCommandBytes(gBuffer);

                            ProcessCommand(gBuffer);
                        }
                        else
                        {
                            // A line that lies wholly inside this read is copied out and decrypted
                            // on its own.
                            byte[] bufferData = new byte[countBytes];
                            Buffer.BlockCopy(data, startDataLine, bufferData, 0, countBytes);
                            
                            bufferData = DecryptCommandBytes(bufferData);
                            ProcessCommand(bufferData);
                        }

                        // The next line starts just after the newline.
                        startDataLine = i + 1;
                    }
                }

                // No newline was found in this read, so the whole chunk is either added to the
                // stored partial line or, if it will not fit, dropped until the next newline.
                if (startDataLine == 0)
                {
                    int offset = !_concatBufferUsed ? 0 : _startPos;
                    if (_skipUntilNewLine || offset + recieved > _concatBuffer.Length)
                    {
                        _skipUntilNewLine = true;
                        _concatBufferUsed = false;
                        _startPos = 0;
                    }
                    else
                    {
                        Buffer.BlockCopy(data, 0, _concatBuffer, offset, recieved);
                        _concatBufferUsed = true;
                        _startPos += recieved;
                    }
                }
                else if (startDataLine < recieved)
                {
                    // The bytes after the last newline start a new partial line, which is finished
                    // by a later read.
                    Buffer.BlockCopy(data, startDataLine, _concatBuffer, 0, recieved - startDataLine);
                    _concatBufferUsed = true;
                    _startPos += recieved - startDataLine;
                }
                else
                    _concatBufferUsed = false;
            }
            else
            {
                // Without a key the chunk is taken as one whole message, with no newline framing.
                Buffer.BlockCopy(_recieveBuffer, 0, data, 0, recieved);
                textMessage = Encoding.ASCII.GetString(data);
                
                ProcessCommands(textMessage);
            }

            // The next read is started only after this chunk is fully handled, so reads never
            // overlap.
            _clientSocket.BeginReceive(_recieveBuffer, 0, _recieveBuffer.Length, SocketFlags.None, ReceiveCallback, null);
        }

        /// <summary>
        /// The first decrypted byte is the command number; an empty line makes this index throw.
        /// </summary>
        private byte GetCommandNum(byte[] data)
        {
            return data[0];
        }


        /// <summary>
        /// Отправляет команду на авторизацию
        /// </summary>
        /// <param name="command">Экземпляр команды</param>
        public void SendCommand(CommandProcessor command)
        {
            // While a reconnect is in progress the command is neither registered nor sent.
            if (!_socketLocked)
            {
                // The processor is registered before sending, so a fast reply can already find it.
                lock (_commands)
                    _commands.Add(command);
                string commandText = command.CreateCommand(command);

                byte[] data = _cryptKey.Length > 0 ? EncryptCommand(commandText) : Encoding.ASCII.GetBytes(commandText);
                SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();

                if (_clientSocket.Connected)
                {
                    socketEventArg.SetBuffer(data, 0, data.Length);
                    _clientSocket.SendAsync(socketEventArg);
                }
                else
                {
                    // Only one message is kept: it is sent from ConnectCallback once the new
                    // socket connects.
                    _pendingData = data;
                    ReconnectSocket();
                }
            }
        }

        public void SendCommand(CommandProcessor command, MemoryStream stream)
        {
            if (!_socketLocked)
            {
                lock (_commands)
                    _commands.Add(command);

                // This overload always goes through EncryptCommand, whatever the key length.
                byte[] data = EncryptCommand(stream.ToArray());
                SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();

                if (_clientSocket.Connected)
                {
                    socketEventArg.SetBuffer(data, 0, data.Length);
                    _clientSocket.SendAsync(socketEventArg);
                }
                else
                {
                    _pendingData = data;
                    ReconnectSocket();
                }
            }
        }

        /// <summary>
        /// This registers a processor to receive a reply without sending anything, for example for
        /// messages the server sends on its own.
        /// </summary>
        public void RegisterCommand(CommandProcessor command)
        {
            lock (_commands)
                _commands.Add(command);
        }

        private void ReconnectSocket()
        {
            // The lock blocks further sends until ConnectCallback, or a failure path, clears it.
            _socketLocked = true;
            _clientSocket.Close();
            _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {
                UnityEngine.Debug.Log("###### clientSocket.BeginConnect : ip : " + _ip + " port : " + _port);
                // The reconnect first goes to the same address last used; on failure
                // ReconnectCallback tries the other server.
                _clientSocket.BeginConnect(IPAddress.Parse(_ip), _port, ReconnectCallback, _clientSocket);
            }
            catch (SocketException ex)
            {
                UnityEngine.Debug.Log("###### connect exception : ip : " + _ip + " port : " + _port + " message : " + ex.Message);

                _socketLocked = false;

                TryToReconnectToSecondaryServer();
            }
        }

        /// <summary>
        /// This completes an asynchronous connect, restarts the receive loop and flushes any
        /// pending message. It always clears _socketLocked, even when connecting failed.
        /// </summary>
        private void ConnectCallback(System.IAsyncResult ar)
        {
            try
            {
                Socket t = ar.AsyncState as Socket;

                // AsyncState is the socket passed to BeginConnect, which may differ from
                // _clientSocket if it has since been replaced.
                if (t != null) 
                    t.EndConnect(ar);

                if (_clientSocket.Connected)
                {
                    _clientSocket.SendTimeout = 500;
                    _clientSocket.ReceiveTimeout = 500;
                    _clientSocket.BeginReceive(_recieveBuffer, 0, _recieveBuffer.Length, SocketFlags.None, ReceiveCallback, null);
                    if (_pendingData != null)
                    {
                        byte[] pending = _pendingData;
                        _pendingData = null;
                        _clientSocket.Send(pending);
                    }
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError("###### Socket connect exception : " + ex.Message + " ip : " + _ip + " port : " + _port);
            }

            // The lock is released whether or not the connect succeeded, so later sends are
            // allowed to trigger another reconnect.
            _socketLocked = false;
        }

        private void ReconnectCallback(System.IAsyncResult ar)
        {
            ConnectCallback(ar);

            // A failed reconnect tries the other server once. That attempt completes through
            // ConnectCallback rather than this method, so it has no further fallback.
            if (!_clientSocket.Connected)
            {
                try
                {
                    TryToReconnectToSecondaryServer();
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log(ex.Message);
                }
            }
        }

        /// <summary>
        /// This closes the current socket and begins an asynchronous connect to the other server of
        /// the pair, the one opposite the last server used.
        /// </summary>
        private void TryToReconnectToSecondaryServer()
        {
            _socketLocked = true;
            _clientSocket.Close();
            _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {
               

                var server = Verify.Instance;
                JsonCollection selectedServer;
                // If the primary was in use, the secondary is tried; otherwise the primary is
                // tried.
                if (!_isRatingServer)
                    selectedServer = !_isPrimaryServer ? server.PrimaryMultiplayerServer : server.SecondaryMultiplayerServer;
                else
                    selectedServer = !_isPrimaryServer ? server.PrimaryRatingServer : server.SecondaryRatingServer;

                _ip = selectedServer.IPAdress;
                _port = selectedServer.Port;

                _clientSocket.BeginConnect(IPAddress.Parse(_ip), _port, ConnectCallback, _clientSocket);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log("###### connect exception : ip : " + _ip + " port : " + _port + " message : " + ex.Message);

                _socketLocked = false;
                // The error is rethrown after the lock is released so the caller can log it.
                throw;
            }
        }

        /// <summary>
        /// This is the plain-text path: the command name is read from the message text and the
        /// first waiting processor with that name gets the whole text.
        /// </summary>
        private void ProcessCommands(string strMessage)
        {
            var stringCmd = GetCommandName(strMessage);
            CommandProcessor cmd;
            lock (_commands)
            {
                cmd = _commands.FirstOrDefault(item => item.CommandName == stringCmd);
                if (cmd != null)
                    _commands.Remove(cmd);
            }
            if (cmd != null)
                cmd.ProcessCommand(strMessage);
        }

        private void ProcessCommand(byte[] commandBytes)
        {
            byte command = GetCommandNum(commandBytes);
            string commandName = string.Empty;
            CommandProcessor cmd;

            switch (command)
            {
                case 0x01:
                    commandName = "newAccount";
                    break;

                case 0x02:
                    commandName = "newPerson";
                    break;

                case 0x65:
                    commandName = "saveRating";
                    break;

                case 0x66:
                    commandName = "getRating";
                    break;

                // Any unlisted command byte is routed to the "newAccount" processor.
                default: // for testing
                    commandName = "newAccount";
                    break;
            }

            lock (_commands)
            {
                // Only the first registered processor with this name is removed and called; others
                // with the same name wait for later replies.
                cmd = _commands.FirstOrDefault(item => item.CommandName == commandName);
                if (cmd != null)
                    _commands.Remove(cmd);
            }

            if (cmd != null)
                cmd.ProcessCommand(commandBytes);
        }

        /// <summary>
        /// The method returns the text from six characters after the first "cmd" (in any case) up
        /// to the next double quote.
        /// </summary>
        private string GetCommandName(string jsonMessage)
        {
            string result = string.Empty;
            int cmdIndex = jsonMessage.IndexOf("cmd", StringComparison.OrdinalIgnoreCase);

            // Six characters skip "cmd" plus the closing quote, colon and opening quote. In
            // {"cmd":"getRating",...}, the position of "cmd" plus 6 is the "g", so the result is
            // "getRating". Spacing after the colon would shift this.
            int curIndex = cmdIndex + 6;
            for (int i = curIndex; i < jsonMessage.Length; i++)
            {
                if (jsonMessage[i] == '\"')
                    break;

                result = result + jsonMessage[i];
            }

            return result;
        }

        /// <summary>
        /// The steps are UTF-8 text, then AES-CBC with PKCS7 padding, then Base64 text, then a
        /// newline, and the result is returned as bytes.
        /// </summary>
        private byte[] ValidatedEncryptCommand(string jsonCommand)
        {
            var cryption = _aes.CreateEncryptor();
            var textBuffer = Encoding.UTF8.GetBytes(jsonCommand);
            var bufferedCommand = cryption.TransformFinalBlock(textBuffer, 0, textBuffer.Length);
            var stringCommand = System.Convert.ToBase64String(bufferedCommand);

            // The newline is the frame end that Receive splits incoming data on.
            stringCommand = stringCommand + (char) 10;

            return Encoding.UTF8.GetBytes(stringCommand);
        }

        private byte[] ValidatedEncryptCommand(byte[] command)
        {
            var cryption = _aes.CreateEncryptor();
            var bufferedCommand = cryption.TransformFinalBlock(command, 0, command.Length);
            var stringCommand = System.Convert.ToBase64String(bufferedCommand);

            stringCommand = stringCommand + (char)10;

            return Encoding.UTF8.GetBytes(stringCommand);
        }

        /// <summary>
        /// When _aes is missing, the AES object is built from the stored key and vector before
        /// encrypting.
        /// </summary>
        private byte[] EncryptCommand(string jsonCommand)
        {
            if (_aes != null)
                return ValidatedEncryptCommand(jsonCommand);
            CreateAes();
            return ValidatedEncryptCommand(jsonCommand);
        }

        public byte[] EncryptCommand(byte[] command)
        {
            if (_aes != null)
                return ValidatedEncryptCommand(command);
            CreateAes();
            return ValidatedEncryptCommand(command);
        }


        /// <summary>
        /// This reverses ValidatedEncryptCommand: the Base64 text is decoded, decrypted and read as
        /// UTF-8. The input must not include the trailing newline.
        /// </summary>
        private string ValidatedDecryptCommand(byte[] encryptedBytes)
        {
            string temp = System.Text.Encoding.UTF8.GetString(encryptedBytes);
            byte[] decodedFromBase64 = System.Convert.FromBase64String(temp);
            var decription = _aes.CreateDecryptor();
            var decryptedBytes = decription.TransformFinalBlock(decodedFromBase64, 0, decodedFromBase64.Length);
            var jsonMessage = System.Text.Encoding.UTF8.GetString(decryptedBytes);

            return jsonMessage;
        }

        private byte[] ValidatedDecryptCommandBytes(byte[] encryptedBytes)
        {
            string temp = System.Text.Encoding.UTF8.GetString(encryptedBytes);
            byte[] decodedFromBase64 = System.Convert.FromBase64String(temp);
            var decription = _aes.CreateDecryptor();
            var decryptedBytes = decription.TransformFinalBlock(decodedFromBase64, 0, decodedFromBase64.Length);

            return decryptedBytes;
        }

        private string DecryptCommand(byte[] encryptedBytes)
        {
            if (_aes != null)
                return ValidatedDecryptCommand(encryptedBytes);
            CreateAes();
            return ValidatedDecryptCommand(encryptedBytes);
        }

        /// <summary>
        /// Receive passes each line here without its newline; invalid Base64 or padding throws, and
        /// ReceiveCallback catches it.
        /// </summary>
        public byte[] DecryptCommandBytes(byte[] encryptedBytes)
        {
            if (_aes != null)
                return ValidatedDecryptCommandBytes(encryptedBytes);
            CreateAes();
            return ValidatedDecryptCommandBytes(encryptedBytes);
        }

        /// <summary>
        /// The socket is shut down only when it is connected; otherwise it is left as it is.
        /// </summary>
        public void CloseSocket()
        {
            if (_clientSocket != null && _clientSocket.Connected)
            {
                _clientSocket.Shutdown(SocketShutdown.Both);
                _clientSocket.Close();
            }
        }

        public delegate bool GetCommand(string str);
    }
}
