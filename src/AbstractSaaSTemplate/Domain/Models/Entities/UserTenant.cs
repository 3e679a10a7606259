/*
 * Persistent link row associating a user id with a tenant id, with no primary-key attributes of
 * its own.
 */
using AbstractSaaSTemplate.Domain.Models.Attributes;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
namespace AbstractSaaSTemplate.Domain.Models.Entities
{
    public class UserTenant : PersistentEntityBase
    {
        public long TenantId { get; set; }
        public long UserId { get; set; }
    }
}
