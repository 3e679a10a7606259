using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;
using ConnectorForSQL2K8 = AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core.ConnectorForSQL2K8;
using BRIMEBEX.Framework.Security.Cryptography;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories
{
    /// <summary>
    /// Implements the Repository pattern, as described by Martin Fowler,
    /// wrapping Entity Framework 4.0 usage for <see cref="Account"/> related commands.
    /// </summary>
    public sealed class MembershipRepository : SQLServerConnectedRepositoryBase,
                                               IMembershipRepository
    {

        #region Repository instantiation

        /// <summary>
        /// Overloaded constructor, takes an delegate to a method that will retrieve the connection string
        /// that should be used against a database.
        /// </summary>
        /// <param name="loaderForConnectionString"></param>
        public MembershipRepository(Func<string> loaderForConnectionString)
            : base(loaderForConnectionString)
        {
        }

        #endregion

        #region Public access methods

        /// <summary>
        /// Attempts to retrieve an <see cref="Account"/> through its persistence id.
        /// </summary>
        /// <param name="id">Persistence id of the <see cref="Account"/> to be retrieved from wherever it is stored.</param>
        /// <returns>
        /// Returns an instance of the <see cref="Account"/>, in case the entity can be retrieved from the database.
        /// Returns NULL, otherwise.
        /// </returns>
        /// <remarks>
        /// Operation is not expected to throw exceptions.
        /// </remarks>
        public Account GetAccountById(Int64 id)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                Core.Account dbAccount = (from d in context.Accounts
                                          where d.Id == id
                                          select d).FirstOrDefault();

                if (dbAccount == null) { return null; }

                Account account = new Account();
                account.Id = dbAccount.Id;
                CopyFromEF4ToDomain(dbAccount, account);

                return account;
            }
        }

        /// <summary>
        /// Attempts to persist the state of an <see cref="User"/> instance into whatever media is being
        /// used for persistence, either adding or updating the corresponding record in the storage.
        /// </summary>
        /// <param name="entity">The state of the <see cref="User"/> instance to be persisted.</param>
        /// <exception cref="ArgumentNullException">Whenever <paramref name="entity"/> is null.</exception>
        /// <exception cref="InvalidOperationException">Whenever <paramref name="entity"/> could not be persisted into whatever storage being used.</exception>
        /// <remarks>
        /// Implementation should not only create or update the <see cref="User"/> instance, but also update
        /// the <paramref name="entity"/> identifier, as well as any other data attributes that could have been
        /// set by a database constraint.
        /// </remarks>
        public void AddOrUpdateUser(User entity)
        {
            if (entity == null) { throw new ArgumentNullException("entity"); }

            using (ConnectorForSQL2K8 context = NewContext())
            {
                #region Organize transaction

                ///
                /// Note: Based on the reasoning behind striving to keep the <see cref="User"/> and <see cref="Credential"/>
                /// entities apart, there is marginal risk here that we might record the <see cref="User"/> but not the
                /// <see cref="Credential"/>, due to database or other errors occuring in between both calls.
                ///
                /// Given that the <see cref="User"/> entity is not "visible" in any way with all properties set-up,
                /// until the end of the method -- when it is returned with proper identifier set -- the risk is relatively
                /// low.
                ///

                // Step 01. Attempt to load existing User
                //
                Core.User user = (from d in context.Users
                                  where d.Id == entity.Id
                                  select d).FirstOrDefault();
                if (user == null)
                {
                    user = new Core.User();
                    context.Users.AddObject(user);
                }

                CopyFromDomainToEF4(entity, user);
                user.CultureName = entity.Culture.Name;
                user.AccessLevel = entity.AccessLevel.ToString();

                context.SaveChanges();


                // Step 02. Take care of password change
                //
                Byte[] password = entity.Credentials.Password.ToArray();

                Core.Credential credential = (from d in context.Credentials
                                              where d.UserId.HasValue && 
                                                    d.UserId == user.Id &&
                                                    d.Login == entity.Credentials.Login &&
                                                    d.Password == password &&
                                                    d.RevokedAt.HasValue == false
                                              select d).FirstOrDefault();
                if (credential == null)
                {
                    // Axe any active Credential records
                    //
                    IQueryable<Core.Credential> activeCredentials = from d in context.Credentials
                                                                    where d.UserId.HasValue &&
                                                                          d.UserId == user.Id &&
                                                                          d.RevokedAt.HasValue == false
                                                                    select d;
                    foreach (Core.Credential activeCredential in activeCredentials)
                    {
                        activeCredential.RevokedAt = DateTime.Now;
                    }

                    // Create new Credential record
                    //
                    credential = new Core.Credential
                                    {
                                        Id = Guid.NewGuid(),
                                        UserId = user.Id,
                                        Login = entity.Credentials.Login,
                                        Password = entity.Credentials.Password.ToArray(),
                                        CreatedAt = DateTime.Now
                                    };
                    context.Credentials.AddObject(credential);
                    
                    context.SaveChanges();
                }

                #endregion


                // Track down the generated id
                entity.Id = user.Id;
            }

        }

        /// <summary>
        /// Attempts to retrieve a <see cref="Tenant"/> through its website address.
        /// </summary>
        /// <param name="websiteUrl">Website address of the <see cref="Tenant"/> to be retrieved from wherever it is stored.</param>
        /// <returns>
        /// Returns an instance of the <see cref="Tenant"/>, in case the entity can be retrieved from the database.
        /// Returns NULL, otherwise.
        /// </returns>
        public Tenant GetTenantByWebsite(Uri websiteUrl)
        {
            if (websiteUrl == null) { throw new ArgumentNullException("websiteUrl"); }

            using (ConnectorForSQL2K8 context = NewContext())
            {
                Core.Tenant dbTenant = (from d in context.Tenants
                                        where d.Website == websiteUrl.AbsoluteUri
                                        select d).FirstOrDefault();
                if (dbTenant == null) { return null; }

                Tenant tenant = new Tenant();
                tenant.Id = dbTenant.Id;
                CopyFromEF4ToDomain(dbTenant, tenant);

                return tenant;
            }
        }

        /// <summary>
        /// Attempts to retrieve an <see cref="User"/> associated with a given identifier.
        /// </summary>
        /// <param name="id">Unique identifier of the <see cref="User"/> to be retrieved.</param>
        /// <returns>
        /// Returns an instance of the <see cref="User"/>, in case the entity can be retrieved from the database.
        /// Returns NULL, otherwise.
        /// </returns>
        public User GetUserById(Int64 id)
        {
            using (ConnectorForSQL2K8 db = NewContext())
            {
                Core.User dbUser = (from d in db.Users
                                    where d.Id == id
                                    select d).FirstOrDefault();
                if (dbUser == null) { return null; }

                var dbCredential = (from d in dbUser.Credentials
                                    where d.RevokedAt.HasValue == false
                                    orderby d.CreatedAt descending
                                    select d).FirstOrDefault();

                User result = TransformDbUserIntoDomainUser(dbUser, dbCredential);
                return result;

            }
        }

        /// <summary>
        /// Attempts to retrieve an <see cref="User"/> associated with a given email address.
        /// </summary>
        /// <param name="login">Login of the <see cref="User"/> to be retrieved.</param>
        /// <returns>
        /// Returns an instance of the <see cref="User"/>, in case the entity can be retrieved from the database.
        /// Returns NULL, otherwise.
        /// </returns>
        /// <remarks>
        /// In case more than one entity could be retrieved based on the provided <paramref name="login"/>, 
        /// because it does not represent a unique repository value, implementation will return only the
        /// first record found.
        /// </remarks>
        public User GetUserByCredentials(string login)
        {
            return GetUserByCredentials(login, null);
        }

        /// <summary>
        /// Attempts to retrieve an <see cref="User"/> associated with a given email address.
        /// </summary>
        /// <param name="login">Login of the <see cref="User"/> to be retrieved.</param>
        /// <param name="password">Password of the <see cref="User"/> to be retrieved.</param>
        /// <returns>
        /// Returns an instance of the <see cref="User"/>, in case the entity can be retrieved from the database.
        /// Returns NULL, otherwise.
        /// </returns>
        /// <remarks>
        /// In case more than one entity could be retrieved based on the provided <paramref name="login"/>, 
        /// because it does not represent a unique repository value, implementation will return only the
        /// first record found.
        /// 
        /// In case <paramref name="password"/> is provided, query to the database will be bust by both <paramref name="login"/>
        /// and <paramref name="password"/>.
        /// </remarks>
        public User GetUserByCredentials(string login, string password)
        {
            byte[] encryptedPassword = null;
            if (!string.IsNullOrWhiteSpace(password))
            {
                encryptedPassword = Cypher.Encrypt(password);
            }

            using (ConnectorForSQL2K8 context = NewContext())
            {
                ///
                /// Note: In spite of the fact that the database should not allow for more than one
                /// non-revoked <see cref="Credential"/> instance featuring the same login, the
                /// reality is that this sanity check is not being enforced by the database.
                /// This means that the situation below must ensure that only <paramref name="login"/>
                /// and <paramref name="password"/> match are considered.
                ///

                Core.Credential credential = (from d in context.Credentials
                                              where (d.Login == login &&
                                                     d.RevokedAt.HasValue == false &&
                                                     (string.IsNullOrEmpty(password) || d.Password == encryptedPassword))
                                              select d).FirstOrDefault();

                if (credential == null) { return null; }
                if (!credential.UserId.HasValue) { return null; }

                // At this point we know we have an active Credential record featuring the
                // provided login and password (if set). Furthermore, we have also verified
                // that the aforementioned Credential record is tied to an @User one.


                // Once we are certain, grab the User related to the Credential that was validated
                //
                Core.User user = (from d in context.Users
                                  where d.Id == credential.UserId.Value
                                  select d).FirstOrDefault();

                User result = TransformDbUserIntoDomainUser(user, credential);
                return result;
            }
        }

        /// <summary>
        /// Attempts to retrieve an <see cref="User"/> associated with a given email address.
        /// </summary>
        /// <param name="emailAddress">Email address of the <see cref="User"/> to be retrieved.</param>
        /// <returns>
        /// Returns an instance of the <see cref="User"/>, in case the entity can be retrieved from the database.
        /// Returns NULL, otherwise.
        /// </returns>
        public User GetUserByEmailAddress(string emailAddress)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                Core.User user = (from d in context.Users
                                  where d.EmailAddress == emailAddress
                                  select d).FirstOrDefault();


                Core.Credential credential = null;
                if (user != null)
                {
                    ///
                    /// Note: Only an active @Credential is considered, the one created
                    /// the latest taking precedence.
                    ///
                    credential = (from d in context.Credentials
                                  where d.UserId == user.Id &&
                                        d.RevokedAt.HasValue == false
                                  orderby d.CreatedAt descending
                                  select d).FirstOrDefault();
                }

                User result = TransformDbUserIntoDomainUser(user, credential);
                return result;
            }

        }

        /// <summary>
        /// Attempts to retrieve all <see cref="User"/> to be granted a certain level of access.
        /// </summary>
        /// <param name="role">Role to be granted by any enumerated user.</param>
        /// <returns>Returns all users that meet the enumeration criteria.</returns>
        public IEnumerable<User> GetUsersByRole(AccessRoles role)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                // Retrieve User records with the corresponding role
                //
                string parsedRole = role.ToString();
                Core.User[] dbUsers = (from userRoles in context.UserRoles
                                                                .Where(d => d.Role == parsedRole)
                                       join users in context.Users on userRoles.UserId equals users.Id

                                       select users).ToArray();
                List<User> results = new List<User>(dbUsers.Length);
                foreach (Core.User dbUser in dbUsers)
                {
                    Core.Credential dbCredential = (from d in dbUser.Credentials
                                                    where d.RevokedAt.HasValue == false
                                                    orderby d.CreatedAt descending
                                                    select d).FirstOrDefault();

                    User result = TransformDbUserIntoDomainUser(dbUser, dbCredential);
                    results.Add(result);
                }

                return results;
            }
        }


        /// <summary>
        /// Attempts to retrieve all <see cref="User"/> to be granted a given role and a certain access level.
        /// </summary>
        /// <param name="level">Level of access to be granted by an enumerated <see cref="User"/>.</param>
        /// <param name="role">Role to be granted by any enumerated user.</param>
        /// <returns>Returns all users that meet the enumeration criteria.</returns>
        public IEnumerable<User> GetUsersByRole(AccessLevels level, AccessRoles role)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                // Retrieve User records with the corresponding role
                //
                string parsedLevel = level.ToString();
                string parsedRole = role.ToString();
                Core.User[] dbUsers = (from userRoles in context.UserRoles
                                                                .Where(d => d.Role == parsedRole)
                                       join users in context.Users on userRoles.UserId equals users.Id
                                                                
                                       select users).Where(d => d.AccessLevel == parsedLevel).ToArray();
                List<User> results = new List<User>(dbUsers.Length);
                foreach (Core.User dbUser in dbUsers)
                {
                    Core.Credential dbCredential = (from d in dbUser.Credentials
                                                    where d.RevokedAt.HasValue == false
                                                    orderby d.CreatedAt descending
                                                    select d).FirstOrDefault();

                    User result = TransformDbUserIntoDomainUser(dbUser, dbCredential);
                    results.Add(result);
                }

                return results;
            }
        }

        /// <summary>
        /// Attempts to retrieve all <see cref="User"/> to be granted access to
        /// a website associated with an enumerated <see cref="Tenant"/>.
        /// </summary>
        /// <param name="tenantId">
        /// Unique identifier of the <see cref="Tenant"/> a user must be associated with
        /// in order to be retrieved.
        /// </param>
        /// <returns>Returns all users that meet the enumeration criteria.</returns>
        public IEnumerable<User> GetUsersByTenantId(Int64 tenantId)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                // Retrieve User records with the corresponding tenant
                //
                Core.User[] dbUsers = (from userTenants in context.UserTenants
                                                                  .Where(d => d.TenantId == tenantId)
                                       join users in context.Users on userTenants.UserId equals users.Id
                                       select users).ToArray();
                List<User> results = new List<User>(dbUsers.Length);
                foreach (Core.User dbUser in dbUsers)
                {
                    Core.Credential dbCredential = (from d in dbUser.Credentials
                                                    where d.RevokedAt.HasValue == false
                                                    orderby d.CreatedAt descending
                                                    select d).FirstOrDefault();

                    User result = TransformDbUserIntoDomainUser(dbUser, dbCredential);
                    results.Add(result);
                }

                return results;
            }

        }

        /// <summary>
        /// Attempts to retrieve all <see cref="User"/> to be granted a certain access level to
        /// a website associated with an enumerated <see cref="Tenant"/>.
        /// </summary>
        /// <param name="tenantId">
        /// Unique identifier of the <see cref="Tenant"/> a user must be associated with
        /// in order to be retrieved.
        /// </param>
        /// <param name="role">Role to be granted by any users that are to be retrieved.</param>
        /// <returns>Returns all users that meet the enumeration criteria.</returns>
        public IEnumerable<User> GetUsersByTenantIdAndRole(Int64 tenantId, AccessRoles role)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                // Retrieve User records with the corresponding role
                //
                string parsedRole = role.ToString();
                IQueryable<Core.UserRole> tenantRoles = (from userTenants in context.UserTenants
                                                                                    .Where(d => d.TenantId == tenantId)
                                                         join userRoles in context.UserRoles on userTenants.UserId equals userRoles.UserId
                                                         select userRoles).Where(d => d.Role == parsedRole);
                Core.User[] dbUsers = (from userRoles in tenantRoles
                                       join users in context.Users on userRoles.UserId equals users.Id
                                       select users).ToArray();
                List<User> results = new List<User>(dbUsers.Length);
                foreach (Core.User dbUser in dbUsers)
                {
                    Core.Credential dbCredential = (from d in dbUser.Credentials
                                                    where d.RevokedAt.HasValue == false
                                                    orderby d.CreatedAt descending
                                                    select d).FirstOrDefault();

                    User result = TransformDbUserIntoDomainUser(dbUser, dbCredential);
                    results.Add(result);
                }

                return results;
            }

        }

        /// <summary>
        /// Attempts to retrieve roles associated with a user.
        /// </summary>
        /// <param name="login">Login to be used in order to retrieve roles associated with a user.</param>
        /// <returns>Returns any associated roles.</returns>
        public IEnumerable<AccessRoles> GetRolesByCredentials(string login)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                List<AccessRoles> parsedRoles = new List<AccessRoles>();
                Core.Credential authorizedCredential = (from d in context.Credentials
                                                        where d.Login == login
                                                        select d).FirstOrDefault();
                if(authorizedCredential==null)
                {
                    return parsedRoles;
                }
                if(authorizedCredential.UserId==null)
                {
                    return parsedRoles;
                }

                long authorizedUserId = authorizedCredential.UserId.Value;
                string[] roleNames = (from d in context.UserRoles
                                      where d.UserId == authorizedUserId
                                      select d.Role).ToArray();


                if (roleNames == null || roleNames.Length == 0)
                {
                    return parsedRoles;
                }


                foreach (string roleName in roleNames)
                {
                    AccessRoles parsedRole = 0;
                    if (!Enum.TryParse(roleName, out parsedRole)) { continue; }
                    if (parsedRole == AccessRoles.None) { continue; }

                    parsedRoles.Add(parsedRole);
                }

                return parsedRoles;
            }

        }

        #endregion

        #region Public modifier methods

        /// <summary>
        /// Attempts to create and persist a <see cref="UserRole"/> association instance,
        /// based on an enumerated pair of <see cref="AccessRoles"/> and corresponding
        /// <see cref="User"/>.
        /// </summary>
        /// <param name="userId">Persistence identifier of the <see cref="User"/> to be granted its associated <see cref="AccessRoles"/>.</param>
        /// <param name="role">Role to be granted to the user.</param>
        /// <returns>Returns an instance of the newly created <see cref="UserRole"/> association instance.</returns>
        /// <remarks>
        /// In case the <see cref="UserRole"/> association instance already exists in the storage, this method
        /// will simply retrieve its state without attempting to change the storage in any way.
        /// </remarks>
        public UserRole AssociateUserWithRole(long userId, AccessRoles role)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                // Attempt to load an existing Role instance
                //
                string parsedRole = role.ToString();
                Core.UserRole dbUserRole = (from d in context.UserRoles
                                            where d.UserId == userId &&
                                                  d.Role == parsedRole
                                            select d).FirstOrDefault();
                if (dbUserRole == null)
                {
                    dbUserRole = new Core.UserRole
                    {
                        UserId = userId,
                        Role = role.ToString(),
                        CreatedAt = DateTime.Now
                    };

                    context.UserRoles.AddObject(dbUserRole);
                    context.SaveChanges();
                }

                UserRole result = new UserRole();
                result.UserId = dbUserRole.UserId;
                result.Role = role;
                result.CreatedAt = dbUserRole.CreatedAt;


                return result;
            }
        }


        /// <summary>
        /// Attempts to create and persist a <see cref="UserTenant"/> association instance,
        /// based on an enumerated pair of <see cref="Tenant"/> and corresponding
        /// <see cref="User"/>.
        /// </summary>
        /// <param name="userId">Persistence identifier of the <see cref="User"/> to be associated to a Website.</param>
        /// <param name="tenantId">Persistence identifier of the <see cref="Tenant"/> to be associated to a User.</param>
        /// <returns>Returns an instance of the newly created <see cref="UserTenant"/> association instance.</returns>
        /// <remarks>
        /// In case the <see cref="UserTenant"/> association instance already exists in the persistence storage,
        /// this method will simply retrieve its current state, without necessarily recording the instance
        /// being enumerated.
        /// </remarks>
        public UserTenant AssociateUserWithTenant(long userId, long tenantId)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                // Attempt to load an existing UserTenant instance
                //
                Core.UserTenant dbUserTenant = (from d in context.UserTenants
                                                where d.UserId == userId &&
                                                      d.TenantId == tenantId
                                                select d).FirstOrDefault();
                if (dbUserTenant == null)
                {
                    dbUserTenant = new Core.UserTenant
                                   {
                                       UserId = userId,
                                       TenantId = tenantId,
                                       CreatedAt = DateTime.Now
                                   };

                    context.UserTenants.AddObject(dbUserTenant);
                    context.SaveChanges();
                }

                UserTenant result = new UserTenant();
                result.UserId = dbUserTenant.UserId;
                result.TenantId = dbUserTenant.TenantId;
                result.CreatedAt = dbUserTenant.CreatedAt;


                return result;
            }
        }

        #endregion

        #region Role / Feature methods

        /// <summary>
        /// Attempts to retrieve the data state of a <see cref="UserRole"/> instance, based on the
        /// role association between an enumerated <paramref name="user"/> and an enumerated <paramref name="role"/>.
        /// </summary>
        /// <param name="user">Instance of the <see cref="User"/> that was ascribed a role.</param>
        /// <param name="role">Instance of the <see cref="Role"/> that has been ascribed to an enumerated user.</param>
        /// <returns>Returns the state of the <see cref="UserRole"/> instance based on the enumerated parameters.</returns>
        public UserRole GetUserRoleAssociation(User user, AccessRoles role)
        {
            if (user == null) { throw new ArgumentNullException("user"); }

            using (ConnectorForSQL2K8 context = NewContext())
            {
                string parsedRole = role.ToString();
                Core.UserRole dbUserRole = (from d in context.UserRoles
                                            where d.UserId == user.Id &&
                                                  d.Role == parsedRole
                                            select d).FirstOrDefault();
                if (dbUserRole == null) { return null; }

                UserRole result = new UserRole
                                  {
                                      UserId = user.Id,
                                      Role = role
                                  };
                return result;
            }

        }

        /// <summary>
        /// Associates an @AccessLevels, @AccessRoles, and @ControlledFeatures combination as permitted targets of any action.
        /// </summary>
        /// <param name="level">One of the available <see cref="AccessLevels"/> extracts to be associated.</param>
        /// <param name="role">One of the available <see cref="AccessRoles"/> extracts to be associated.</param>
        /// <param name="feature">One of the available <see cref="ControlledFeatures"/> extracts to be associated.</param>
        /// <returns>
        /// Returns an instance of the <see cref="RoleFeature"/> class that supposedly reflects the changes sent down to wherever it is being persisted.
        /// </returns>
        public RoleFeature AssociateRoleWithFeature(AccessLevels level, AccessRoles role, ControlledFeatures feature)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                string parsedLevel = level.ToString();
                string parsedRole = role.ToString();
                string parsedFeature = feature.ToString();
                Core.RoleFeature value = (from d in context.RoleFeatures
                                          where d.Level == parsedLevel &&
                                                d.Role == parsedRole &&
                                                d.Feature == parsedFeature
                                          select d).FirstOrDefault();
                if (value == null)
                {
                    value = new Core.RoleFeature
                            {
                                Level = parsedLevel,
                                Role = parsedRole,
                                Feature = parsedFeature,
                                CreatedAt = DateTime.Now
                            };
                    context.RoleFeatures.AddObject(value);
                    context.SaveChanges();
                }

                RoleFeature result = new RoleFeature
                                     {
                                         Level = level,
                                         Role = role,
                                         Feature = feature
                                     };
                result.CreatedAt = value.CreatedAt;

                return result;
            }

        }


        /// <summary>
        /// Removes the association between an @AccessLevels, @AccessRoles, and @ControlledFeatures combination as permitted targets of any action.
        /// </summary>
        /// <param name="level">One of the available <see cref="Models.Enumerators.AccessLevels"/> extracts to be associated.</param>
        /// <param name="role">One of the available <see cref="Models.Enumerators.AccessRoles"/> extracts to be associated.</param>
        /// <param name="feature">One of the available <see cref="Models.Enumerators.ControlledFeatures"/> extracts to be associated.</param>
        public void RemoveAssociationBetweenRoleAndFeature(AccessLevels level, AccessRoles role, ControlledFeatures feature)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                string parsedLevel = level.ToString();
                string parsedRole = role.ToString();
                string parsedFeature = feature.ToString();
                Core.RoleFeature value = (from d in context.RoleFeatures
                                          where d.Level == parsedLevel &&
                                                d.Role == parsedRole &&
                                                d.Feature == parsedFeature
                                          select d).FirstOrDefault();
                if (value != null)
                {
                    context.RoleFeatures.DeleteObject(value);
                }

                context.SaveChanges();
            }

        }

        /// <summary>
        /// Attempts to retrieve the data state of a <see cref="RoleFeature"/> instance, based on the
        /// permission pair association between an enumerated <paramref name="level"/>, an enumerated <paramref name="role"/>,
        /// and an enumerated <see cref="ControlledFeatures"/> flag.
        /// </summary>
        /// <param name="level">
        /// Instance of the <see cref="AccessLevels"/> enumerated flag which made up the permission pair.
        /// </param>
        /// <param name="role">
        /// Instance of the <see cref="AccessRoles"/> enumerated flag which made up the permission pair.
        /// </param>
        /// <param name="feature">
        /// Instance of the <see cref="ControlledFeatures"/> enumerated flag which made up the permission pair.
        /// </param>
        /// <returns>Returns the state of the <see cref="RoleFeature"/> instance based on the enumerated parameters.</returns>
        public RoleFeature GetRoleFeatureAssociation(AccessLevels level, AccessRoles role, ControlledFeatures feature)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                string parsedLevel = level.ToString();
                string parsedRole = role.ToString();
                string parsedFeature = feature.ToString();
                Core.RoleFeature dbRoleFeature = (from d in context.RoleFeatures
                                                  where d.Level == parsedLevel &&
                                                        d.Role == parsedRole &&
                                                        d.Feature == parsedFeature
                                                  select d).FirstOrDefault();
                if (dbRoleFeature == null) { return null; }

                RoleFeature result = new RoleFeature
                                     {
                                         Level = level,
                                         Role = role,
                                         Feature = feature
                                     };
                return result;
            }

        }

        /// <summary>
        /// Attempts to retrieve RoleFeature associations filtered based on the access flag.
        /// </summary>
        /// <param name="level">
        /// Instance of the <see cref="AccessLevels"/> enumerated flag which made up the permission pairs.
        /// </param>
        /// <returns>
        /// Returns RoleFeature associations matching the provided access level.
        /// </returns>
        public IEnumerable<RoleFeature> GetRoleFeaturesByAccessLevel(AccessLevels level)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                string parsedLevel = level.ToString();
                Core.RoleFeature[] dbRoleFeatures = (from d in context.RoleFeatures
                                                     where d.Level == parsedLevel
                                                     select d).ToArray();
                List<RoleFeature> result = new List<RoleFeature>(dbRoleFeatures.Length);
                foreach (Core.RoleFeature dbRoleFeature in dbRoleFeatures)
                {
                    AccessLevels storedLevel = 0;
                    if (!Enum.TryParse(dbRoleFeature.Level, out storedLevel)) { continue; }
                    AccessRoles parsedRole = 0;
                    if (!Enum.TryParse(dbRoleFeature.Role, out parsedRole)) { continue; }
                    ControlledFeatures parsedFeature = 0;
                    if (!Enum.TryParse(dbRoleFeature.Feature, out parsedFeature)) { continue; }

                    RoleFeature value = new RoleFeature
                                        {
                                            Level = storedLevel,
                                            Role = parsedRole,
                                            Feature = parsedFeature
                                        };
                    result.Add(value);
                }


                return result;
            }
        }

        #endregion


        #region Scaffolding

        /// <summary>
        /// Retrieves user access flagged as the one specified.
        /// </summary>
        /// <param name="level">Flag for which users are to be retrieved.</param>
        /// <returns>Users flagged for the access specified.</returns>
        public IEnumerable<User> GetUsers(AbstractSaaSTemplate.Domain.Models.Enumerators.AccessLevels level)
        {
            return GetUsers(0, level);
        }

        /// <summary>
        /// Retrieves user access flagged as the one specified.
        /// </summary>
        /// <param name="visibleToUserId">Current user identifier.</param>
        /// <param name="level">Flag for which users are to be retrieved.</param>
        /// <returns>Users flagged for the access specified.</returns>
        public IEnumerable<User> GetUsers(long visibleToUserId,
                                          Domain.Models.Enumerators.AccessLevels level)
        {
            using (ConnectorForSQL2K8 context = NewContext())
            {
                // Retrieve User@s based on their AccessLevels
                //
                string parsedLevel = level.ToString();
                Core.User[] databaseUsers=null;

                if (level == Domain.Models.Enumerators.AccessLevels.Distributor)
                {
                    databaseUsers = (from d in context.Users
                                     where d.AccessLevel == parsedLevel
                                     select d).ToArray();
                }
                else if (level == Domain.Models.Enumerators.AccessLevels.Tenant)
                {
                    long[] tenantIds = (from d in context.UserTenants
                                  where d.UserId == visibleToUserId
                                  select d.TenantId).ToArray();
                    databaseUsers = (from userTenants in context.UserTenants
                                                                .Where(d => tenantIds.Contains(d.TenantId))
                                   join users in context.Users on userTenants.UserId equals users.Id
                                   


                                          select users).Distinct().ToArray();
                }
                else
                {
                    // Remaining access levels follow association with m:n Account
                    //
                    long[] accountIds = (from d in context.UserAccounts
                                         where d.UserId == visibleToUserId
                                         select d.AccountId).ToArray();
                    databaseUsers = (from userAccounts in context.UserAccounts
                                                                 .Where(d => accountIds.Contains(d.AccountId))
                                     join users in context.Users on userAccounts.UserId equals users.Id
                                     
                                            select users).ToArray();
                }


                List<User> result = new List<User>(databaseUsers.Count());
                foreach (Core.User user in databaseUsers)
                {
                    // Now grab the User's last Credential, ignoring revoked instances,
                    // in order to construct part of the state of the Domain entity
                    //
                    Core.Credential databaseCredential=(from d in user.Credentials
                                                        where d.RevokedAt.HasValue == false
                                                        orderby d.CreatedAt descending
                                                        select d).FirstOrDefault();

                    User entity = TransformDbUserIntoDomainUser(user, databaseCredential);
                    result.Add(entity);
                }

                return result;

            }

        }

        /// <summary>
        /// Loads database structures from the database, transforming them first into a domain entity.
        /// 
        /// Please note that the nature of the membership subsystem as a whole, actually calls for a whole
        /// new type of entity to separate it all (ie: credentials are not part of the user entity).
        /// </summary>
        /// <param name="databaseUser">Instance of a User persisted to a database.</param>
        /// <param name="databaseCredential">Instance of a Credentials persisted to a database and associated to the user passed in as a parameter.</param>
        /// <returns>Instance of the entity whose data is stored by the user and credentials.</returns>
        private static User TransformDbUserIntoDomainUser(Core.User databaseUser,
                                                         Core.Credential databaseCredential)
        {
            if (databaseUser == null) { return null; }
            if (databaseCredential == null) { throw new ArgumentNullException("databaseCredential"); }



            // Setup the entity
            //
            User result = new User();
            CopyFromEF4ToDomain(databaseUser, result);
            String decrypted = Cypher.Decrypt(databaseCredential.Password);

            result.Id = databaseUser.Id;
            result.Culture = new CultureInfo(databaseUser.CultureName);
            result.Credentials = new Credentials(databaseCredential.Login, decrypted);

            AccessLevels parsedLevel = 0;
            if (Enum.TryParse(databaseUser.AccessLevel, out parsedLevel))
            {
                result.AccessLevel = parsedLevel;
            }


            return result;
        }

        #endregion
    }
}
