/*
 * Limits MVC controllers or actions to a signed-in user whose access level falls inside a
 * configured level mask and who holds at least one role granting access to any configured feature.
 * The membership service is obtained once in the constructor and then asked, on each
 * authorization, for the active user, role membership and per-feature grants. AuthorizeCore checks
 * the level first, then walks every role, passing each role the user holds to
 * HasRoleAccessToAnyFeature, which walks every feature in the mask.
 */
namespace AbstractSaaSTemplate.UI.Web.Filters.Actions.Security
{
    #region .: Using Directives :.

    using System;
    using System.Web;
    using System.Web.Mvc;
    using Domain.Models.Entities;
    using Domain.Models.Enumerators;
    using Domain.Services;

    #endregion

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class FeatureAuthorizationAttribute : AuthorizeAttribute
    {
        #region .: Constructors :.

        public FeatureAuthorizationAttribute(AccessLevels levels, ControlledFeatures features)
            : this(levels, features, false) { }

        public FeatureAuthorizationAttribute(AccessLevels levels, ControlledFeatures features, Boolean landingAction)
        {
            ServiceForMemberships = this.GetServiceFor<IMembershipService>();

            Levels = levels;
            Features = features;

            LandingAction = landingAction;
        }

        #endregion

        #region .: Properties :.

        public IMembershipService ServiceForMemberships { get; private set; }
        public AccessLevels Levels { get; private set; }
        public ControlledFeatures Features { get; private set; }
        public Boolean LandingAction { get; private set; }

        #endregion

        #region .: Authorize Core Method :.

        protected override Boolean AuthorizeCore(HttpContextBase httpContext)
        {
            if (httpContext == null)
            {
                throw new ArgumentNullException("httpContext");
            }
            // Anonymous requests are refused before the membership service is asked anything.
            if (!httpContext.User.Identity.IsAuthenticated)
            {
                return false;
            }
            if (ServiceForMemberships.ActiveUser == null)
            {
                return false;
            }
            User activeUser = ServiceForMemberships.ActiveUser;
            // Every flag of the user's level must lie within Levels: a level with any bit outside
            // the mask gives a smaller intersection and fails.
            if ((activeUser.AccessLevel & Levels) != activeUser.AccessLevel)
            {
                return false;
            }
            // Roles are read by name, so each enum member is tried; the first role the user holds
            // that grants any requested feature authorizes, and None is never counted.
            foreach (String roleName in Enum.GetNames(typeof(AccessRoles)))
            {
                AccessRoles role = new AccessRoles();
                if (!Enum.TryParse(roleName, out role))
                {
                    continue;
                }
                if (role == AccessRoles.None)
                {
                    continue;
                }
                if (!ServiceForMemberships.IsActiveUserInRole(role))
                {
                    continue;
                }
                if (HasRoleAccessToAnyFeature(role, Features))
                {
                    return true;
                }
            }
            return false;
        }

        private Boolean HasRoleAccessToAnyFeature(AccessRoles role, ControlledFeatures features)
        {
            User activeUser = ServiceForMemberships.ActiveUser;
            foreach (String featureName in Enum.GetNames(typeof(ControlledFeatures)))
            {
                ControlledFeatures feature = new ControlledFeatures();
                if (!Enum.TryParse(featureName, out feature))
                {
                    continue;
                }
                // Only features whose bits all lie inside the requested mask are checked against
                // the role.
                if ((features & feature) != feature)
                {
                    continue;
                }
                // Access is decided per access level, role and feature by the membership service.
                if (ServiceForMemberships.HasRoleAccessToFeature(activeUser.AccessLevel, role, feature))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
