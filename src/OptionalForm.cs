using System.Windows.Forms;

namespace CookieChipper
{
    /// <summary>
    /// Base class of the program's secondary windows.
    /// </summary>
    internal class OptionalForm : Form
    {
    }
}
