/*
 * Data-access contract for users, accounts, roles, tenants and the role-to-feature grants that are
 * scoped by access level. Users link to roles through UserRole rows and to tenants through
 * UserTenant rows, while RoleFeature rows tie a level, a role and a feature together. The
 * Associate methods create these link rows and return them.
 */
using System.Collections.Generic;
using System.Web.Configuration;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
namespace AbstractSaaSTemplate.Domain.Repositories
{
    public interface IMembershipRepository : IRepository
    {
        Account GetAccountById(long id);
        void AddOrUpdateUser(User entity);
        User GetUserById(long id);
        /// <summary>
        /// Two overloads: this one finds a user by login alone, and the next one by login and
        /// password together.
        /// </summary>
        User GetUserByCredentials(string login);
        User GetUserByCredentials(string login, string password);
        User GetUserByEmailAddress(string emailAddress);
        IEnumerable<User> GetUsersByRole(AccessLevels level, AccessRoles role);
        IEnumerable<User> GetUsersByRole(AccessRoles role);
        IEnumerable<User> GetUsersByTenantId(long tenantId);
        IEnumerable<User> GetUsersByTenantIdAndRole(long tenantId, AccessRoles role);
        IEnumerable<AccessRoles> GetRolesByCredentials(string login);
        IEnumerable<RoleFeature> GetRoleFeaturesByAccessLevel(AccessLevels level);
        UserRole AssociateUserWithRole(long userId, AccessRoles role);
        UserTenant AssociateUserWithTenant(long userId, long tenantId);
        /// <summary>
        /// Takes the same level, role and feature triple as the remove and lookup methods below,
        /// and that triple identifies one grant.
        /// </summary>
        RoleFeature AssociateRoleWithFeature(AccessLevels level, AccessRoles role, ControlledFeatures feature);
        void RemoveAssociationBetweenRoleAndFeature(AccessLevels level, AccessRoles role, ControlledFeatures feature);
        UserRole GetUserRoleAssociation(User user, AccessRoles role);
        RoleFeature GetRoleFeatureAssociation(AccessLevels level, AccessRoles role, ControlledFeatures feature);
        IEnumerable<User> GetUsers(long visibleToUserId, AccessLevels level);
        IEnumerable<User> GetUsers(AccessLevels level);
    }
}
