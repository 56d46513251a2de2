using System.IO.Compression;
using System.Net.NetworkInformation;

namespace CookieChipper
{
    class CookieProviderFactory
    {

        /// <summary>
        /// Creates a cookie provider based on the first parameter.
        /// </summary>
        /// <param name="fileBased">The state of the import source</param>
        /// <returns>An instance of the ICookieProvider</returns>
        public static ICookieProvider Create(bool fileBased)
        {
            // Both branches are cast because the conditional operator needs one common type; true
            // gives the file provider.
            return fileBased ? (ICookieProvider)new CookieFileProvider() : (ICookieProvider)new CookieCacheProvider();
        }
    }
}
