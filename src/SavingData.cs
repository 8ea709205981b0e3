/*
 * Passes integer and string values by key straight to EncryptedPlayerPrefs. A missing or tampered
 * value yields the default, which is 0 when none is given.
 */
namespace QuadaNex
{
    /// <summary>
    /// The game's saved values, kept encrypted by EncryptedPlayerPrefs.
    /// </summary>
    public static class SavingData
    {
        public static int GetData(string key) => EncryptedPlayerPrefs.GetInt(key);

        public static int GetData(string key, int defaultValue) => EncryptedPlayerPrefs.GetInt(key, defaultValue);

        public static string GetStringData(string key, string defaultValue) => EncryptedPlayerPrefs.GetString(key, defaultValue);

        /// <summary>
        /// Integers are stored as their decimal text, so GetStringData on the same key returns that
        /// text.
        /// </summary>
        public static void SetData(string key, int value) => EncryptedPlayerPrefs.SetInt(key, value);

        public static void SetData(string key, string value) => EncryptedPlayerPrefs.SetString(key, value);
    }
}
