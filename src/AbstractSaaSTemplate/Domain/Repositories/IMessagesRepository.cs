/*
 * Queue-style store for outgoing messages: schedule a message now or with a not-before time, fetch
 * a batch ready to send, then mark each one dispatched by its id.
 */
using System;
using System.Collections.Generic;
using AbstractSaaSTemplate.Domain.Models.Entities;
namespace AbstractSaaSTemplate.Domain.Repositories
{
    public interface IMessagesRepository : IRepository
    {
        IEnumerable<Message> GetMessagesReadyToDispatch(int numberOfMessages, int keepInvisibleForSeconds);
        void ScheduleMessageForDispatch(Message entity);
        void ScheduleMessageForDispatch(Message entity, DateTime doNotSendBefore);
        void MarkMessageAsDispatched(Guid id);
    }
}
