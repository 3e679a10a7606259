/*
 * Builds a process-wide map from each ControlledFeatures flag to a ControlledFeatureInfo by
 * reflecting over ApplicationController-derived types and reading FeatureAuthorizationAttribute on
 * the classes and their public methods. The map is filled lazily on first use, under a lock. Each
 * of the three extension methods first ensures it is filled. They then return all entries, only
 * those whose levels cover a given access level, or only those that one of the user's roles may
 * also reach according to the membership service. The service argument is used only as the
 * extension target; when it is null, each method returns null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AbstractSaaSTemplate.Domain.Services;
using AbstractSaaSTemplate.UI.Web.Helpers;
using AbstractSaaSTemplate.Application.Mvc;
using AbstractSaaSTemplate.UI.Web.Filters.Actions.Security;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
using System.Reflection;
using System.Collections.Concurrent;

namespace AbstractSaaSTemplate.UI.Web.Helpers
{
    public static class IMembershipServiceFeaturesExtensions
    {
        /// <summary>
        /// Keyed by single feature flags; written only inside InitializeDefinitions under a lock on
        /// this dictionary, and read by the public methods after it is filled.
        /// </summary>
        private static readonly IDictionary<ControlledFeatures, ControlledFeatureInfo> accessDefinitions =
                new Dictionary<ControlledFeatures, ControlledFeatureInfo>();

        /// <summary>
        /// Set once the cache is filled, so that no caller reads it while it is being filled.
        /// </summary>
        private static volatile bool definitionsInitialized;

        public static IEnumerable<ControlledFeatureInfo> GetAllFeatures(this IMembershipService serviceForMemberships)
        {
            if (serviceForMemberships == null)
            {
                return null;
            }

            InitializeDefinitions();

            return accessDefinitions.Values;
        }

        public static IEnumerable<ControlledFeatureInfo> GetAllFeaturesForLevel(this IMembershipService serviceForMemberships,
            AccessLevels level)
        {
            if (serviceForMemberships == null)
            {
                return null;
            }

            InitializeDefinitions();

            var result = new List<ControlledFeatureInfo>();

            foreach (var kvp in accessDefinitions)
            {
                // A feature is kept only when its Levels contain every bit of level: with Levels
                // A|B, level A matches but A|C does not.
                if ((kvp.Value.Levels & level) != level)
                {
                    continue;
                }

                result.Add(kvp.Value);
            }

            return result;
        }

        public static IEnumerable<ControlledFeatureInfo> GetAllFeaturesForUser(this IMembershipService serviceForMemberships,
            IMembershipRepository repositoryForMemberships, User user)
        {
            if (serviceForMemberships == null)
            {
                return null;
            }

            if (repositoryForMemberships == null)
            {
                throw new ArgumentNullException("repositoryForMemberships");
            }

            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            InitializeDefinitions();

            var result = new List<ControlledFeatureInfo>();

            foreach (var kvp in accessDefinitions)
            {
                // Same covering test against the user's own access level, applied before any role
                // is checked.
                if ((kvp.Value.Levels & user.AccessLevel) != user.AccessLevel)
                {
                    continue;
                }

                // Roles are looked up by the user's login; the first role the service grants
                // access to adds the feature, and the break keeps each feature in the list at most
                // once.
                var roles = repositoryForMemberships.GetRolesByCredentials(user.Credentials.Login);

                foreach (var role in roles)
                {
                    var hasAccess = serviceForMemberships.HasRoleAccessToFeature(user.AccessLevel, role, kvp.Key);

                    if (!hasAccess)
                    {
                        continue;
                    }

                    result.Add(kvp.Value);

                    break;
                }
            }

            return result;
        }

        private static void InitializeDefinitions()
        {
            // Fast path without the lock, once the cache is complete; the check is repeated inside
            // the lock, so only the first caller scans.
            if (definitionsInitialized)
            {
                return;
            }

            lock (accessDefinitions)
            {
                if (definitionsInitialized)
                {
                    return;
                }

                // Only types in this helper's own assembly are scanned, and IsAssignableFrom also
                // accepts ApplicationController itself.
                var executeAssembly = Assembly.GetExecutingAssembly();
                var controllerParentType = typeof(ApplicationController);

                var controllerTypes = (from t in executeAssembly.GetTypes()
                                       where controllerParentType.IsAssignableFrom(t)
                                       select t).ToArray();

                var featureAttributeType = typeof(FeatureAuthorizationAttribute);

                foreach (var ctype in controllerTypes)
                {
                    // Every occurrence of "Controller" is removed from the type name, so
                    // InstallController becomes Install.
                    var controllerName = ctype.Name.Replace("Controller", string.Empty);
                    // Inherited attributes count, and only the first one found is used; a
                    // class-level attribute is registered with an empty action name and never as a
                    // landing route.
                    var attributes = ctype.GetCustomAttributes(featureAttributeType, true);

                    if (attributes.Length != 0)
                    {
                        var attribute = attributes.FirstOrDefault() as FeatureAuthorizationAttribute;

                        if (attribute != null)
                        {
                            AddOrUpdateFeature(attribute.Features, attribute.Levels, controllerName, String.Empty, false);
                        }
                    }

                    // GetMethods returns public methods, inherited ones included, so an attributed
                    // base-class action is registered under each derived controller's name.
                    var methods = ctype.GetMethods();

                    foreach (var method in methods)
                    {
                        attributes = method.GetCustomAttributes(featureAttributeType, true);

                        if (attributes.Length == 0)
                        {
                            continue;
                        }

                        var attribute = attributes.FirstOrDefault() as FeatureAuthorizationAttribute;

                        if (attribute == null)
                        {
                            continue;
                        }

                        AddOrUpdateFeature(attribute.Features, attribute.Levels, controllerName, method.Name, attribute.LandingAction);
                    }
                }

                // Set last, after every type is scanned, so readers taking the fast path never see
                // a partly filled map.
                definitionsInitialized = true;
            }
        }

        private static void AddOrUpdateFeature(ControlledFeatures features, AccessLevels levelsToRelate,
            string controllerName, string actionName, bool isLandingRoute)
        {
            // A combined ControlledFeatures value is split by walking every enum name and keeping
            // the members whose bits are all set in features; None is skipped.
            var featureNames = Enum.GetNames(typeof(ControlledFeatures));

            foreach (var name in featureNames)
            {
                var parsedEnum = default(ControlledFeatures);

                if (!Enum.TryParse(name, out parsedEnum))
                {
                    continue;
                }

                if (parsedEnum == ControlledFeatures.None)
                {
                    continue;
                }

                if ((parsedEnum & features) != parsedEnum)
                {
                    continue;
                }

                // The first registration fixes the route; later ones only widen Levels with OR,
                // and only a landing action replaces controller and action. For example, a feature
                // declared on class Install with level L1 and on method Run with LandingAction and
                // L2 ends with Levels L1|L2 and route Install/Run.
                if (!accessDefinitions.ContainsKey(parsedEnum))
                {
                    var controlledFeature = new ControlledFeatureInfo(parsedEnum, levelsToRelate, controllerName, actionName);
                    accessDefinitions.Add(parsedEnum, controlledFeature);
                }

                var featureToUpdate = accessDefinitions[parsedEnum];

                featureToUpdate.Levels = featureToUpdate.Levels | levelsToRelate;

                if (isLandingRoute)
                {
                    featureToUpdate.ControllerName = controllerName;
                    featureToUpdate.ActionName = actionName;
                }
            }
        }
    }
}
