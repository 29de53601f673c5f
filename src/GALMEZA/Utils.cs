/*
 * Provides extension helpers for strings and TimeSpans, plus AES-CBC encryption of byte commands.
 * Encrypting produces newline-terminated Base64 text, and decrypting reverses it. The cipher
 * object is built lazily on the first encrypt or decrypt call and then shared by both directions.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;


namespace GALMEZA
{
    public static class Utils
    {
        private const string CRYPT_KEY = "YOUR_16_CHAR_KEY";
        private const string INITIALIZATION_VECTOR = "AODVNUASDNVVAOVF";

        private static RijndaelManaged _aes;
        private static byte[] _cryptKey;
        private static string _initializationVector;

        public static string RemoveBracketsInText(this string txt)
        {
            // The lazy pattern removes each parenthesised span separately, so "Enemy (1)" becomes
            // "Enemy" once the trailing space is trimmed.
            txt = Regex.Replace(txt, @"\(.*?\)", string.Empty);
            txt = txt.TrimEnd(' ');

            return txt;
        }

        public static void RemoveBracketsFromName(GameObject go)
        {
            go.name = RemoveBracketsInText(go.name);
        }

        public static TimeSpan Truncate(this TimeSpan span, long ticks)
        {
            // Rounds down to a whole multiple of ticks: 1.7 s truncated by TimeSpan.TicksPerSecond
            // gives 1 s. Negative spans round toward zero, and a ticks value of 0 throws.
            return new TimeSpan(span.Ticks - span.Ticks % ticks);
        }

        static void CreateAes()
        {
            _cryptKey = Encoding.UTF8.GetBytes(CRYPT_KEY);
            _initializationVector = INITIALIZATION_VECTOR;

            if (_cryptKey.Length > 0)
            {
                // The IV must encode to 16 bytes to match the 128-bit block. Assigning Key sets
                // KeySize to the key's actual length.
                _aes = new RijndaelManaged() { BlockSize = 128, KeySize = 256, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7, Key = _cryptKey, IV = Encoding.UTF8.GetBytes(_initializationVector) };
            }
        }

        public static byte[] EncryptCommand(byte[] command)
        {
            if (_aes != null)
            {
                return ValidatedEncryptCommand(command);
            }

            CreateAes();
            return ValidatedEncryptCommand(command);
        }

        static byte[] ValidatedEncryptCommand(byte[] command)
        {
            var encryptor = _aes.CreateEncryptor();
            byte[] newByteString = encryptor.TransformFinalBlock(command, 0, command.Length);

            // Appends a newline so each encrypted message ends a line, then returns the Base64
            // text as UTF-8 bytes.
            string encdryptCommand = Convert.ToBase64String(newByteString) + '\n';
            byte[] ba = Encoding.UTF8.GetBytes(encdryptCommand);

            return ba;
        }

        public static byte[] DecryptCommandBytes(byte[] encryptedBytes)
        {
            if (_aes != null)
            {
                return ValidatedDecryptCommandBytes(encryptedBytes);
            }

            CreateAes();
            return ValidatedDecryptCommandBytes(encryptedBytes);
        }

        static byte[] ValidatedDecryptCommandBytes(byte[] encryptedBytes)
        {
            // convert bytes to base64 string
            var encryptedString = Encoding.UTF8.GetString(encryptedBytes);

            // convert Base64 string to byte array
            var encryptedByteString = Convert.FromBase64String(encryptedString);

            // decrypt using the cryptography provider
            var decryptor = _aes.CreateDecryptor();
            // A wrong key, IV or padding makes this throw a CryptographicException.
            var result = decryptor.TransformFinalBlock(encryptedByteString, 0, encryptedByteString.Length);

            return result;
        }
    }
}
