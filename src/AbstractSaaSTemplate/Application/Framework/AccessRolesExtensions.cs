using AbstractSaaSTemplate.Domain.Models.Enumerators;
using AbstractSaaSTemplate.Application.Localization;

namespace AbstractSaaSTemplate.Application.Framework
{
    /// <summary>
    /// Represents the roles access extensions class.
    /// </summary>
    public static class AccessRolesExtensions
    {
        /// <summary>
        /// shows a friendly text message.
        /// </summary>
        /// <param name="roles">Parameter representing the roles of user in the application.</param>
        /// <returns>Returns a friendly message string.</returns>
        public static string ToFriendlyMessage(this Domain.Models.Enumerators.AccessRoles roles)
        {
            switch (roles)
            {
                // Labels come from the Expressions resources, so they follow the current UI
                // culture.
                case Domain.Models.Enumerators.AccessRoles.Administrator:
                    return Expressions.Administrator;
                case Domain.Models.Enumerators.AccessRoles.Operator:
                    return Expressions.Operator;
                // Any role without its own case, including values added to AccessRoles later,
                // falls through here and gets an empty label rather than an exception, so callers
                // must handle a blank string.
                default:
                    return string.Empty;
            }
        }        
    }
}
