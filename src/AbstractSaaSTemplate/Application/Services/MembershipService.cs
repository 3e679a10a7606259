#region Using Directives

using System;
using System.Globalization;
using System.Security.Cryptography;

using AbstractSaaSTemplate.Application.Configuration;
using AbstractSaaSTemplate.Application.Localization;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Domain.Services;

using BRIMEBEX.Framework.Configuration;

#endregion

namespace AbstractSaaSTemplate.Application.Services
{
    /// <summary>
    /// Represents an implementation of serivce for membership handling
    /// </summary>
    public sealed class MembershipService : IMembershipService
    {
        #region Constructor and backing fields

        /// <summary>
        /// Initializes a new instance and configures the service
        /// </summary>
        /// <param name="repositoryForMembership">The repository for membership records</param>
        /// <param name="repositoryForSessions">The repository for sessions</param>
        public MembershipService(IMembershipRepository repositoryForMembership, ISessionRepository repositoryForSessions
            )
        {
            RepositoryForMembership = repositoryForMembership;
            RepositoryForSessions = repositoryForSessions;
        }

        /// <summary>
        /// Gets the repository for membership records
        /// </summary>
        public IMembershipRepository RepositoryForMembership { get; private set; }

        /// <summary>
        /// Gets the repository for sessions
        /// </summary>
        public ISessionRepository RepositoryForSessions { get; private set; }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the minimum length that a password must have
        /// </summary>
        public int MinPasswordLength
        {
            get
            {
                var setting = Configurator.GetConfigurationByKey<string>(ConfigurationKeys.MinPasswordLength);
                var minPasswordLength = 0;

                if (!int.TryParse(setting, out minPasswordLength))
                {
                    return 6;
                }

                return minPasswordLength;
            }
        }

