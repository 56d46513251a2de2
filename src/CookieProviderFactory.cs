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
            // True gives the file provider.
            return fileBased ? new CookieFileProvider() : new CookieCacheProvider();
        }
    }
}
