/*
 * Base class for units of work that run one at a time and raise lifecycle events. Run refuses to
 * start while IsRunning is set. It raises TaskStarting so a handler can cancel, then raises
 * TaskStarted, calls the subclass's Perform and raises TaskCompleted. An exception from Perform is
 * reported through TaskError instead of propagating, and IsRunning is cleared in a finally block
 * on every exit path.
 */
using System;
using System.ComponentModel;

namespace AbstractSaaSTemplate.Kernel
{
    public abstract class TaskBase
    {
        #region Events.

        public event EventHandler TaskCompleted;

        public event EventHandler TaskStarted;

        public event CancelEventHandler TaskStarting;

        public event EventHandler<TaskErrorEventArgs> TaskError;

        #endregion

        #region Properties.

        public bool IsRunning { get; private set; }

        public int Timeout { get; set; }

        #endregion

        #region Abstracts.

        protected abstract void Perform();

        #endregion

        #region Exposed behavior.

        public void Run()
        {
            if (IsRunning) 
            {
                return;
            }

            // Exceptions thrown by event handlers are not caught and leave Run, but only after the
            // finally block has cleared IsRunning.
            try
            {
                if (IsRunning) { return; }

                IsRunning = true;

                CancelEventArgs starting = new CancelEventArgs();
                OnTaskStarting(starting);

                // A cancelled start returns before Started, Perform or Completed are reached, and
                // the finally block still clears IsRunning.
                if (starting.Cancel) { return; }

                OnTaskStarted(EventArgs.Empty);

                try
                {
                    Perform();
                }
                catch (Exception exception)
                {
                    // The error code is Int64.MinValue and the message is empty, so only the
                    // exception carries detail; Completed is still raised afterwards.
                    TaskErrorEventArgs error = new TaskErrorEventArgs(Int64.MinValue, String.Empty, exception);

                    OnTaskError(error);
                }

                OnTaskCompleted(EventArgs.Empty);
            }
            finally
            {
                IsRunning = false;
            }
        }

        #endregion

        #region Event rising.

        /// <summary>
        /// Each raiser rejects a null e and can be overridden to add behaviour around invoking the
        /// handlers.
        /// </summary>
        protected virtual void OnTaskCompleted(EventArgs e)
        {
            if (e == null) { throw new ArgumentNullException("e"); }

            if (TaskCompleted != null)
            {
                TaskCompleted(this, e);
            }
        }

        protected virtual void OnTaskStarted(EventArgs e)
        {
            if (e == null) { throw new ArgumentNullException("e"); }

            if (TaskStarted != null)
            {
                TaskStarted(this, e);
            }
        }

        protected virtual void OnTaskStarting(CancelEventArgs e)
        {
            if (e == null) { throw new ArgumentNullException("e"); }

            if (TaskStarting != null)
            {
                TaskStarting(this, e);
            }
        }

        protected virtual void OnTaskError(TaskErrorEventArgs e)
        {
            if (e == null) { throw new ArgumentNullException("e"); }

            if (TaskError != null) 
            {
                TaskError(this, e);
            }
        }

        #endregion
    }
}
