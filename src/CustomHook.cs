/*
 * Wraps a Win32 hook installed on the current thread and forwards its callbacks to an event. The
 * constructor installs the hook through CallbackFunction. Each HC_ACTION call (code 0) is offered
 * to OnCallback, which may mark it handled and supply the return value. Dispose removes the hook.
 */
using System;

namespace SecureMail
{
    internal delegate int HookProc(int code, IntPtr wParam, IntPtr lParam);
    internal delegate int CustomHookHandler(IntPtr wParam, IntPtr lParam, ref bool handled);

    internal class CustomHook
    {
        internal event CustomHookHandler OnCallback = null;

        /// <summary>
        /// Kept in a field because the native hook holds only a pointer to this delegate; if the
        /// delegate were collected, the pointer would become invalid.
        /// </summary>
        protected HookProc CallbackDelegate = null;
        protected IntPtr HookHandle = IntPtr.Zero;

        internal CustomHook(int hookType)
        {
            CallbackDelegate = new HookProc(CallbackFunction);
            // The thread id limits the hook to this thread's messages, so no module handle is
            // passed.
            HookHandle = WinAPI.SetWindowsHookEx(hookType, CallbackDelegate, IntPtr.Zero, (int)WinAPI.GetCurrentThreadId());
        }

        internal virtual void Dispose()
        {
            if (HookHandle != IntPtr.Zero)
                WinAPI.UnhookWindowsHookEx(HookHandle);
        }

        protected virtual int CallbackFunction(int code, IntPtr wParam, IntPtr lParam)
        {
            // Only code 0 is offered to subscribers; other codes go straight down the chain.
            if (code == 0)
            {
                int result = 0;
                bool handled = false;
                if (OnCallback != null)
                    result = OnCallback(wParam, lParam, ref handled);
                // A handled call still passes down the chain, but the subscriber's result is
                // returned in place of the next hook's result.
                if (handled)
                {
                    WinAPI.CallNextHookEx(HookHandle, code, wParam, lParam);
                    return result;
                }
            }
            return WinAPI.CallNextHookEx(HookHandle, code, wParam, lParam);
        }
    }
}
