/*
 * Sends domain messages over SMTP. SendMessage takes a Message and passes it to SendEmailMessage
 * only when its CustomData is exactly an EmailMessage. SendEmailMessage builds a MailMessage from
 * the sender, recipients, subject, body and priority. Host, port, SSL flag and credential come
 * from four delegates given to the constructor, and these are invoked on every send, so settings
 * are read at send time rather than fixed when the repository is built. Send failures reach
 * callers as FailedToDispatchMailMessageException.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Mail;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Infrastructure.AspNetProviders.Exceptions;

namespace AbstractSaaSTemplate.Infrastructure.SmtpPopImap.Repositories
{
    public class MessagingRepository : IMessagingRepository
    {
        /// <summary>
        /// Only stores the delegates; none is invoked until a message is sent.
        /// </summary>
        public MessagingRepository(
            Func<string> loaderForSmtpHost,
            Func<int> loaderForSmtpPort,
            Func<NetworkCredential> loaderForSmtpCredential,
            Func<bool> loaderForSmtpRequiresSsl)
        {
            LoaderForSmtpHost = loaderForSmtpHost;
            LoaderForSmtpPort = loaderForSmtpPort;
            LoaderForSmtpCredential = loaderForSmtpCredential;
            LoaderForSmtpRequiresSsl = loaderForSmtpRequiresSsl;
        }

        public Func<string> LoaderForSmtpHost { get; private set; }

        public Func<int> LoaderForSmtpPort { get; private set; }

        public Func<NetworkCredential> LoaderForSmtpCredential { get; private set; }

        public Func<bool> LoaderForSmtpRequiresSsl { get; private set; }

        public void SendMessage(Message entry)
        {
            if (entry == null) throw new ArgumentNullException("entry");
            var runtimeType = entry.CustomData.GetType();

            // This is exact type equality, so a subclass of EmailMessage or any other CustomData
            // type is skipped without error and nothing is sent.
            if (runtimeType == typeof(EmailMessage))
            {
                SendEmailMessage(entry);
            }
        }

        private void SendEmailMessage(Message emailMessage)
        {
            var from = emailMessage.FromAddress as EmailAddress;
            // Cast is lazy: a recipient that is not an EmailAddress throws InvalidCastException
            // only when the foreach below reaches it, after sender, subject and priority are
            // already set.
            var toAddresses = emailMessage.ToAddressList.Cast<EmailAddress>();
            var emailDetails = emailMessage.CustomData as EmailMessage;

            using (var mailMessage = new MailMessage())
            {
                MailAddress fromMailAddress = null;

                // A display name that is null, empty or whitespace is dropped and the bare address
                // is used; recipients follow the same rule below.
                if (!String.IsNullOrWhiteSpace(from.DisplayName))
                {
                    fromMailAddress = new MailAddress(from.Address, from.DisplayName);
                }
                else
                {
                    fromMailAddress = new MailAddress(from.Address);
                }

                mailMessage.From = fromMailAddress;
                mailMessage.Subject = emailDetails.Subject;
                mailMessage.Body = emailDetails.Body;

                // Normal sets nothing because MailMessage already defaults to normal priority;
                // Urgent has no SMTP counterpart and is sent as High, the same as High.
                switch (emailMessage.Priority)
                {
                    case Domain.Models.Enumerators.MessagePriority.Low:
                        mailMessage.Priority = MailPriority.Low;
                        break;

                    case Domain.Models.Enumerators.MessagePriority.Normal:
                        break;

                    case Domain.Models.Enumerators.MessagePriority.High:
                    case Domain.Models.Enumerators.MessagePriority.Urgent:
                        mailMessage.Priority = MailPriority.High;
                        break;
                }
                
                foreach (var ea in toAddresses)
                {
                    MailAddress toMailAddress = null;

                    if (!String.IsNullOrWhiteSpace(ea.DisplayName))
                    {
                        toMailAddress = new MailAddress(ea.Address, ea.DisplayName);
                    }
                    else
                    {
                        toMailAddress = new MailAddress(ea.Address);
                    }
                    mailMessage.To.Add(toMailAddress);
                }

                var host = LoaderForSmtpHost.Invoke();
                var port = LoaderForSmtpPort.Invoke();

                // A zero port is treated as unset and falls back to 25, the standard SMTP port;
                // for example, a loader returning 0 connects to host:25.
                if (port == 0)
                {
                    port = 25;
                }

                var requiresSsl = LoaderForSmtpRequiresSsl.Invoke();
                var credential = LoaderForSmtpCredential.Invoke();

                using (var client = new SmtpClient(host, port))
                {
                    client.EnableSsl = requiresSsl;
                    client.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;

                    // A null credential switches the client to the default credentials of the
                    // current security context rather than sending with no credentials.
                    if (credential == null)
                    {
                        client.UseDefaultCredentials = true;
                    }
                    else
                    {
                        client.Credentials = credential;
                    }

                    // Any exception from Send, such as a connection or authentication failure, is
                    // wrapped so callers catch a single exception type; the original is passed to
                    // its constructor.
                    try
                    {
                        client.Send(mailMessage);
                    }
                    catch (Exception ex)
                    {
                        throw new FailedToDispatchMailMessageException(ex);
                    }
                }
            }
        }
    }
}
