namespace AbstractSaaSTemplate.UI.Web.Models.Security
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Application.Mvc;
    using Domain.Models.Entities;
    using Domain.Models.Enumerators;

    /// <summary>
    /// The role access matrix of one access level: one checkbox per role and feature, named
    /// "Role-Feature" as the POST action of SecurityController reads them.
    /// </summary>
    public class ManageRolesAccessForm : ActionForm
    {
        private readonly HashSet<string> grantedFieldNames;

        /// <param name="grants">The role-feature grants of the access level.</param>
        /// <param name="features">The features available at the access level.</param>
        public ManageRolesAccessForm(IEnumerable<RoleFeature> grants, ControlledFeatures[] features)
        {
            // Every AccessRoles name but None, as the POST action walks them.
            Roles = Enum.GetNames(typeof(AccessRoles))
                .Where(name => name != AccessRoles.None.ToString())
                .ToArray();
            Features = features
                .Where(feature => feature != ControlledFeatures.None)
                .Select(feature => feature.ToString())
                .ToArray();
            grantedFieldNames = new HashSet<string>(
                grants.Select(grant => FieldName(grant.Role.ToString(), grant.Feature.ToString())));
        }

        /// <summary>The role names, one row of checkboxes each.</summary>
        public IEnumerable<string> Roles { get; private set; }

        /// <summary>The feature names, one column of checkboxes each.</summary>
        public IEnumerable<string> Features { get; private set; }

        /// <summary>The name of the checkbox for a role and a feature.</summary>
        public static string FieldName(string role, string feature)
        {
            return role + "-" + feature;
        }

        /// <summary>Whether the role holds the feature, i.e. its checkbox starts checked.</summary>
        public bool IsGranted(string role, string feature)
        {
            return grantedFieldNames.Contains(FieldName(role, feature));
        }
    }
}
