/*
 * Persistent link between a user and one access role, where Role and UserId together form a
 * composite primary key.
 */
using AbstractSaaSTemplate.Domain.Models.Attributes;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
namespace AbstractSaaSTemplate.Domain.Models.Entities
{
    public class UserRole : PersistentEntityBase
    {
        [PrimaryKey()]
        public AccessRoles Role { get; set; }
        [PrimaryKey()]
        public long UserId { get; set; }
    }
}
