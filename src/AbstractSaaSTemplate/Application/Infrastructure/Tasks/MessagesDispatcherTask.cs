using System;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Kernel;

namespace AbstractSaaSTemplate.Application.Infrastructure.Tasks
{
    /// <summary>
    /// Takes the messages ready to dispatch, sends each one and marks it dispatched. A message
    /// whose sending fails stays queued and comes back once its invisibility window (Timeout, in
    /// seconds) has passed; the failure is reported through TaskError.
    /// </summary>
    public class MessagesDispatcherTask : TaskBase
    {
        #region Constants.

        public const int MessagesPerRun = 10;

        #endregion

        #region Constructors.

        public MessagesDispatcherTask(IMessagesRepository repositoryForMessages, IMessagingRepository repositoryForMessaging)
        {
            RepositoryForMessages = repositoryForMessages;
            RepositoryForMessaging = repositoryForMessaging;
            Timeout = 300;
        }

        #endregion

        #region Properties.

        public IMessagesRepository RepositoryForMessages { get; private set; }

        public IMessagingRepository RepositoryForMessaging { get; private set; }

        #endregion

        #region Overriden behavior.

        protected override void Perform()
        {
            var messages = RepositoryForMessages.GetMessagesReadyToDispatch(MessagesPerRun, Timeout);

            foreach (var message in messages)
            {
                RepositoryForMessaging.SendMessage(message);
                RepositoryForMessages.MarkMessageAsDispatched(message.Id);
            }
        }

        #endregion
    }
}
