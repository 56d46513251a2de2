using System;

namespace CookieChipper
{
    /// <summary>
    /// One cookie as a provider reads it. Times are local.
    /// </summary>
    class Cookie
    {
        /// <summary>
        /// The site alone, without user, path or slash, e.g. example.com.
        /// </summary>
        public string Domain { get; set; }

        public CookieState State { get; set; }

        /// <summary>
        /// DateTime.MinValue where the cookie has no expiry.
        /// </summary>
        public DateTime Expires { get; set; }

        public DateTime Updated { get; set; }

        public DateTime Created { get; set; }

        /// <summary>
        /// The cookie's text file.
        /// </summary>
        public string Path { get; set; }
    }
}
