/*
 * Lets message enum values send or post themselves to a window by casting to the raw message id.
 */
using System;

namespace SecureMail
{
    internal static class Extensions
    {
        public static int Send(this WinAPI.Messages msg, IntPtr hwnd, IntPtr wParam, IntPtr lParam)
        {
            // SendMessage waits for the window's reply, and its result is narrowed to int; Post
            // returns at once and drops the result.
            return (int)WinAPI.SendMessage(hwnd, (int)msg, wParam, lParam);
        }

        public static int Send(this WinAPI.LBMessages msg, IntPtr hwnd, IntPtr wParam, IntPtr lParam)
        {
            return (int)WinAPI.SendMessage(hwnd, (int)msg, wParam, lParam);
        }

        public static void Post(this WinAPI.Messages msg, IntPtr hwnd, IntPtr wParam, IntPtr lParam)
        {
            WinAPI.PostMessage(hwnd, (int)msg, wParam, lParam);
        }
    }
}
