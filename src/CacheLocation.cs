/*
 * Names the two cookie folders the cache may sit in and gives each a readable label, read by
 * reflection from its Description attribute; PropertiesWindow shows that label under the index
 * path.
 */
using System;
using System.ComponentModel;

namespace CookieChipper
{
    /// <summary>
    /// The places CookieCacheProvider.GetDirectoryPath looks in, in that order.
    /// </summary>
    enum CacheLocation
    {
        [Description("Cookies folder")]
        Cookies,
        [Description("Low Cookies folder, protected mode")]
        Low
    }

    static class CacheLocationExtensions
    {
        public static string GetDescription(this CacheLocation location)
        {
            var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(
                typeof(CacheLocation).GetField(location.ToString()), typeof(DescriptionAttribute));
            return attribute.Description;
        }
    }
}
