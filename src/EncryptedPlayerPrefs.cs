using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// PlayerPrefs whose values are encrypted with the private key and signed with the check
    /// keys. A value that does not carry a valid signature, such as one edited outside the game,
    /// reads as missing.
    /// </summary>
    public static class EncryptedPlayerPrefs
    {
        private static string _privateKey = "";

        public static string SetPrivatKey
        {
            set => _privateKey = value ?? "";
        }

        public static string[] keys = new string[0];

        public static bool HasKey(string key) => Read(key) != null;

        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Read(key), out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static string GetString(string key, string defaultValue = "") => Read(key) ?? defaultValue;

        /// <summary>
        /// Stored as "IV and ciphertext : signature", both in base 64.
        /// </summary>
        public static void SetString(string key, string value)
        {
            using var aes = Aes.Create();
            aes.Key = Key();
            var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
            var data = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(data, 0);
            cipher.CopyTo(data, aes.IV.Length);
            string stored = Convert.ToBase64String(data);
            PlayerPrefs.SetString(key, stored + ":" + Sign(key, stored));
        }

        private static string Read(string key)
        {
            var parts = PlayerPrefs.GetString(key, "").Split(':');
            if (parts.Length != 2 || !CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(parts[1]), Encoding.ASCII.GetBytes(Sign(key, parts[0]))))
            {
                return null;
            }
            try
            {
                var data = Convert.FromBase64String(parts[0]);
                using var aes = Aes.Create();
                aes.Key = Key();
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
            {
                return null;
            }
        }

        private static byte[] Key()
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(_privateKey));
        }

        /// <summary>
        /// The signature ties the stored text to its key, so values cannot be swapped between keys.
        /// </summary>
        private static string Sign(string key, string stored)
        {
            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(string.Join("|", keys)));
            return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(key + "=" + stored)));
        }
    }
}
