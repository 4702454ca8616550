using System;
using System.Windows.Forms;

namespace com.torlario.tms.security.plugin.oauth
{
    /// <summary>
    /// Lets a native window handle own a dialog.
    /// </summary>
    public class Win32WindowWrapper : IWin32Window
    {
        public Win32WindowWrapper(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
