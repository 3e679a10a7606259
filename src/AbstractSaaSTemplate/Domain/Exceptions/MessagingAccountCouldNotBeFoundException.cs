using System;

namespace AbstractSaaSTemplate.Domain.Exceptions
{
    /// <summary>
    /// Raised when a message refers to a account that does not exist.
    /// </summary>
    [Serializable]
    public class MessagingAccountCouldNotBeFoundException : ApplicationException
    {
        public MessagingAccountCouldNotBeFoundException(long accountId, string message)
            : base(message)
        {
            this.AccountId = accountId;
        }

        /// <summary>
        /// Id of the account that was not found.
        /// </summary>
        public long AccountId { get; private set; }
    }
}
