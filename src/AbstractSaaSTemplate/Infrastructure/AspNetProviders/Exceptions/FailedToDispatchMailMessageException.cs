using System;

namespace AbstractSaaSTemplate.Infrastructure.AspNetProviders.Exceptions
{
    /// <summary>
    /// Raised when the SMTP server does not take a mail message; the cause is the inner exception.
    /// </summary>
    [Serializable]
    public class FailedToDispatchMailMessageException : Domain.Exceptions.ApplicationException
    {
        public FailedToDispatchMailMessageException(Exception innerException)
            : base("The mail message could not be dispatched: " + innerException.Message, innerException)
        {
        }
    }
}
