// Stand-in for the XNA Framework 3.1 (the game's host): the pending result of a Guide dialog.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Completes when Complete is called; a dialog that waits for the player checks for its answer
    /// each time IsCompleted is asked.
    /// </summary>
    internal class GuideResult : IAsyncResult
    {
        private readonly AsyncCallback callback;
        private readonly object asyncState;
        private bool isCompleted;
        private bool completedSynchronously;

        internal GuideResult(AsyncCallback callback, object asyncState)
        {
            this.callback = callback;
            this.asyncState = asyncState;
        }

        public object AsyncState
        {
            get { return asyncState; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return new ManualResetEvent(IsCompleted); }
        }

        public bool CompletedSynchronously
        {
            get { return completedSynchronously; }
        }

        public bool IsCompleted
        {
            get
            {
                if (!isCompleted)
                    Poll();
                return isCompleted;
            }
        }

        /// <summary>
        /// Marks the dialog done and calls the caller's callback, if it gave one.
        /// </summary>
        internal void Complete(bool synchronously)
        {
            isCompleted = true;
            completedSynchronously = synchronously;
            if (callback != null)
                callback(this);
        }

        protected virtual void Poll()
        {
        }
    }
}
