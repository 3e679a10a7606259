/*
 * Carries a task failure's numeric code, message and exception to TaskError handlers; they are set
 * once in the constructor and read-only afterward, and nothing checks them, so any of them may be
 * null.
 */
using System;

namespace AbstractSaaSTemplate.Kernel
{
    /// <summary>
    /// Describes a failure raised by a task through TaskBase.TaskError.
    /// </summary>
    public class TaskErrorEventArgs : EventArgs
    {
        public TaskErrorEventArgs(long code, string message, Exception exception)
        {
            Code = code;
            Message = message;
            Exception = exception;
        }

        #region Properties.

        public long Code { get; private set; }

        public string Message { get; private set; }

        public Exception Exception { get; private set; }

        #endregion
    }
}
