using System.Web.Configuration;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
namespace AbstractSaaSTemplate.Domain.Services
{
    /// <summary>
    /// Defines a contract for services of type MembershipService.
    /// </summary>
    public interface IMembershipService : IService
    {
        /// <summary>
        /// Minimum length for passwords used in ChangeCredentials.
        /// </summary>
        int MinPasswordLength { get; }
        User ActiveUser { get; }
        string GenerateNewPassword();
        /// <summary>
        /// Checks credentials without starting a session, unlike LogOn.
        /// </summary>
        bool CheckCredentials(string login, string password);
        /// <summary>
        /// Process user logon action.
        /// </summary>
        bool LogOn(string login, string password, bool rememberMe);
        void LogOut();
        /// <summary>
        /// Needs the old password as well as the new one; returns false when the change is refused.
        /// </summary>
        bool ChangeCredentials(string login, string oldPassword, string newPassword);
        void ChangeCulture(string login, string newCultureName);
        /// <summary>
        /// Access depends on the level as well as the role and feature.
        /// </summary>
        bool HasRoleAccessToFeature(AccessLevels accessLevel, AccessRoles role, ControlledFeatures feature);
        /// <summary>
        /// Determines whether the currently logged in user is in the supplied role.
        /// </summary>
        bool IsActiveUserInRole(AccessRoles role);
    }
}
