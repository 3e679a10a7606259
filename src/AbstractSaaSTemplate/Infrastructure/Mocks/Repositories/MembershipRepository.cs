using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Infrastructure.Mocks.Repositories.Core;
using BRIMEBEX.Framework.Security.Cryptography;

namespace AbstractSaaSTemplate.Infrastructure.Mocks.Repositories
{
    /// <summary>
    /// In-memory membership store. Every table lives in static storage from
    /// InMemoryRepositoryHelper, so all instances share the same rows, and each new instance
    /// re-runs the seeding checks below.
    /// </summary>
    public sealed class MembershipRepository : IMembershipRepository
    {
        #region Constructors

        /// <summary>
        /// Class default constructor.
        /// </summary>
        public MembershipRepository()
        {
            // Add the administrator to the Users table if missing:
            var user = UsersTable.Where(d => d.EmailAddress == "admin@site.com").FirstOrDefault();
            // The admin is seeded only when no user has that e-mail address. When the table starts
            // empty, this user is created first and takes Id 1 from AddOrUpdateUser. The two
            // tenant users below then use the fixed Ids 2 and 3.
            if (user == null)
            {
                // The new entity carries no Id. AddOrUpdateUser assigns one and writes it back, so
                // user.Id is valid by the time the role is associated.
                user = new User
                {
                    AccessLevel = AccessLevels.Distributor,
                    EmailAddress = "admin@site.com",
                    Credentials = new Domain.Models.ValueObjects.Credentials("admin@site.com", "123456"),
                    Culture = CultureInfo.GetCultureInfo("pt-BR")
                }; this.AddOrUpdateUser(user);

                // Associate user with role:
                this.AssociateUserWithRole(user.Id, AccessRoles.Administrator);
                // The Administrator role gets all four controlled features at the Distributor
                // level. AssociateRoleWithFeature skips pairs that already exist, so repeating
                // this adds nothing.
                foreach (var feature in new[] { ControlledFeatures.Dashboard, ControlledFeatures.TenantsManagement, ControlledFeatures.UsersManagement, ControlledFeatures.RolesFeaturesManagement })
                    this.AssociateRoleWithFeature(AccessLevels.Distributor, AccessRoles.Administrator, feature);

            }

            // Populate the UserTenant table:
            if (UserTenantsTable.Count < 2)
            {
                // Users:
                var user1 = new User { Id = 2, FirstName = "Mr", LastName = "Alpha", AccessLevel = AccessLevels.Tenant, EmailAddress = "admin@tenant-alpha.com", Credentials = new Domain.Models.ValueObjects.Credentials("admin@tenant-alpha.com", "123456") };
                // This block runs whenever fewer than two user-tenant links exist. It does not
                // check which links are present. The users are added straight to the table with
                // fixed Ids, bypassing AddOrUpdateUser's Id assignment.
                var user1Tenant = new UserTenant { UserId = user1.Id, TenantId = 1 };
                UsersTable.Add(user1);
                UserTenantsTable.Add(user1Tenant);

                var user2 = new User { Id = 3, FirstName = "Mr", LastName = "Beta", AccessLevel = AccessLevels.Tenant, EmailAddress = "admin@tenant-beta.com", Credentials = new Domain.Models.ValueObjects.Credentials("admin@tenant-beta.com", "123456") };
                var user2Tenant = new UserTenant { UserId = user2.Id, TenantId = 2 };
                UsersTable.Add(user2);
                UserTenantsTable.Add(user2Tenant);
            }
        }

        #endregion

        #region Table Helpers

        /// <summary>
        /// Each property fetches the shared table on every access rather than caching it.
        /// </summary>
        private static IList<Account> AccountsTable
        {
            get { return InMemoryRepositoryHelper.GetTable<Account>(); }
        }

        private static IList<User> UsersTable
        {
            get { return InMemoryRepositoryHelper.GetTable<User>(); }
        }

        private static IList<UserRole> UserRolesTable
        {
            get { return InMemoryRepositoryHelper.GetTable<UserRole>(); }
        }

        private static IList<RoleFeature> RoleFeaturesTable
        {
            get { return InMemoryRepositoryHelper.GetTable<RoleFeature>(); }
        }

        private static IList<UserTenant> UserTenantsTable
        {
            get { return InMemoryRepositoryHelper.GetTable<UserTenant>(); }
        }

