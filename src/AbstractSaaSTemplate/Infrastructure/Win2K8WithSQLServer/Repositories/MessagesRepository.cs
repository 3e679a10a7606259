using System;
using System.Collections.Generic;
using System.Linq;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories
{
    /// <summary>
    /// Service layer implementation to interface with repository for messages
    /// </summary>
    public sealed class MessagesRepository : SQLServerConnectedRepositoryBase, IMessagesRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessagesRepository" /> class.
        /// </summary>
        /// <param name="loaderForConnectionString">The loader for connection string.</param>
        public MessagesRepository(Func<string> loaderForConnectionString)
            : base(loaderForConnectionString)
        { 
        }

        /// <summary>
        /// Gets a list of messages that should be send again
        /// </summary>
        /// <param name="numberOfMessages">Limit of messages to get</param>
        /// <param name="keepInvisibleForSeconds">How long should the messages be kept away from other potential readers?</param>
        /// <returns>
        /// List of messages that should be picked up for dispatching
        /// </returns>
        public IEnumerable<Message> GetMessagesReadyToDispatch(int numberOfMessages, int keepInvisibleForSeconds)
        {
            using (var db = NewContext())
            {
                var now = DateTime.Now;
                // A message qualifies only when it has not been dispatched, is not held back by
                // DoNotDispatchBefore, and is not hidden by an earlier pickup through
                // InvisibleUntil.
                var messages = db.Messages
                    .Where(
                        d =>
                        !((d.DoNotDispatchBefore.HasValue && (d.DoNotDispatchBefore > now)) ||
                        (d.InvisibleUntil.HasValue && (d.InvisibleUntil > now)) ||
                        (d.DispatchedAt.HasValue)))
                        .OrderByDescending(d => d.Priority)
                        .ThenByDescending(d => d.CreatedAt)
                        .Take(numberOfMessages)
                        .ToArray();

                // The picked batch is hidden from other readers until now plus
                // keepInvisibleForSeconds; with 30 seconds, a pickup at 10:00:00 hides the batch
                // until 10:00:30. If it is not marked dispatched by then, it can be picked up
                // again.
                var doNotPickUpBefore = now.AddSeconds(keepInvisibleForSeconds);
                foreach (var message in messages)
                {
                    message.InvisibleUntil = doNotPickUpBefore;
                }
                // Saving the invisibility window before deserializing means a failure while
                // rebuilding one message still leaves the whole batch hidden until the window
                // ends.
                db.SaveChanges();

                var result = new List<Message>();

                foreach (var message in messages)
                {
                    // Each stored XML payload is rebuilt with the type name saved beside it, so
                    // the concrete destination and custom data types survive the round trip.
                    var toAddressListType = Type.GetType(message.ToAddressListType);
                    var toAddressList = (IEnumerable<MessageDestination>)message.ToAddressList.FromXml(toAddressListType);

                    var fromAddressType = Type.GetType(message.FromAddressType);
                    var fromAddress = (MessageDestination)message.FromAddress.FromXml(fromAddressType);

                    var customDataType = Type.GetType(message.CustomDataType);
                    var customData = (MessageCustomData)message.CustomData.FromXml(customDataType);

                    var entity = new Message(fromAddress, toAddressList, customData);
                    CopyFromEF4ToDomain(message, entity);
                    result.Add(entity);
                }

                return result;
            }
        }

        /// <summary>
        /// Marks the message as dispatchable
        /// </summary>
        /// <param name="entity">A new message entity for dispatching</param>
        public void ScheduleMessageForDispatch(Message entity)
        {
            // DateTime.MinValue means no earliest send time; the overload below stores it as a
            // null DoNotDispatchBefore.
            ScheduleMessageForDispatch(entity, DateTime.MinValue);

        }

        /// <summary>
        /// Marks the message as dispatchable
        /// </summary>
        /// <param name="entity">
        /// A new message entity for dispatching
        /// </param>
        /// <param name="doNotSendBefore">
        /// Earliest date and time for message to be sent
        /// </param>
        public void ScheduleMessageForDispatch(Message entity, DateTime doNotSendBefore)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            // A message without an identifier gets a new one here. The caller's entity is changed,
            // so the caller can use that id later for MarkMessageAsDispatched.
            if (entity.Id == Guid.Empty)
            {
                entity.Id = Guid.NewGuid();
            }

            using (var db = NewContext())
            {
                // An existing row with the same id is updated rather than duplicated, so
                // scheduling the same message twice overwrites its stored contents.
                var destination = db.Messages.Where(d => d.Id == entity.Id).FirstOrDefault();
                if (destination == null)
                {
                    destination = new Core.Message();
                    destination.Id = entity.Id;
                    db.Messages.AddObject(destination);
                }

                CopyFromDomainToEF4(entity, destination);

                // Any value other than MinValue becomes the earliest dispatch time; MinValue
                // clears an earlier hold. This comes after the copy, so it wins over the entity's
                // own DoNotDispatchBefore.
                if (doNotSendBefore != DateTime.MinValue)
                {
                    destination.DoNotDispatchBefore = doNotSendBefore;
                }
                else
                {
                    destination.DoNotDispatchBefore = null;
                }               

                // Type names are stored without Version and PublicKeyToken, so rows written by one
                // build of an assembly can still be deserialized after it is rebuilt with a new
                // version.
                var customDataType = GetQualifiedName(entity.CustomData.GetType());
                var fromAddressType = GetQualifiedName(entity.FromAddress.GetType());
                var toAddressListType = GetQualifiedName(entity.ToAddressList.GetType());

                destination.FromAddressType = fromAddressType;
                destination.FromAddress = entity.FromAddress.ToXml();
                destination.ToAddressListType = toAddressListType;
                destination.ToAddressList = entity.ToAddressList.ToXml();

                destination.CustomDataType = customDataType;
                destination.CustomData = entity.CustomData.ToXml();

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Marks the message as dispatched
        /// </summary>
        /// <param name="id">
        /// Guid of message to be marked as dispatched
        /// </param>
        public void MarkMessageAsDispatched(Guid id)
        {
            using (var db = NewContext())
            {
                // An unknown id is ignored without error, and marking a message dispatched again
                // overwrites DispatchedAt with the current time.
                var destination = db.Messages.Where(d => d.Id == id).FirstOrDefault();
                if (destination != null)
                {
                    destination.DispatchedAt = DateTime.Now;
                    db.SaveChanges();
                }
            }
        }

        private static string GetQualifiedName(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            var parts = type.AssemblyQualifiedName.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
            var result = new System.Text.StringBuilder();
            foreach (var part in parts)
            {
                if (!part.TrimStart().StartsWith("Version", StringComparison.OrdinalIgnoreCase) &&
                    !part.TrimStart().StartsWith("PublicKeyToken", StringComparison.OrdinalIgnoreCase))
                {
                    if (result.Length > 0)
                    {
                        result.Append(", ");
                    }

                    result.Append(part);
                }
                else
                {
                    // The brackets that close a nested type argument stay.
                    result.Append(part.Substring(part.TrimEnd(']').Length));
                }
            }
            return result.ToString();
        }

    }
}
