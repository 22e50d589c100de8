/*
 * Presents a raw window handle as an IWin32Window, for example as the owner of a WinForms dialog.
 */
using System;
using System.Windows.Forms;

namespace SecureMail
{
    internal class Win32Wrapper : IWin32Window
    {
        internal Win32Wrapper(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
