/*
 * A process-wide logger, created on the first AddMessage. Each message is stamped with the time,
 * queued, and signalled by posting a command to a hidden LogReceiver window. The window's thread
 * then writes one queued line per command. So file writes happen on the creating thread's message
 * loop, not the caller's. Flush writes whatever is still queued, closes the window and file, and
 * clears the instance, so a later AddMessage opens a new one. That later one may be a new day's
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SecureMail
{
	public class Log
	{
		/// <summary>
		/// Shared by the posting threads and the window thread; every access holds lockObject.
		/// </summary>
		private Queue<string> queue = null;
		private FileStream fs = null;
		private StreamWriter sw = null;
		private static Log instance = null;
		private static object lockInstance = new object();
		private object lockObject = new object();
		private const int WM_ADD_MESSAGE = 111;
		private LogReceiver receiver = null;

		private Log()
		{
			queue = new Queue<string>();

			var path = Utils.GetUserDataLocation(new string[] { Consts.CompanyName, Consts.ProductName, "Logs" });

			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

			// One file per day, named by two-digit day, month and year.
			var fileName = $"{path}\\{DateTime.Today:ddMMyy}.txt";

			fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write);
			sw = new StreamWriter(fs);
			// OpenOrCreate starts at the beginning, so seeking to the end makes reopening the
			// day's file append instead of overwrite.
			fs.Seek(0, SeekOrigin.End);
			// The window comes after the file, so a file that can't be opened leaves no window.
			receiver = new LogReceiver();
			receiver.CommandReceived += OnCommandReceived;
		}

		private void OnCommandReceived(IntPtr wParam, IntPtr lParam)
		{
			// Each queued message posts exactly one command, so one dequeue per command keeps them
			// matched.
			if ((int)wParam == WM_ADD_MESSAGE)
				InternalGetMessage();
		}

		public static void Flush()
		{
			lock (lockInstance)
			{
				if (instance != null)
				{
					instance.InternalDispose();
					instance = null;
				}
			}
		}

		private void InternalDispose()
		{
			// Commands may still sit unprocessed in the window's queue, so every remaining message
			// is written directly before closing.
			while (InternalGetMessage()) { }
			sw.Flush();
			receiver.CommandReceived -= OnCommandReceived;
			// Mono throws InvalidCastException destroying a window that is not a control's.
			try { receiver.DestroyHandle(); } catch (InvalidCastException) { receiver.ReleaseHandle(); }
			sw.Dispose();
			fs.Dispose();
		}

		private static Log GetInstance()
		{
			lock (lockInstance)
			{
				if (instance == null)
					instance = new Log();
			}

			return instance;
		}

		private bool InternalGetMessage()
		{
			var result = false;
			lock (lockObject)
			{
				if(queue.Count() > 0)
				{
					result = true;
					var message = queue.Dequeue();
					sw.WriteLine(message);
				}
			}
			return result;
		}

		private void InternalPutMessage(string message, bool newLine)
		{
			// Prefix is hours:minutes:seconds:hundredths plus a space, e.g. "14:03:07:25 ".
			string text = string.Format("{0:HH':'mm':'ss':'ff} ", DateTime.Now) + message;
			// The leading newline leaves an empty line before the entry.
			if (newLine)
				text = "\n" + text;
			lock (lockObject)
			{
				queue.Enqueue(text);
				receiver.PostCommand(new IntPtr(WM_ADD_MESSAGE), IntPtr.Zero);
			}
		}

		public static void AddMessage(string message, bool newLine = false)
		{
			// Holding lockInstance over both calls stops Flush disposing the instance between
			// lookup and enqueue; GetInstance's nested lock on the same object is allowed.
			lock (lockInstance)
				GetInstance().InternalPutMessage(message, newLine);
		}
	}
}
