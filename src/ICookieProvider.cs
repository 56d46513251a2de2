using System;
using System.Collections.Generic;

namespace CookieChipper
{
    /// <summary>
    /// Providers are disposable, so dispose each one, for example with a using block, once
    /// finished. Open signals failure by returning false, so check its result. Delete permanently
    /// removes cookies from a cache file, unlike Export, which writes them to a file.
    /// </summary>
    internal interface ICookieProvider : IDisposable
    {
        /// <summary>
        /// Returns the next cookie in the archive.
        /// </summary>
        Cookie GetNext();

        /// <summary>
        /// Exports the cookies to a file.
        /// </summary>
        /// <param name="path">Output file path.</param>
        /// <param name="cookies">List of cookies to export.</param>
        /// <returns>The number of exported cookies.</returns>
        int Export(string path, List<Cookie> cookies);

        /// <summary>
        /// DANGER!! This function permanently deletes the cookies in a cache file.
        /// </summary>
        /// <param name="cookies">List of cookies to delete.</param>
        /// <returns>The number of deleted cookies.</returns>
        int Delete(List<Cookie> cookies);

        /// <summary>
        /// Clean out cookies matching the given condition.
        /// </summary>
        /// <param name="test">Criteria for invalidating a cookie.</param>
        /// <returns>The number of invalidated cookies.</returns>
        int Clean(Func<Cookie, bool> test);

        /// <summary>
        /// Opens the source as specified in the constructor.
        /// </summary>
        /// <returns>True if successful; otherwise false.</returns>
        bool Open();
    }
}
