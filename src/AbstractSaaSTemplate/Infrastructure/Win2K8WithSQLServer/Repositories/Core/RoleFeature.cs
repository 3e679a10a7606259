using System;
using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// Grants a role a controlled feature at an access level, each stored by its enumeration name.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "RoleFeature")]
    public class RoleFeature : EntityObject
    {
        private string level;
        private string role;
        private string feature;
        private DateTime createdAt;

        /// <summary>
        /// Name of the <c>AccessLevels</c> value.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public string Level
        {
            get { return this.level; }
            set { this.ReportPropertyChanging("Level"); this.level = value; this.ReportPropertyChanged("Level"); }
        }

        /// <summary>
        /// Name of the <c>AccessRoles</c> value.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public string Role
        {
            get { return this.role; }
            set { this.ReportPropertyChanging("Role"); this.role = value; this.ReportPropertyChanged("Role"); }
        }

        /// <summary>
        /// Name of the <c>ControlledFeatures</c> value.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public string Feature
        {
            get { return this.feature; }
            set { this.ReportPropertyChanging("Feature"); this.feature = value; this.ReportPropertyChanged("Feature"); }
        }

        /// <summary>
        /// When the row was created.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public DateTime CreatedAt
        {
            get { return this.createdAt; }
            set { this.ReportPropertyChanging("CreatedAt"); this.createdAt = value; this.ReportPropertyChanged("CreatedAt"); }
        }
    }
}
