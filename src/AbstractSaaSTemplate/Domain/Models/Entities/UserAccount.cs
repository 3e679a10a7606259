/*
 * Persistent link row pairing a user id with an account id, with no primary-key attributes marked.
 */
using AbstractSaaSTemplate.Domain.Models.Attributes;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
namespace AbstractSaaSTemplate.Domain.Models.Entities
{
    public class UserAccount : PersistentEntityBase
    {
        public long AccountId { get; set; }
        public long UserId { get; set; }
    }
}
