using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace NordeVex.Encryption
{
    /// <summary>
    /// Keeps values in PlayerPrefs under their key, encrypted with AES under a key that is the
    /// SHA-256 of the token. Each value is stored as base64 of a fresh IV followed by the cipher text.
    /// </summary>
    public static class Encryption
    {
        private static byte[] m_key = SHA256.HashData(Encoding.UTF8.GetBytes(string.Empty));

        public static void SetToken(string token)
        {
            m_key = SHA256.HashData(Encoding.UTF8.GetBytes(token));
        }

        public static void WriteEncrypted(string key, string value)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = m_key;
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
                byte[] stored = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(stored, 0);
                cipher.CopyTo(stored, aes.IV.Length);
                PlayerPrefs.SetString(key, Convert.ToBase64String(stored));
            }
        }

        /// <summary>
        /// The stored value converted to T, or the default when the key is absent or its text does
        /// not decrypt under the current token.
        /// </summary>
        public static T ReadEncrypted<T>(string key, T defaultValue)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }
            try
            {
                byte[] stored = Convert.FromBase64String(PlayerPrefs.GetString(key));
                using (Aes aes = Aes.Create())
                {
                    aes.Key = m_key;
                    byte[] plain = aes.DecryptCbc(stored.AsSpan(16), stored.AsSpan(0, 16));
                    return (T)Convert.ChangeType(Encoding.UTF8.GetString(plain), typeof(T), CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
            {
                return defaultValue;
            }
        }
    }
}
