using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CookieChipper
{
    /// <summary>
    /// Reads the cookie text files of IE's cookie folder without index.dat.
    /// </summary>
    class CookieFileProvider : ICookieProvider
    {
        private readonly string folder;
        private IEnumerator<Cookie> cookies;

        public CookieFileProvider()
        {
            CacheLocation location;
            folder = CookieCacheProvider.GetDirectoryPath(out location);
        }

        public bool Open()
        {
            if (!Directory.Exists(folder)) { return false; }
            cookies = Cookies().GetEnumerator();
            return true;
        }

        public Cookie GetNext()
        {
            return cookies.MoveNext() ? cookies.Current : null;
        }

        public int Export(string path, List<Cookie> cookies)
        {
            return ExportFiles(path, cookies);
        }

        public int Delete(List<Cookie> cookies)
        {
            int count = 0;
            foreach (Cookie cookie in cookies.Where(c => File.Exists(c.Path)))
            {
                File.Delete(cookie.Path);
                count++;
            }
            return count;
        }

        public int Clean(Func<Cookie, bool> test)
        {
            return Delete(Cookies().Where(test).ToList());
        }

        public void Dispose()
        {
            if (cookies != null) { cookies.Dispose(); }
        }

        /// <summary>
        /// One cookie per file: its first cookie's site and times.
        /// </summary>
        private IEnumerable<Cookie> Cookies()
        {
            foreach (string file in Directory.GetFiles(folder, "*.txt"))
            {
                string[] lines = File.ReadAllLines(file);
                yield return new Cookie
                {
                    Domain = DomainOf(lines[2]),
                    Expires = FileTime(lines, 4),
                    Created = FileTime(lines, 6),
                    Updated = File.GetLastWriteTime(file),
                    Path = file
                };
            }
        }

        /// <summary>
        /// Writes the text of each cookie's file, one after another, into the file at path.
        /// </summary>
        /// <returns>The number of cookies written; a cookie whose file is missing is not.</returns>
        internal static int ExportFiles(string path, List<Cookie> cookies)
        {
            int count = 0;
            using (StreamWriter output = File.CreateText(path))
            {
                foreach (Cookie cookie in cookies.Where(c => File.Exists(c.Path)))
                {
                    output.Write(File.ReadAllText(cookie.Path));
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The site alone: example.com from Cookie:user@example.com/ and from example.com/path.
        /// </summary>
        internal static string DomainOf(string site)
        {
            string host = site.Split('/')[0];
            return host.Substring(host.IndexOf('@') + 1);
        }

        /// <summary>
        /// The local time of a FILETIME written as two decimal lines, low part first.
        /// </summary>
        internal static DateTime FileTime(string[] lines, int low)
        {
            return DateTime.FromFileTime(((long)uint.Parse(lines[low + 1]) << 32) | uint.Parse(lines[low]));
        }
    }
}
