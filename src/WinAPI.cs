/*
 * Declares the user32 and kernel32 functions the add-in calls to post or send window messages,
 * find the active and desktop windows, set and remove keyboard or mouse hooks, read the calling
 * thread's ID and read the system DPI.
 */
using System;
using System.Runtime.InteropServices;

namespace SecureMail
{
    /// <summary>
    /// The Win32 functions and constants that the add-in calls.
    /// </summary>
    internal static class WinAPI
    {
        internal enum HookType
        {
            /// <summary>
            /// These are the hook IDs that SetWindowsHookEx takes as idHook, after a cast to int.
            /// </summary>
            WH_KEYBOARD = 2,
            WH_MOUSE = 7
        }

        internal enum Messages
        {
        }

        internal enum LBMessages
        {
        }

        [DllImport("user32.dll")]
        internal static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll")]
        internal static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// When dwThreadId is a thread ID such as the one GetCurrentThreadId returns, the hook sees
        /// only that thread's input. The delegate passed as lpfn must stay referenced from managed
        /// code while the hook is set, or the garbage collector may free it.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll")]
        internal static extern bool UnhookWindowsHookEx(IntPtr hhk);

        /// <summary>
        /// A hook procedure passes each event on through this call, using the handle that
        /// SetWindowsHookEx returned, so that later hooks in the chain still get it.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern int CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// This is the operating system's thread ID, which SetWindowsHookEx expects; it is not the
        /// managed thread ID.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern uint GetCurrentThreadId();

        /// <summary>
        /// The system DPI, 96 at 100% scaling.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetDpiForSystem")]
        internal static extern int GetSystemDpi();
    }
}
