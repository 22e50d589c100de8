/*
 * Defers work by posting messages to an invisible native window and acting on them in its WndProc.
 * PostCallback stores an AsyncProc under a fresh ID and posts that ID, either at once or from a
 * thread that first sleeps for the delay. WndProc then finds the entry by ID, runs it once and
 * removes it. Messages whose WParam is not the callback marker go out through OnPostCommand
 * instead. Both kinds share the one message ID that the constructor sets.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SecureMail
{
    /// <summary>
    /// Pending callback entry; WndProc matches the posted LParam against ID to find it.
    /// </summary>
    internal class AsyncProc
    {
        internal string Name { get; private set; }
        internal AsyncHandler Action { get; private set; }
        internal object Param { get; private set; }
        internal int ID { get; private set; }
        
        internal AsyncProc(string name, AsyncHandler action, object param, int id)
        {
            this.Name = name;
            this.ID = id;
            this.Action = action;
            this.Param = param;
        }
    }
    
    internal class AsyncDispatcher : NativeWindow
    {
        private IntPtr thisHandle = IntPtr.Zero;
        private List<AsyncProc> asyncCallBacks = null;
        
        private uint messageID = 0;
        /// <summary>
        /// WParam marker that tells WndProc the LParam carries a callback ID; any other WParam is
        /// treated as a command.
        /// </summary>
        private uint callbackCommand = 3072;
        /// <summary>
        /// Next callback ID. It starts at 1 and resets to 1 on reaching Int32.MaxValue, so IDs stay
        /// positive and MaxValue itself is never handed out.
        /// </summary>
        private int procID = 1;
        private object lockObject = new object();
        
        internal event Action<int, IntPtr> OnPostCommand = null;

        internal uint MessageID
        {
            get { return this.messageID; }
        }

        internal AsyncDispatcher()
        {
            CreateParams cp = new CreateParams();
            cp.Caption = string.Empty;

            // Create the actual window
            this.CreateHandle(cp);

            this.thisHandle = this.Handle;
            this.asyncCallBacks = new List<AsyncProc>();
            this.messageID = Consts.WM_SP_COMMAND;
        }
        
        internal void Dispose()
        {
            // Mono throws InvalidCastException destroying a window that is not a control's.
            try { this.DestroyHandle(); } catch (InvalidCastException) { this.ReleaseHandle(); }
        }
        
        /// <summary>
        /// An unknown or already-run ID is ignored. The action runs before removal, so if it
        /// throws, the entry stays in the list.
        /// </summary>
        private void ExecuteCallback(int id)
        {
            AsyncProc ail = this.asyncCallBacks.FirstOrDefault(ap => ap.ID == id);
            if (ail != null)
            {
                ail.Action(ail.Param);
                this.asyncCallBacks.Remove(ail);
            }
        }
        
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (m.Msg == (int)this.messageID)
            {
                // A PostCommand whose commandID equals callbackCommand arrives here and is taken
                // as a callback ID rather than passed to OnPostCommand.
                if (m.WParam == (IntPtr)(long)this.callbackCommand)
                    ExecuteCallback(m.LParam.ToInt32());
                else
                {
                    if (OnPostCommand != null)
                        OnPostCommand(m.WParam.ToInt32(), m.LParam);
                }
            }
        }
        
        internal void PostCommand(int commandID, IntPtr param)
        {
            lock (this.lockObject)
            {
                WinAPI.PostMessage(this.thisHandle, (int)this.messageID, (IntPtr)commandID, param);
            }
        }

        internal void PostCallback(AsyncHandler callback, object param, int delay)
        {
            PostCallback(String.Empty, callback, param, delay);
        }

        internal void PostCallback(string name, AsyncHandler callback, object param, int delay)
        {
            this.asyncCallBacks.Add(new AsyncProc(name, callback, param, this.procID));

            if (delay <= 0)
                WinAPI.PostMessage(this.thisHandle, (int)this.messageID, (IntPtr)(long)this.callbackCommand, (IntPtr)this.procID);
            else
            {
                // The ID is passed as the thread's start argument instead of being read from
                // this.procID inside the lambda, because the field is incremented below before the
                // thread wakes. WndProc, not this sleeping thread, then runs the callback.
                new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(p =>
                {
                    System.Threading.Thread.Sleep(delay);
                    int pID = (int)p;
                    WinAPI.PostMessage(this.thisHandle, (int)this.messageID, (IntPtr)(long)this.callbackCommand, (IntPtr)pID);
                })).Start(this.procID);
            }

            if (++this.procID >= Int32.MaxValue)
                this.procID = 1;
        }
    }
}
