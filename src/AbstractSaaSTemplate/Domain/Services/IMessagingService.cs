/*
 * Messaging service contract for sending welcome messages to a tenant user or an account user and
 * for building typed messages from templates. The welcome methods take sender and receiver ids and
 * a callback URL. The three NewMessageFromTemplate overloads take the template itself, a template
 * key, or a tenant id plus a key, along with one sender, a list of recipients and a dictionary of
 * string parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
namespace AbstractSaaSTemplate.Domain.Services
{
    public interface IMessagingService : IService
    {
        void SendWelcomeMessageForTenant(long senderUserId, long receiverTenantId, long receiverUserId, Uri callbackUrl);
        void SendWelcomeMessageForAccount(long senderUserId, long receiverAccountId, long receiverUserId, Uri callbackUrl);
        Message<TCustomData, TDestination> NewMessageFromTemplate<TCustomData, TDestination>(Template messageTemplate, TDestination from, IEnumerable<TDestination> toList, IDictionary<string, string> parameters)
            where TCustomData : MessageCustomData
            where TDestination : MessageDestination;
        /// <summary>
        /// Key-based overload; the tenant overload below narrows the lookup to one tenant, in the
        /// same way as the two GetTemplateByKey forms on the templates repository.
        /// </summary>
        Message<TCustomData, TDestination> NewMessageFromTemplate<TCustomData, TDestination>(string templateKey, TDestination from, IEnumerable<TDestination> toList, IDictionary<string, string> parameters)
            where TCustomData : MessageCustomData
            where TDestination : MessageDestination;
        Message<TCustomData, TDestination> NewMessageFromTemplate<TCustomData, TDestination>(long tenantId, string templateKey, TDestination from, IEnumerable<TDestination> toList, IDictionary<string, string> parameters)
            where TCustomData : MessageCustomData
            where TDestination : MessageDestination;
    }
}
