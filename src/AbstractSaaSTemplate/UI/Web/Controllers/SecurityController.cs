/*
 * Lets a user choose which roles may use which controlled features at the user's own access level.
 * The GET action loads the role-feature links stored for that level and the features the level
 * offers, and builds a ManageRolesAccessForm from both. The POST action validates the posted form.
 * It then walks every role and every available feature, and associates or removes each pair
 * depending on whether a field named after that pair was posted. Afterwards it redirects back to
 * the GET action. Both actions carry FeatureAuthorizationAttribute for the RolesFeaturesManagement
 * feature at Distributor level.
 */
namespace AbstractSaaSTemplate.UI.Web.Controllers
{
    using System;
    using System.Linq;
    using System.Web.Mvc;
    using Application.Mvc;
    using Domain.Models.Entities;
    using Domain.Repositories;
    using Domain.Services;
    using UI.Web.Helpers;
    using UI.Web.Models.Security;

    public sealed class SecurityController : ApplicationController
    {
        /// <summary>
        /// There is no parameterless constructor, so whatever builds controllers must supply both
        /// collaborators.
        /// </summary>
        public SecurityController(IMembershipService serviceForMemberships, IMembershipRepository repositoryForMemberships)
        {
            ServiceForMemberships = serviceForMemberships;
            RepositoryForMemberships = repositoryForMemberships;
        }

        public IMembershipService ServiceForMemberships { get; private set; }

        public IMembershipRepository RepositoryForMemberships { get; private set; }

        public ActionResult Index()
        {
            return Result();
        }

        [Filters.Actions.Security.FeatureAuthorizationAttribute(
            Domain.Models.Enumerators.AccessLevels.Distributor,
            Domain.Models.Enumerators.ControlledFeatures.RolesFeaturesManagement,
            true)]
        [HttpGet]
        public ActionResult ManageRolesAccess()
        {
            var user = ServiceForMemberships.ActiveUser;
            // Links are loaded for the active user's own access level, so the page shows only that
            // level's settings.
            var models = RepositoryForMemberships.GetRoleFeaturesByAccessLevel(user.AccessLevel);
            // Only the Feature of each level entry is kept, giving the list of features the form
            // offers.
            var availableFeatures = ServiceForMemberships
                .GetAllFeaturesForLevel(user.AccessLevel)
                .Select(d => d.Feature)
                .ToArray();
            var form = new ManageRolesAccessForm(models, availableFeatures);
            return Result(form);
        }

        [Filters.Actions.Security.FeatureAuthorizationAttribute(
            Domain.Models.Enumerators.AccessLevels.Distributor,
            Domain.Models.Enumerators.ControlledFeatures.RolesFeaturesManagement)]
        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult ManageRolesAccess(FormCollection input)
        {
            // Thrown explicitly so a null form gives ArgumentNullException here instead of failing
            // later at input.AllKeys.
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (this.ModelState.IsValid)
            {
                // Runs only when binding left no errors; any errors it adds make the next check
                // fail and the posted input is shown again.
                TryValidateModel(input);
            }

            if (this.ModelState.IsValid)
            {
                var user = ServiceForMemberships.ActiveUser;
                // As on the page, only the features available at the active user's level are set.
                var availableFeatures = ServiceForMemberships
                    .GetAllFeaturesForLevel(user.AccessLevel)
                    .Select(d => d.Feature)
                    .ToArray();
                // Every role and available feature is walked, not just the posted keys, so a
                // checkbox that is missing from the post counts as unchecked.
                var roleNames = Enum.GetNames(typeof(Domain.Models.Enumerators.AccessRoles));
                foreach (var roleName in roleNames)
                {
                    var roleEntry = Domain.Models.Enumerators.AccessRoles.None;
                    if (!Enum.TryParse(roleName, out roleEntry))
                    {
                        continue;
                    }

                    // The None role is skipped, so no association is set or removed for it here.
                    if (roleEntry == Domain.Models.Enumerators.AccessRoles.None)
                    {
                        continue;
                    }

                    var featureNames = Enum.GetNames(typeof(Domain.Models.Enumerators.ControlledFeatures));
                    foreach (var featureName in featureNames)
                    {
                        var feature = Domain.Models.Enumerators.ControlledFeatures.None;
                        if (!Enum.TryParse(featureName, out feature))
                        {
                            continue;
                        }

                        // Features outside the user's level are skipped, so extra posted keys for
                        // such features change nothing.
                        if (feature == Domain.Models.Enumerators.ControlledFeatures.None || !availableFeatures.Contains(feature))
                        {
                            continue;
                        }

                        // Role and feature names are joined by a hyphen, so role X and feature Y
                        // look for the key "X-Y".
                        var fieldName = roleName + "-" + featureName;
                        // The mere presence of the key counts as checked; the posted value is not
                        // read.
                        if (input.AllKeys.Contains(fieldName))
                        {
                            RepositoryForMemberships.AssociateRoleWithFeature(
                                user.AccessLevel,
                                roleEntry,
                                feature);

                            continue;
                        }

                        // A missing key means unchecked, so the pair is removed; with N roles and
                        // M available features, each post makes N×M repository calls.
                        RepositoryForMemberships.RemoveAssociationBetweenRoleAndFeature(
                            user.AccessLevel,
                            roleEntry,
                            feature);
                            }
                        }
                
                // Redirecting after a successful post means a browser refresh reloads the page
                // rather than resubmitting the form.
                return RedirectToAction("ManageRolesAccess");
            }

            return Result(input);
        }
    }
}
