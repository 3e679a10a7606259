using System;
using System.Runtime.Serialization;

namespace AbstractSaaSTemplate.Domain.Exceptions
{
    /// <summary>
    /// Base for the exceptions raised by the application itself. The name matches
    /// System.ApplicationException, so files importing System qualify it.
    /// </summary>
    [Serializable]
    public class ApplicationException : Exception
    {
        public ApplicationException()
            : base()
        {
        }

        public ApplicationException(string message)
            : base(message)
        {
        }

        public ApplicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ApplicationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
