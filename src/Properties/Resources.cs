using System.Drawing;

namespace CookieChipper.Properties
{
    /// <summary>
    /// The program's pictures. The art is missing, so each is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap properties { get { return new Bitmap(32, 32); } }
    }
}
