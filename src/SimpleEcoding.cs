/*
 * Reversible string scrambling: UTF-8 bytes are XORed with a repeating key and carried as Base64.
 * Encode and Decode use a random Key made when the class is first used; Encrypt and Decrypt take
 * the key as text.
 */
using System;
using System.Text;

public class SimpleEcoding
{
    public static byte[] Key = Guid.NewGuid().ToByteArray();

    public static string Encode(string value)
    {
        return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Key));
    }

    public static string Decode(string value)
    {
        return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Key));
    }

    public static string Encrypt(string value, string key)
    {
        return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Encoding.UTF8.GetBytes(key)));
    }

    public static string Decrypt(string value, string key)
    {
        return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Encoding.UTF8.GetBytes(key)));
    }

    /// <summary>
    /// XORs in place and returns the same array. The key index wraps, so a 2-byte key is applied as
    /// 0,1,0,1,0 over 5 bytes, and applying it twice restores the input.
    /// </summary>
    private static byte[] Encode(byte[] bytes, byte[] key)
    {
        for (int i = 0, j = 0; i < bytes.Length; i++)
        {
            bytes[i] ^= key[j];
            if (++j == key.Length) j = 0;
        }
        return bytes;
    }
}
