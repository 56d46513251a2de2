using System;
using System.IO;

namespace CookieChipper
{
    static class IniProvider
    {
        /// <summary>
        /// Reads a value from an INI file, such as the URL of a .url shortcut.
        /// </summary>
        /// <returns>The value; null where the section or key is missing.</returns>
        public static string Read(string file, string section, string key)
        {
            string current = null;
            foreach (string raw in File.ReadLines(file))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]")) { current = line.Substring(1, line.Length - 2).Trim(); }
                else if (equals > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                { return line.Substring(equals + 1).Trim(); }
            }
            return null;
        }
    }
}
