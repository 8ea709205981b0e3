// Stand-in for I2 Localization (I2.Loc): the translations of the game's terms, read from the
// terms file that ships with the game (I2Languages.txt beside the program, "TERM=Text" lines).
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static Dictionary<string, string> _terms;

        /// <summary>
        /// The text of a term, or null for a term the file does not hold.
        /// </summary>
        public static string GetTranslation(string Term)
        {
            if (_terms == null)
            {
                _terms = new Dictionary<string, string>();
                foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "I2Languages.txt")))
                {
                    int split = line.IndexOf('=');
                    if (split > 0 && !line.StartsWith("#")) _terms[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                }
            }
            return Term != null && _terms.TryGetValue(Term, out var text) ? text : null;
        }
    }
}
