/*
 * Raises Idle after a set time without keyboard or mouse input on this thread. Two CustomHook
 * instances call Reset on input, which restores the countdown to the full delay. A WinForms timer
 * takes one tick from the countdown each second. The hooks are active from construction, but
 * counting runs only between Start and Stop.
 */
using System;

namespace SecureMail
{
    internal class IdleTimer
    {
        internal event EventHandler Idle = null;
        private CustomHook kbdHook = null;
        private CustomHook mouseHook = null;
        private System.Windows.Forms.Timer timer = null;
        private int delayInterval = 0;
        /// <summary>
        /// Tick length in milliseconds; the countdown is also kept in milliseconds.
        /// </summary>
        private int tickInterval = 1000;
        private int idleInterval = 0;

        /// <summary>
        /// timeInterval is the idle delay in milliseconds.
        /// </summary>
        internal IdleTimer(int timeInterval)
        {
            delayInterval = timeInterval;

            timer = new System.Windows.Forms.Timer();
            timer.Tick += new EventHandler(OnTick);

            kbdHook = new CustomHook((int)WinAPI.HookType.WH_KEYBOARD);
            kbdHook.OnCallback += new CustomHookHandler(OnKbdHook);

            mouseHook = new CustomHook((int)WinAPI.HookType.WH_MOUSE);
            mouseHook.OnCallback += new CustomHookHandler(OnMouseHook);
        }

        internal void Dispose()
        {
            if (timer != null)
                timer.Dispose();
            timer = null;

            if (kbdHook != null)
                kbdHook.Dispose();
            kbdHook = null;

            if (mouseHook != null)
                mouseHook.Dispose();
            mouseHook = null;
        }

        internal void Start()
        {
            if (!timer.Enabled)
            {
                // The countdown starts at the full delay, so Idle fires only after delayInterval
                // without input.
                idleInterval = delayInterval;
                timer.Interval = tickInterval;
                timer.Start();
            }
        }

        internal void Stop()
        {
            timer.Stop();
        }

        private void Reset()
        {
            idleInterval = delayInterval;
        }

        private int OnMouseHook(IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            var message = wParam.ToInt32();

            // Mouse messages in this range are ignored and do not count as activity.
            if (message >= 672 && message <= 675)
                return 0;

            if (message == 512 || message == 160) // WM_MOUSEMOVE || WM_NCMOUSEMOVE
            {
                // Moving the mouse without a button held does not count as activity, but dragging
                // with a button held does.
                if (System.Windows.Forms.Control.MouseButtons != 0)
                {
                    Reset();
                }
            }
            else
            {
                Reset();
            }            

            return 0;
        }

        private int OnKbdHook(IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            Reset();

            return 0;
        }

        private void OnTick(object sender, EventArgs e)
        {            
            // With a 5000 delay, the countdown reaches 4000, 3000, 2000 and 1000 on ticks one to
            // four, and Idle fires on tick five. After that, the countdown stays at 1000, so Idle
            // fires on every tick until input resets it.
            if (idleInterval <= tickInterval)
            {
                if (Idle != null)
                    Idle(this, null);
                idleInterval = tickInterval;
            }
            else
                idleInterval -= tickInterval;
        }
    }
}