        private static IList<UserAccount> UserAccountsTable
        {
            get { return InMemoryRepositoryHelper.GetTable<UserAccount>(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets an account from repository by identifier.
        /// </summary>
        /// <param name="id">Account identifier.</param>
        /// <returns>Returns an account instance if exists.</returns>
        public Account GetAccountById(long id)
        {
            return AccountsTable.Where(d => d.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Adds or updates information from a user into repository.
        /// </summary>
        /// <param name="entity">Information to be added/updated.</param>
        public void AddOrUpdateUser(User entity)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");

            // The match is by Id only. An entity whose Id is not in the table, including a new one
            // with the default Id, is treated as new.
            var currentEntity = UsersTable.Where(d => d.Id == entity.Id).FirstOrDefault();
            // If entity doest not exists, create it:
            if (currentEntity == null)
            {
                // The empty row is added before the highest Id is read. Its own Id is still the
                // default, so it does not raise the maximum. For example, with existing Ids 1, 2
                // and 3 the new row gets 4, and on an empty table it gets 1.
                currentEntity = new User();
                UsersTable.Add(currentEntity);

                var highestId = 0L;
                if (UsersTable.Count != 0)
                    highestId = UsersTable.Max(d => d.Id);
                // Ids are max + 1, not a counter. If the user holding the highest Id is removed,
                // that Id can be issued again.
                currentEntity.Id = highestId + 1;
            }

            // Copy values:
            InMemoryRepositoryHelper.CopyDataAcrossEntity<User>(entity, currentEntity);

            // Make sure the Ids match across distinct contexts:
            entity.Id = currentEntity.Id;
        }

        /// <summary>
        /// Gets a user registration from repository by identifier.
        /// </summary>
        /// <param name="id">User identifier.</param>
        /// <returns>Returns an user registration instance if exists.</returns>
        public User GetUserById(long id)
        {
            return UsersTable.Where(d => d.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Gets a user registration by login from a given repository.
        /// </summary>
        /// <param name="login">Login email address.</param>
        /// <returns>Returns an user instance matching the given login email address if found; otherwise, returns null.</returns>
        public User GetUserByCredentials(string login)
        {
            // This overload matches the login ordinally and ignores case. It does not look at the
            // password.
            var user = UsersTable.Where(d => String.Compare(d.Credentials.Login, login, StringComparison.OrdinalIgnoreCase) == 0).FirstOrDefault();
            return user;
        }

        /// <summary>
        /// Gets a user registration by login and password from a given repository.
        /// </summary>
        /// <param name="login">Login email address.</param>
        /// <param name="password">Password.</param>
        /// <returns>Returns an user instance matching the given login and passwords if exists; otherwise, returns null.</returns>
        public User GetUserByCredentials(string login, string password)
        {
            // Stored passwords hold the Cypher.Encrypt output, so the input is encrypted the same
            // way and the byte results are compared.
            var encryptedPassword = Cypher.Encrypt(password);

            // Unlike the login-only overload, the login match here is case-sensitive and uses the
            // current culture. The byte arrays are compared byte by byte.
            var user = UsersTable.Where(d => String.Compare(d.Credentials.Login, login, false, CultureInfo.CurrentCulture) == 0 && d.Credentials.Password.SequenceEqual(encryptedPassword)).FirstOrDefault();
            return user;
        }

        /// <summary>
        /// Gets a user registration by email addresses from a given repository.
        /// </summary>
        /// <param name="emailAddress">Email address.</param>
        /// <returns>Returns an user instance matching the given email address if found; otherwise, returns null.</returns>
        public User GetUserByEmailAddress(string emailAddress)
        {
            // The e-mail match ignores case, using the current culture's rules.
            var user = UsersTable.Where(d => String.Compare(d.EmailAddress, emailAddress, true, CultureInfo.CurrentCulture) == 0).FirstOrDefault();
            return user;
        }

        /// <summary>
        /// Get the users associated with a given role from a given repository.
        /// </summary>
        /// <param name="role">User roles.</param>
        /// <returns>Returns the member roles matching the given role from a given repository.</returns>
        public IEnumerable<User> GetUsersByRole(AccessRoles role)
        {
            // When a level carries no flags, the mask test in the overload passes for every user,
            // so only the role filters.
            return this.GetUsersByRole(AccessLevels.None, role);
        }

        /// <summary>
        /// Get the users associated with a given role and access level from a given repository.
        /// </summary>
        /// <param name="level">Access level</param>
        /// <param name="role">User roles.</param>
        /// <returns>Returns the users matching the given parameters from a given repository.</returns>
        public IEnumerable<User> GetUsersByRole(AccessLevels level, AccessRoles role)
        {
            // The test (AccessLevel & level) == level means a user must have every flag set in
            // level, though they may have more.
            var query = (from memberRoles in UserRolesTable.Where(d => d.Role == role)
                         join members in UsersTable.Where(d => (d.AccessLevel & level) == level) on memberRoles.UserId equals members.Id
                         select members).ToArray();
            return query;
        }

        /// <summary>
        /// Gets the users associated with a specific tenant from the repository.
        /// </summary>
        /// <param name="tenantId">Tenant identifier.</param>
        /// <returns>Returns the users matching the given parameters from a given repository.</returns>
        public IEnumerable<User> GetUsersByTenantId(long tenantId)
        {
            // A user linked to the tenant twice would appear twice, because every matching link
            // row joins separately.
            var query = (from userTenants in UserTenantsTable.Where(d => d.TenantId == tenantId)
                        join users in UsersTable on userTenants.UserId equals users.Id
                        select users).ToArray();
            return query;
        }

        /// <summary>
        /// Gets the users associated with a specific tenant and role from the repository.
        /// </summary>
        /// <param name="tenantId">Tenant identifier.</param>
        /// <param name="role">User role.</param>
        /// <returns>Returns the users matching the given parameters from a given repository.</returns>
        public IEnumerable<User> GetUsersByTenantIdAndRole(long tenantId, AccessRoles role)
        {
            // The tenant filter runs first, through GetUsersByTenantId, and the result is then
            // narrowed to users holding the role.
            var query = (from userRoles in UserRolesTable.Where(d => d.Role == role)
                        join users in this.GetUsersByTenantId(tenantId) on userRoles.UserId equals users.Id
                         select users).ToArray();
            return query;
        }

        /// <summary>
        /// Gets the list of roles given a login.
        /// </summary>
        /// <param name="login">Login email address.</param>
        /// <returns>Returns the roles instances matching the given parameters from a given repository.</returns>
        public IEnumerable<AccessRoles> GetRolesByCredentials(string login)
        {
            // The result holds one entry per role link of every user matching the login without
            // regard to case. Nothing removes duplicates.
            var roles = (from members in UsersTable.Where(d => String.Compare(d.Credentials.Login, login, true, CultureInfo.CurrentCulture) == 0)
                         join memberRoles in UserRolesTable on members.Id equals memberRoles.UserId
                         select memberRoles.Role).ToArray();
            return roles;
        }

        /// <summary>
        /// Associates a user to a given role.
        /// </summary>
        /// <param name="userId">User identifier.</param>
        /// <param name="role">Role.</param>
        public UserRole AssociateUserWithRole(long userId, AccessRoles role)
        {
            // Check if it already exists:
            var entity = UserRolesTable.Where(d => d.UserId == userId && d.Role == role).FirstOrDefault();
            // Associating an existing pair returns the stored link unchanged, so calling this more
            // than once is harmless.
            if (entity != null)
                return entity;

            // Associate:
            entity = new UserRole
            {
                UserId = userId,
                Role = role
            };
            UserRolesTable.Add(entity);
            return entity;
        }

        /// <summary>
        /// Associates a user to a given tenant.
        /// </summary>
        /// <param name="userId">User identifier.</param>
        /// <param name="tenantId">Tenant identifier.</param>
        public UserTenant AssociateUserWithTenant(long userId, long tenantId)
        {
            // Check if it already exists:
            var entity = UserTenantsTable.Where(d => d.UserId == userId && d.TenantId == tenantId).FirstOrDefault();
            // Associating an existing user and tenant pair returns the existing link rather than
            // adding a second row.
            if (entity != null)
                return entity;

            // Associate:
            entity = new UserTenant
            {
                UserId = userId,
                TenantId = tenantId
            };
            UserTenantsTable.Add(entity);
            return entity;
        }

        /// <summary>
        /// Associates a role to a given feature.
        /// </summary>
        /// <param name="level">Access level.</param>
        /// <param name="role">Role.</param>
        /// <param name="feature">Controlled feature.</param>
        public RoleFeature AssociateRoleWithFeature(AccessLevels level, AccessRoles role, ControlledFeatures feature)
        {
            // Check if it already exists:
            var entity = RoleFeaturesTable.Where(d => d.Level == level && d.Role == role && d.Feature == feature).FirstOrDefault();
            // A feature grant is unique by level, role and feature. The same role can hold the
            // feature separately at different levels.
            if (entity != null)
                return entity;

            // Associate:
            entity = new RoleFeature
            {
                Level = level,
                Role = role,
                Feature = feature
            };
            RoleFeaturesTable.Add(entity);
            return entity;
        }

        /// <summary>
        /// Removes an association between a role level/role and controlled feature within a given repository.
        /// </summary>
        /// <param name="level">User level.</param>
        /// <param name="role">User roles.</param>
        /// <param name="feature">Controlled feature.</param>
        public void RemoveAssociationBetweenRoleAndFeature(AccessLevels level, AccessRoles role, ControlledFeatures feature)
        {
            var entity = RoleFeaturesTable.Where(d => d.Level == level && d.Role == role && d.Feature == feature).FirstOrDefault();
            // Removing a grant that does not exist does nothing. Only the first match is removed.
            if (entity != null)
            {
                RoleFeaturesTable.Remove(entity);
            }
        }

        /// <summary>
        /// Gets the user role association.
        /// </summary>
        /// <param name="user">User.</param>
        /// <param name="role">Role.</param>
        /// <returns>Returns an user role association.</returns>
        public UserRole GetUserRoleAssociation(User user, AccessRoles role)
        {
            // A null user is rejected here. With an unknown user Id the result is simply null.
            if (user == null)
                throw new ArgumentNullException("user");

            return (from item in UserRolesTable.Where(d => d.UserId == user.Id && d.Role == role) select item).FirstOrDefault();
        }

        /// <summary>
        /// Gets the role feature association.
        /// </summary>
        /// <param name="level">Access level.</param>
        /// <param name="role">Role.</param>
        /// <param name="feature">Controlled feature.</param>
        /// <returns>Returns an role feature association.</returns>
        public RoleFeature GetRoleFeatureAssociation(AccessLevels level, AccessRoles role, ControlledFeatures feature)
        {
            return (from item in RoleFeaturesTable.Where(d => d.Level == level && d.Role == role && d.Feature == feature) select item).FirstOrDefault();
        }

        /// <summary>
        /// Gets all role features for a given access level.
        /// </summary>
        /// <param name="level">Access level.</param>
        /// <returns>Returns a collection of features matching the given access level.</returns>
        public IEnumerable<RoleFeature> GetRoleFeaturesByAccessLevel(AccessLevels level)
        {
            // The level must match exactly here. Grants stored at other levels are not returned,
            // even when they share flags.
            var result = (from item in RoleFeaturesTable.Where(d => d.Level == level) select item).ToArray();
            return result;
        }

        /// <summary>
        /// Gets the appropriate users given a user access level.
        /// </summary>
        /// <param name="level">User access level.</param>
        /// <returns>Returns a collection of users matching the user set identified by the given user access level.</returns>
        public IEnumerable<User> GetUsers(AccessLevels level)
        {
            // The requesting user Id of 0 matters only on the tenant and account paths. It finds
            // users only if some link row holds UserId 0.
            return this.GetUsers(0, level);
        }

        /// <summary>
        /// Gets the appropriate users given a user access level.
        /// </summary>
        /// <param name="visibleToUserId">User identifier of the user requesting users.</param>
        /// <param name="level">User access level.</param>
        /// <returns>Returns a collection of users matching the user set identified by the given user access level.</returns>
        public IEnumerable<User> GetUsers(long visibleToUserId, AccessLevels level)
        {
            // The Distributor flag takes precedence. Only the Distributor path filters by
            // AccessLevel. The tenant and account paths return everyone sharing a link with the
            // requester, whatever their level. A level with neither flag falls through to the
            // account scope.
            if ((AccessLevels.Distributor & level) == AccessLevels.Distributor)
                return UsersTable.Where(d => (d.AccessLevel & level) == level).ToArray();
            else if ((AccessLevels.Tenant & level) == AccessLevels.Tenant)
                return GetUsersForSameTenantsOf(visibleToUserId);
            else
                return GetUsersForSameAccountsOf(visibleToUserId);
        }

        /// <summary>
        /// Gets the users which are visible to other users belonging to the same tenant as the one requesting.
        /// </summary>
        /// <param name="userId">User identifier.</param>
        /// <returns>Returns a collection of users matching the same requesting tenant.</returns>
        private static IEnumerable<User> GetUsersForSameTenantsOf(long userId)
        {
            // The requester's tenant Ids are collected first, then everyone linked to any of those
            // tenants is returned once, the requester included. A requester with no tenant links
            // gets an empty result.
            var tenantIds = UserTenantsTable.Where(d => d.UserId == userId).Select(d => d.TenantId).ToArray();
            var query = (from userTenants in UserTenantsTable.Where(d => tenantIds.Contains(d.TenantId))
                         join users in UsersTable on userTenants.UserId equals users.Id
                         select users).Distinct().ToArray();
            return query;
        }

        /// <summary>
        /// Gets the users which are visible to other users belonging to the same account as the one requesting.
        /// </summary>
        /// <param name="userId">User identifier.</param>
        /// <returns>Returns a collection of users matching the same requesting account.</returns>
        private static IEnumerable<User> GetUsersForSameAccountsOf(long userId)
        {
            // This works like the tenant version but over account links. The requester is
            // included, users sharing several accounts repeat, and no links give an empty result.
            var accountIds = UserAccountsTable.Where(d => d.UserId == userId).Select(d => d.AccountId).ToArray();
            var query = (from userAccounts in UserAccountsTable.Where(d => accountIds.Contains(d.AccountId))
                         join users in UsersTable on userAccounts.UserId equals users.Id
                         select users).ToArray();
            return query;
        }

        #endregion
    }
}
