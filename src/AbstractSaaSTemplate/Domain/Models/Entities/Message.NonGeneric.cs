using System;
using System.Collections.Generic;
using AbstractSaaSTemplate.Domain.Models.Attributes;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
namespace AbstractSaaSTemplate.Domain.Models.Entities
{
    /// <summary>
    /// A message to dispatch, holding its payload and addresses by their base types;
    /// Message&lt;TCustomData, TDestination&gt; gives typed access to them.
    /// </summary>
    public class Message : PersistentEntityBase
    {
        public Message()
            : base()
        {
        }

        public Message(MessageDestination fromAddress, IEnumerable<MessageDestination> toAddressList, MessageCustomData customData)
            : this()
        {
            this.FromAddress = fromAddress;
            this.ToAddressList = toAddressList;
            this.CustomData = customData;
        }

        /// <summary>
        /// Empty for a new message; the repository assigns it when the message is scheduled.
        /// </summary>
        [PrimaryKey()]
        public Guid Id { get; set; }
        public MessagePriority Priority { get; set; }
        public MessageCustomData CustomData { get; set; }
        public MessageDestination FromAddress { get; set; }
        public IEnumerable<MessageDestination> ToAddressList { get; set; }
        public DateTime? DoNotDispatchBefore { get; set; }
        public DateTime? InvisibleUntil { get; set; }
        public DateTime? DispatchedAt { get; set; }
    }
}
