/*
 * Keeps a saved set of locked cookie domains and sorts cookies against it. The constructor finds a
 * jar file under local application data and reads its hex timestamp of the last run and one domain
 * per line. It can also collect favorite sites from Internet shortcut files. Bake sets each
 * cookie's State flags from the locked set, the favorites, the cookie's dates and whether its file
 * exists. Add and Remove change the locked set, rebake the cookie and raise PropertyChanged for
 * Locked, and Save rewrites the jar.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;

namespace CookieChipper
{
    class Oven : INotifyPropertyChanged
    {
        #region Fields (7)

        /// <summary>
        /// Full path of the jar file, set by CookieIsAjar in every constructor run and later used
        /// by Save.
        /// </summary>
        private string path;
        /// <summary>
        /// Set when reading the jar fails, so that Save then writes nothing.
        /// </summary>
        private bool unread;
        private readonly string JarPath = @"GalriRo\CookieChipper";
        private readonly string JarFile = "CookieJar.dat";

        /// <summary>
        /// Time of the previous Save as read from the jar; stays DateTime.MinValue when the jar is
        /// missing or empty, so Bake then marks nearly every cookie Raw.
        /// </summary>
        private DateTime lastRun;
        private StringCollection locked;
        private StringCollection favorites;

        #endregion Fields

        #region Constructors (2)

        public Oven() : this(true) { }

        public Oven(bool withFavorites)
        {
            locked = new StringCollection();
            favorites = new StringCollection();

            if (CookieIsAjar())
            {
                PilferCookies();
            }
            if (withFavorites)
            {
                LoadFavorites();
            }
        } 

        private bool CookieIsAjar()
        {
            // Creates the folder even when the file is absent, so Save can write the jar on a
            // first run.
            path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), JarPath);
            if (!Directory.Exists(path)) { Directory.CreateDirectory(path); }

            path = Path.Combine(path, JarFile);
            if (!File.Exists(path)) { return false; }

            return true;
        }
        #endregion Constructors

        #region Methods (9)

        private void PilferCookies()
        {
            // A read error is swallowed and domains read before it stay in locked, but Save then
            // keeps the jar as it is.
            try
            {
                using (StreamReader file = File.OpenText(path))
                {
                    string line = file.ReadLine();
                    if (line != null)
                    {
                        // The header is the 16-digit hex FILETIME that Save writes.
                        if (long.TryParse(line, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long fileTime))
                        { lastRun = DateTime.FromFileTime(fileTime); }
                        else { lastRun = DateTime.Now; }

                        while ((line = file.ReadLine()) != null)
                        { locked.Add(line); }
                    }
                }
            }
            catch (Exception) { unread = true; }
        }

        private void LoadFavorites()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
            if (Directory.Exists(path))
            {
                foreach (string file in Directory.EnumerateFiles(path,"*.url",SearchOption.AllDirectories))
                {
                    string url = IniProvider.Read(file, "InternetShortcut", "URL");
                    if (!string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
                    {
                        string site;
                        if (uri.Host.StartsWith("www.") && uri.Host.Length > 4) { site = uri.Host.Substring(4); }
                        else { site = uri.Host; }
                        if (!favorites.Contains(site)) { favorites.Add(site); }
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int Locked { get { return locked.Count; } }

        public void Add(Cookie cookie)
        {
            if (!locked.Contains(cookie.Domain)) { locked.Add(cookie.Domain); }
            Bake(cookie);
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Locked")); }
        }

        public void Bake(Cookie cookie)
        {
            // States are worked out anew, so Remove takes Locked away.
            cookie.State = 0;
            if (locked.Contains(cookie.Domain)) { cookie.State |= CookieState.Locked; }
            if (IsFavorite(cookie)) { cookie.State |= CookieState.Favorite; }

            DateTime now = DateTime.Now;

            // TimeSpan.Days truncates, so a cookie becomes Stale only a whole day after expiry: 30
            // hours past gives 1, 20 hours past gives 0. MinValue means the cookie has no expiry.
            if (!cookie.Expires.Equals(DateTime.MinValue) && now.Subtract(cookie.Expires).Days > 0)
            { cookie.State |= CookieState.Stale; }
            if (now.Subtract(cookie.Updated).Days > 365) { cookie.State |= CookieState.Moldy; }
            // Raw means created at least one whole day after the last run: a cookie created 30
            // hours later gives Days of -1.
            if (lastRun.Subtract(cookie.Created).Days < 0) { cookie.State |= CookieState.Raw; }

            if (!File.Exists(cookie.Path)) { cookie.State |= CookieState.Rogue; }

            cookie.State |= CookieState.Crispy;
        }
        
        private bool IsFavorite(Cookie cookie)
        {
            if (!string.IsNullOrEmpty(cookie.Domain)) { return favorites.Contains(HostOf(cookie.Domain)); }
            return false;
        }

        private string HostOf(string domain)
        {
            Uri uri = new Uri("http://" + domain);
            string host;
            if (uri.Host.StartsWith("www.") && uri.Host.Length > 4) { host = uri.Host.Substring(4); }
            else { host = uri.Host; }
            return host;

        }
        public bool IsLocked(Cookie cookie) { return locked.Contains(cookie.Domain); }
        public void Remove(Cookie cookie)
        {
            if (locked.Contains(cookie.Domain)) { locked.Remove(cookie.Domain); }
            Bake(cookie);
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Locked")); }
        }

        /// <summary>
        /// Overwrites the jar, and the X16 header matches the HexNumber parse in PilferCookies.
        /// </summary>
        public void Save()
        {
            if (unread) { return; }
            using (StreamWriter file = File.CreateText(path))
            {
                file.WriteLine(DateTime.Now.ToFileTime().ToString("X16"));
                foreach (string domain in locked)
                { file.WriteLine(domain); }
            }
        }

        #endregion Methods
    }
}
