/*
 * Checks the queued-mail path end to end. The messaging service queues a tenant welcome message,
 * and MessagesDispatcherTask sends ready messages over SMTP to the local SmtpListener. A sent
 * message is not sent again, a message scheduled later waits, and a failed send raises TaskError
 * and leaves the message queued. ScheduleWelcomeMessage drains the queue first, so each test
 * counts only what it adds.
 */
using System;
using System.Linq;
using System.Text;
using AbstractSaaSTemplate.Application.Infrastructure.Tasks;
using AbstractSaaSTemplate.Application.Localization;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Domain.Services;
using AbstractSaaSTemplate.Infrastructure.AspNetProviders.Exceptions;
using AbstractSaaSTemplate.Kernel;
using AbstractSaaSTemplate.Kernel.Factories;
using Xunit;

namespace AbstractSaaSTemplate.Utility.Tests
{
    public class MessagingTests
    {
        [Fact]
        public void TheDispatcherDeliversAScheduledWelcomeMessageOnce()
        {
            var factory = new ApplicationFactory();
            var staff = ScheduleWelcomeMessage(factory);
            // A message held until later is not sent now.
            var later = new Message(new EmailAddress("Staff", TestApplication.StaffAdminEmail), new[] { new EmailAddress("Later", "later@example.com") }, new EmailMessage { Subject = "Later", Body = "Later" });
            // Due an hour from now, so neither run below may send it.
            factory.CreateRepositoryFor<IMessagesRepository>().ScheduleMessageForDispatch(later, DateTime.Now.AddHours(1));

            using (var smtp = new SmtpListener(TestApplication.SmtpPort))
            {
                factory.CreateTaskFor<MessagesDispatcherTask>().Run();
                // The second run must find nothing new, so Single below proves the welcome message
                // went out exactly once.
                factory.CreateTaskFor<MessagesDispatcherTask>().Run();

                var message = Assert.Single(smtp.Messages);
                Assert.Contains("Subject: Bem vindo ao " + Metadata.ApplicationName + ".", message);
                // The body sits base64-encoded in the raw DATA, so it is decoded before the
                // content checks.
                var body = BodyOf(message);
                Assert.Contains("Tenant Alpha", body);
                Assert.Contains("http://localhost/dashboard", body);
                Assert.Contains("login: " + TestApplication.StaffAdminEmail, body);
                Assert.Contains(staff.Credentials.RetrievePassword(), body);
                // No brace left in the body means every template placeholder was filled.
                Assert.DoesNotContain("{", body);
            }
        }

        [Fact]
        public void AMessageThatCannotBeSentStaysQueuedAndTheFailureIsRaised()
        {
            var factory = new ApplicationFactory();
            ScheduleWelcomeMessage(factory);

            var task = factory.CreateTaskFor<MessagesDispatcherTask>();
            // With Timeout 0 and no listener on the port the send fails; Run does not throw but
            // reports the exception through TaskError.
            task.Timeout = 0;
            TaskErrorEventArgs error = null;
            task.TaskError += (sender, e) => error = e;
            task.Run();
            Assert.IsType<FailedToDispatchMailMessageException>(error.Exception);

            using (var smtp = new SmtpListener(TestApplication.SmtpPort))
            {
                // The failed message is still queued and goes out once a listener is up.
                factory.CreateTaskFor<MessagesDispatcherTask>().Run();
                Assert.Single(smtp.Messages);
            }
        }

        /// <summary>
        /// Sends what other tests queued, then queues one welcome message.
        /// </summary>
        private static User ScheduleWelcomeMessage(ApplicationFactory factory)
        {
            TestApplication.EnsureInstalled();
            // A listener runs while draining, so messages queued by other tests are sent and
            // removed instead of failing and staying.
            using (new SmtpListener(TestApplication.SmtpPort))
            {
                factory.CreateTaskFor<MessagesDispatcherTask>().Run();
            }

            var staff = factory.CreateRepositoryFor<IMembershipRepository>().GetUserByCredentials(TestApplication.StaffAdminEmail);
            // Queues the welcome message for tenant 1 with the dashboard URL that the body is
            // later checked for.
            factory.CreateServiceFor<IMessagingService>().SendWelcomeMessageForTenant(staff.Id, 1, staff.Id, new Uri("http://localhost/dashboard"));
            return staff;
        }

        private static string BodyOf(string message)
        {
            // Takes everything after the first "base64" marker; adding 6 skips the marker itself.
            var base64 = message.Substring(message.IndexOf("base64", StringComparison.Ordinal) + 6);
            // Split() with no arguments splits on whitespace, dropping the line breaks that wrap
            // base64; empty pieces are removed before joining and decoding as UTF-8.
            return Encoding.UTF8.GetString(Convert.FromBase64String(string.Concat(base64.Split().Where(l => l.Length > 0))));
        }
    }
}
