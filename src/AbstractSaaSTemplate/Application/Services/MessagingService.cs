/*
 * Builds messages from stored templates and queues welcome e-mails for new administrators. The two
 * public welcome methods both call SendWelcomeMessage, which loads the sender, the receiver and
 * the tenant or account through the repositories and builds a placeholder dictionary. It then
 * calls the key-only NewMessageFromTemplate overload, which looks up the template and passes it to
 * the Template overload. That overload copies each non-blank string property of the template's
 * custom data into a new message, replacing the placeholders as it goes. The finished message is
 * stored in the messages repository for dispatch rather than sent here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using AbstractSaaSTemplate.Application.Localization;
using AbstractSaaSTemplate.Domain;
using AbstractSaaSTemplate.Domain.Exceptions;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Application.Templates;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Domain.Services;

namespace AbstractSaaSTemplate.Application.Services {
    /// <summary>
    /// Default, and probably only implementation for <see cref="IMessagingService"/>.
    /// </summary>
    public sealed class MessagingService : IMessagingService {

        #region Members

        /// <summary>
        /// Backing fields for the repository properties below. Three of them are set only through
        /// private setters, while the membership one can also be replaced through its public
        /// setter.
        /// </summary>
        private ITemplatesRepository m_repositoryForTemplates;
        private IMessagesRepository m_repositoryForMessages;
        private ITenancyRepository m_repositoryForTenancy;
        private IMembershipRepository m_repositoryForMembership;

        #endregion

        #region Constructor

        /// <summary>
        /// This constructor specifies all dependencies for this services as parameters
        /// </summary>
        /// <param name="repositoryForTemplates">Template repository instance.</param>
        /// <param name="repositoryForTenancy">Tenancy repository instance.</param>
        /// <param name="repositoryForMessages">Messages repository instance.</param>
        public MessagingService(
        ITemplatesRepository repositoryForTemplates,
        ITenancyRepository repositoryForTenancy,
        IMessagesRepository repositoryForMessages,
        IMembershipRepository repositoryForMembership) {
            // Assigned through the properties so the interface getters return these same
            // instances. There is no null check, so a null repository fails only when it is first
            // used.
            RepositoryForTemplates = repositoryForTemplates;
            RepositoryForTenancy = repositoryForTenancy;
            RepositoryForMessages = repositoryForMessages;
            RepositoryForMembership = repositoryForMembership;
        }

        #endregion

        #region IMessagingService members

        public ITemplatesRepository RepositoryForTemplates {
            get { return m_repositoryForTemplates; }
            private set { m_repositoryForTemplates = value; }
        }

        public IMessagesRepository RepositoryForMessages {
            get { return m_repositoryForMessages; }
            private set { m_repositoryForMessages = value; }
        }

        public ITenancyRepository RepositoryForTenancy {
            get { return m_repositoryForTenancy; }
            private set { m_repositoryForTenancy = value; }
        }

        /// <summary>
        /// Unlike the other three repository properties, this setter is public, so callers can swap
        /// the membership repository after construction.
        /// </summary>
        public IMembershipRepository RepositoryForMembership {
            get { return m_repositoryForMembership; }
            set { m_repositoryForMembership = value; }
        }

        /// <summary>
        /// Tenant variant: passes null for the account, so SendWelcomeMessage fills the company
        /// placeholders from the tenant record.
        /// </summary>
        public void SendWelcomeMessageForTenant(long senderUserId, long receiverTenantId, long receiverUserId, Uri callbackUrl) {

            SendWelcomeMessage(senderUserId, receiverTenantId, null, receiverUserId, callbackUrl);

        }

        /// <summary>
        /// Account variant: passes null for the tenant, so the company placeholders come from the
        /// account's name and display name.
        /// </summary>
        public void SendWelcomeMessageForAccount(
        long senderUserId,
        long receiverAccountId,
        long receiverUserId,
        Uri callbackUrl) {

            SendWelcomeMessage(senderUserId, null, receiverAccountId, receiverUserId, callbackUrl);


        }

        /// <summary>
        /// Passing 0 as the tenant id skips the tenant-specific lookup and goes straight to the
        /// template shared by all tenants.
        /// </summary>
        public Message<TCustomData, TDestination> NewMessageFromTemplate<TCustomData, TDestination>(
        string templateKey,
        TDestination fromAddress,
        IEnumerable<TDestination> toAddressList,
        IDictionary<string, string> parameters)
            where TCustomData : MessageCustomData
            where TDestination : MessageDestination {

            return NewMessageFromTemplate<TCustomData, TDestination>(0L, templateKey, fromAddress, toAddressList, parameters);
        }

        /// <summary>
        /// Prefers a tenant-specific template and falls back to the global one. Example: tenantId 7
        /// with no tenant-7 template for the key ends with the global lookup, and if that also
        /// returns null the next overload throws ArgumentNullException for template.
        /// </summary>
        public Message<TCustomData, TDestination> NewMessageFromTemplate<TCustomData, TDestination>(
        long tenantId,
        string templateKey,
        TDestination fromAddress,
        IEnumerable<TDestination> toAddressList,
        IDictionary<string, string> parameters)
            where TCustomData : MessageCustomData
            where TDestination : MessageDestination {

            Template template = null;

            if (tenantId != 0) {
                template = RepositoryForTemplates.GetTemplateByKey<TCustomData>(tenantId, templateKey);
            } 
            // at this point, the tenantId either did not match, or it is zero.
            if (template == null)
                template = RepositoryForTemplates.GetTemplateByKey<TCustomData>(templateKey);

            return NewMessageFromTemplate<TCustomData, TDestination>(template, fromAddress, toAddressList, parameters);

        }

        /// <summary>
        /// Builds the message by reflection. Every public instance property of TCustomData is read
        /// from template.CustomData, so that object must be a TCustomData instance. Non-string
        /// properties give null through the as cast and are skipped.
        /// </summary>
        public Message<TCustomData, TDestination> NewMessageFromTemplate<TCustomData, TDestination>(
        Template template,
        TDestination fromAddress,
        IEnumerable<TDestination> toAddressList,
        IDictionary<string, string> parameters)
            where TCustomData : MessageCustomData
            where TDestination : MessageDestination {

            if (template == null) throw new ArgumentNullException("template");
            if (fromAddress == null) throw new ArgumentNullException("fromAddress");
            // An empty recipient list is rejected with the same ArgumentNullException as a null
            // one.
            if (toAddressList == null || toAddressList.Count() == 0) throw new ArgumentNullException("toAddressList");

            // CustomData is not assigned here, and the loop below writes into message.CustomData,
            // so Message must supply that instance itself.
            var message = new Message<TCustomData, TDestination> {
                FromAddress = fromAddress,
                ToAddressList = toAddressList
            };

            var customDataType = typeof (TCustomData);

            var flags = BindingFlags.Public |
                        BindingFlags.Instance | BindingFlags.GetProperty;

            var properties = customDataType.GetProperties(flags);

            foreach (var propInfo in properties) {

                var value = propInfo.GetValue(template.CustomData, null) as string;

                if (string.IsNullOrWhiteSpace(value)) continue;

                if (!string.IsNullOrWhiteSpace(value) && parameters != null && parameters.Count > 0)
                    foreach (var item in parameters) {

                        // Keys are accepted with or without braces: both "{app-name}" and
                        // "app-name" are trimmed to app-name and rewrapped as {app-name}.
                        // Replacements run in dictionary order on the same string, so if a
                        // parameter value contains another placeholder, a later item can replace
                        // it too.
                        var pureKey = item.Key.TrimStart('{').TrimEnd('}');

                        var placeholder = "{" + pureKey + "}";

                        // Replaces every occurrence of the placeholder. String.Replace treats a
                        // null new value as empty, so a null parameter value simply removes the
                        // placeholder.
                        value = value.Replace(placeholder, item.Value);

                    }

                // If substitution leaves the text blank, the property is not written and keeps
                // whatever the message's custom data started with.
                if (!string.IsNullOrWhiteSpace(value))
                    propInfo.SetValue(message.CustomData, value, null);

            }

            return message;


        }

        #endregion

        /// <summary>
        /// Shared body of both welcome methods. The checks run in this order: serviceUrl, the ids,
        /// the sender, the receiver, the tenant, the account. The first failure therefore decides
        /// which exception is thrown, and nothing is queued unless all lookups succeed.
        /// </summary>
        private void SendWelcomeMessage(long senderUserId,
        long? receiverTenantId,
        long? receiverAccountId,
        long receiverUserId,
        Uri serviceUrl) {

            if (serviceUrl == null) throw new ArgumentNullException("serviceUrl");

            // At least one of the tenant or account ids must be supplied; the two public wrappers
            // each pass exactly one.
            if (!receiverTenantId.HasValue && !receiverAccountId.HasValue) {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentUICulture,
                                  Messages.EitherTheParameterXOrTheParameterYMustReceiveAValue,
                                  "tenantId", "accountId"));

            }

            var sender = RepositoryForMembership.GetUserById(senderUserId);

            if (sender == null) {
                throw new MessagingUserCouldNotBeFoundException(
                    senderUserId,
                    string.Format(CultureInfo.CurrentUICulture,
                                  Messages.TheUserWithIdXWasNotFound, senderUserId));
            }


            var receiver = RepositoryForMembership.GetUserById(receiverUserId);

            if (receiver == null) {
                throw new MessagingUserCouldNotBeFoundException(
                    receiverUserId,
                    string.Format(CultureInfo.CurrentUICulture,
                                  Messages.TheUserWithIdXWasNotFound, receiverUserId));
            }

            // Empty defaults. At least one lookup below always runs, because of the check above,
            // so these are always overwritten.
            var pureTenantName = string.Empty;
            var displayTenantName = string.Empty;

            if (receiverTenantId.HasValue) {

                var tenant = RepositoryForTenancy.GetTenantById(receiverTenantId.Value);

                if (tenant == null) {
                    throw new MessagingTenantCouldNotBeFoundException(
                        receiverTenantId.Value,
                        string.Format(CultureInfo.CurrentUICulture,
                                      Messages.TheTenantWithIdXWasNotFoud, receiverTenantId.Value));
                }


                pureTenantName = tenant.CompanyName;
                displayTenantName = tenant.DisplayName;

            }

            // Runs after the tenant block, so if both ids are given, the account's names overwrite
            // the tenant's.
            if (receiverAccountId.HasValue) {

                var account = RepositoryForMembership.GetAccountById(receiverAccountId.Value);

                if (account == null) {
                    throw new MessagingAccountCouldNotBeFoundException(
                        receiverAccountId.Value,
                        string.Format(CultureInfo.CurrentUICulture,
                                      Messages.TheAccountWithIdXWasNotFound, receiverAccountId.Value));
                }
                pureTenantName = account.Name;
                displayTenantName = account.DisplayName;

            }

            // Keys must match the brace placeholders in the stored welcome template.
            // NewMessageFromTemplate strips and re-adds the braces, so the keys could also be
            // written without them.
            var parameters = new Dictionary<string, string> {
                                                                {"{app-name}", Metadata.ApplicationName},
                                                                {"{receiver-name}", receiver.FullName},
                                                                {"{client-company-display-name}", displayTenantName},
                                                                {"{client-company-name}", pureTenantName},
                                                                {"{service-url}", serviceUrl.AbsoluteUri},
                                                                {"{client-administrator-login}", receiver.Credentials.Login},
                                                                {
                                                                    "{client-administrator-password}",
                                                                    receiver.Credentials.RetrievePassword()
                                                                    },
                                                                {"{sender-fullname}", sender.FullName}
                                                            };

            // Uses the overload without a tenant id, so only the global welcome template is looked
            // up. The from address is the sender user, and the recipient list holds the receiver
            // alone.
            var msg = this.NewMessageFromTemplate<EmailMessage, EmailAddress>(
                EmailTemplates.WelcomeMessageForAdministrator,
                new EmailAddress(sender.FullName, sender.EmailAddress),
                new[] {
                          new EmailAddress(receiver.FullName, receiver.EmailAddress)
                      }, parameters);

            // Nothing is delivered by this method; the message is only stored for dispatch.
            this.RepositoryForMessages.ScheduleMessageForDispatch(msg);


        }

    }
}
