/*
 * Keeps an in-memory queue of outgoing messages in the per-type table that every instance shares.
 * Callers schedule a message, then poll for ready ones, which hides them for a while, then mark
 * each as dispatched. A message that is polled but never marked becomes eligible again once its
 * invisibility lapses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AbstractSaaSTemplate.Domain;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Infrastructure.Mocks.Repositories.Core;

namespace AbstractSaaSTemplate.Infrastructure.Mocks.Repositories {

	public sealed class MessagesRepository : IMessagesRepository {

		static IList<Message> MessagesTable { 
			get { return InMemoryRepositoryHelper.GetTable<Message>(); } 
		}

		public IEnumerable<Message> GetMessagesReadyToDispatch(
			int numberOfMessages, int keepInvisibleForSeconds) {
			var now = DateTime.Now;

			// A message is ready when it has no delay or its delay has passed, it is not hidden,
			// and it has not been sent. Highest Priority comes first, and the newest CreatedAt
			// breaks ties. ToArray fixes the batch: a lazy query would re-filter after the loop
			// below hides the rows, and the caller would get nothing.
			var result = 
				MessagesTable
				.Where(d =>
					(d.DoNotDispatchBefore == null || d.DoNotDispatchBefore <= now) &&
					(d.InvisibleUntil == null || d.InvisibleUntil <= now) &&
					(d.DispatchedAt == null))
				.OrderByDescending(d => d.Priority)
				.ThenByDescending(d => d.CreatedAt)
				.Take(numberOfMessages)
				.ToArray();

			foreach(var message in result) {
				// With keepInvisibleForSeconds 30 and now 12:00:00, the message stays hidden until
				// 12:00:30, so polls in between skip it.
				message.InvisibleUntil = now.AddSeconds(keepInvisibleForSeconds);
			}// foreach

			return result;
		}// GetMessagesReadyToDispatch

		public void ScheduleMessageForDispatch(Message entity) {
			// MinValue stands for "no delay" and leaves the entity's own DoNotDispatchBefore
			// untouched.
			ScheduleMessageForDispatch(entity, DateTime.MinValue);
		}// ScheduleMessageForDispatch

		public void ScheduleMessageForDispatch(Message entity, DateTime doNotSendBefore) {
			if(entity == null)
				throw new ArgumentNullException("entity");

			// The new Id is written back to the caller's entity, so it can later be passed to
			// MarkMessageAsDispatched.
			if(entity.Id == Guid.Empty) {
				entity.Id = Guid.NewGuid();
			}// if

			var storedItem = MessagesTable
				.Where(d => d.Id == entity.Id)
				.FirstOrDefault();
			if(storedItem == null) {
				storedItem = new Message() {
					Id = entity.Id
				};
				MessagesTable.Add(storedItem);
			}// if

			// The copy comes before the delay is set, so the doNotSendBefore argument wins over
			// the entity's own DoNotDispatchBefore.
			InMemoryRepositoryHelper.CopyDataAcrossEntity(entity, storedItem);

			if(doNotSendBefore != DateTime.MinValue) {
				storedItem.DoNotDispatchBefore = doNotSendBefore;
			}// if
		}// ScheduleMessageForDispatch

		public void MarkMessageAsDispatched(Guid id) {
			var message = MessagesTable
				.Where(d => d.Id == id)
				.FirstOrDefault();
			// An unknown id is ignored. Setting DispatchedAt keeps the message out of every later
			// ready query.
			if(message != null) {
				message.DispatchedAt = DateTime.Now;
			}// if
		}// MarkMessageAsDispatched

	}// class
}// namespace