        /// <summary>
        /// Gets the active user associated to the active session
        /// </summary>
        public User ActiveUser
        {
            get
            {
                var activeSession = RepositoryForSessions.ActiveSession;

                if (activeSession == null)
                {
                    return null;
                }

                return RepositoryForMembership.GetUserByCredentials(activeSession.OwnerLogin);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Generates a new password
        /// </summary>
        /// <returns>A new password</returns>
        public string GenerateNewPassword()
        {
            var randomBytes = new byte[12];
            using (var generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(randomBytes);
            }

            return Convert.ToBase64String(randomBytes);
        }

        /// <summary>
        /// Checks if the credentials provided are valid
        /// </summary>
        /// <param name="login">The login</param>
        /// <param name="password">The password</param>
        /// <returns>True, if the credentials are right, otherwise false</returns>
        public bool CheckCredentials(string login, string password)
        {
            if (string.IsNullOrWhiteSpace(login))
            {
                throw new ArgumentNullException("login");
            }

            if (string.IsNullOrWhiteSpace(password))
            {
                throw new ArgumentNullException("password");
            }

            var user = RepositoryForMembership.GetUserByCredentials(login, password);

            if (user == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Authenticates a user using the credentials provided
        /// </summary>
        /// <param name="login">The login</param>
        /// <param name="password">The password</param>
        /// <param name="rememberMe">true, to specify the cookie should be persistent and maintain the user logged in
        /// the next time a browser is opened, or false, to maintain the user logged in until the browser is closed</param>
        /// <returns>True, if the credentials are right, otherwise false and the log in process will not proceed</returns>
        public bool LogOn(string login, string password, bool rememberMe)
        {
            if (!CheckCredentials(login, password))
            {
                return false;
            }

            var user = RepositoryForMembership.GetUserByCredentials(login);

            // Create the session and update the repository with its state
            Session session = new Session
            {
                OwnerLogin = login,
                Culture = user.Culture,
                IsPersistent = rememberMe
            };

            RepositoryForSessions.AddOrUpdateSession(session);

            return true;
        }

        /// <summary>
        /// Ends the ongoing session of the current user, closing its login
        /// context
        /// </summary>
        public void LogOut()
        {
            var currentSession = RepositoryForSessions.ActiveSession;

            if (currentSession != null)
            {
                RepositoryForSessions.DeleteSession(currentSession);
            }
        }

        /// <summary>
        /// Changes the credentials of the user identified by the
        /// login provided if the old password is right
        /// </summary>
        /// <param name="login">The login of the user</param>
        /// <param name="oldPassword">The old password of the user</param>
        /// <param name="newPassword">The new password of the user</param>
        /// <returns>True, if the password change was allowed, otherwise false</returns>
        public bool ChangeCredentials(string login, string oldPassword, string newPassword)
        {
            if (string.IsNullOrWhiteSpace(login))
            {
                throw new ArgumentNullException("login");
            }

            if (string.IsNullOrEmpty(oldPassword))
            {
                throw new ArgumentException("Value cannot be null or empty.", "oldPassword");
            }

            if (string.IsNullOrEmpty(newPassword))
            {
                throw new ArgumentException("Value cannot be null or empty.", "newPassword");
            }

            // Check credentials
            var user = RepositoryForMembership.GetUserByCredentials(login, oldPassword);

            // Verify if the credentials are valid
            if (user == null)
            {
                return false;
            }

            // Apply changes
            user.Credentials.SetPassword(newPassword);
            RepositoryForMembership.AddOrUpdateUser(user);

            return true;
        }

        /// <summary>
        /// Changes the culture associated with the specified login in
        /// the persistence layer
        /// </summary>
        /// <param name="login">The login of the user</param>
        /// <param name="newCultureName">New culture</param>
        public void ChangeCulture(string login, string newCultureName)
        {
            // Verify if the culture identifier is known
            CultureInfo newCulture = null;

            try
            {
                newCulture = new CultureInfo(newCultureName);
            }
            catch (ArgumentException exception)
            {
                throw new ArgumentOutOfRangeException(Messages.TheCultureDefinedIsInvalid, exception);
            }

            //
            // Update user
            //

            if (newCulture == null)
            {
                return;
            }

            User user = null;

            // If the login is null or empty, we are changing the culture for the non-logged user
            if (!string.IsNullOrWhiteSpace(login))
            {
                user = RepositoryForMembership.GetUserByCredentials(login);
            }

            if (user != null)
            {
                user.Culture = newCulture;
                RepositoryForMembership.AddOrUpdateUser(user);
            }

            //
            // Update the current session with new culture
            //

            var session = RepositoryForSessions.ActiveSession;

            if (session == null)
            {
                return;
            }

            // If we found the user and the session belongs to another login, we leave the session untouched
            if (user != null && string.Compare(session.OwnerLogin, user.Credentials.Login, false, newCulture) != 0)
            {
                return;
            }

            session.Culture = newCulture;
            RepositoryForSessions.AddOrUpdateSession(session);
        }

        /// <summary>
        /// Checks if a given role has access to a controlled feature when the
        /// access level requested is given
        /// </summary>
        /// <param name="accessLevel">The access level</param>
        /// <param name="role">The role to be evaluated</param>
        /// <param name="feature">The feature on which the verification will occurr</param>
        /// <returns>True, if the role has access, otherwise false</returns>
        public bool HasRoleAccessToFeature(AccessLevels accessLevel, AccessRoles role, ControlledFeatures feature)
        {
            var accessLevelNames = Enum.GetNames(typeof(AccessLevels));

            foreach (var accessLevelName in accessLevelNames)
            {
                AccessLevels levelToBeEvaluated = 0;

                // Take the name of the access level and the TryParse method will 
                // replace the levelToBeEvaluated variable with the one parsed
                if (!Enum.TryParse<AccessLevels>(accessLevelName, out levelToBeEvaluated))
                {
                    continue;
                }

                // We will not check the "none" access level
                if (levelToBeEvaluated == AccessLevels.None)
                {
                    continue;
                }

                // Check if the access is allowed
                var association = RepositoryForMembership.GetRoleFeatureAssociation(levelToBeEvaluated, role, feature);

                if (association != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check if the active user has a given role
        /// </summary>
        /// <param name="role">The role to check</param>
        /// <returns>True, if the user has such a role, otherwise false</returns>
        public bool IsActiveUserInRole(AccessRoles role)
        {
            return RepositoryForMembership.GetUserRoleAssociation(ActiveUser, role) != null;
        }

        #endregion
    }
}
