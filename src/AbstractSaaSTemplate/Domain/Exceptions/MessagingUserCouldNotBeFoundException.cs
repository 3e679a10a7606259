using System;

namespace AbstractSaaSTemplate.Domain.Exceptions
{
    /// <summary>
    /// Raised when a message refers to a user that does not exist.
    /// </summary>
    [Serializable]
    public class MessagingUserCouldNotBeFoundException : ApplicationException
    {
        public MessagingUserCouldNotBeFoundException(long userId, string message)
            : base(message)
        {
            this.UserId = userId;
        }

        /// <summary>
        /// Id of the user that was not found.
        /// </summary>
        public long UserId { get; private set; }
    }
}
