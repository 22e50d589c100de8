/*
 * A hidden native window under the desktop that turns one private message number into the
 * CommandReceived event. PostMessage returns at once, so handlers run later on the thread that
 * created the window.
 */
using System;
using System.Windows.Forms;

namespace SecureMail
{
	class LogReceiver : NativeWindow
	{
		private uint msgID = 0;

		public event Action<IntPtr, IntPtr> CommandReceived = null;

		public LogReceiver()
		{
			// 0x400 is WM_USER, so this private message sits 34 above it.
			msgID = 0x400 + 34;

			CreateParams param = new CreateParams();
			param.Parent = WinAPI.GetDesktopWindow();
			param.Width = 0;
			param.Caption = string.Empty;
			CreateHandle(param);
		}

		private object lockObj = new object();
		internal void PostCommand(IntPtr wParam, IntPtr lParam)
		{
			lock(lockObj)
				WinAPI.PostMessage(Handle, (int)msgID, wParam, lParam);
		}

		protected override void WndProc(ref Message m)
		{
			// Only this message is handled here; all others go to default window processing.
			if ((uint)m.Msg == msgID)
			{
				if (CommandReceived != null)
					CommandReceived(m.WParam, m.LParam);
				m.Result = IntPtr.Zero;
			}
			else
				base.WndProc(ref m);
		}
	}
}
