using System;

namespace AbstractSaaSTemplate.Domain.Exceptions
{
    /// <summary>
    /// Raised when a message refers to a tenant that does not exist.
    /// </summary>
    [Serializable]
    public class MessagingTenantCouldNotBeFoundException : ApplicationException
    {
        public MessagingTenantCouldNotBeFoundException(long tenantId, string message)
            : base(message)
        {
            this.TenantId = tenantId;
        }

        /// <summary>
        /// Id of the tenant that was not found.
        /// </summary>
        public long TenantId { get; private set; }
    }
}
