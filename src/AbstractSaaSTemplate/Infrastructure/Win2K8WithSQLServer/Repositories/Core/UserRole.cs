using System;
using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// Grants a role, stored by its <c>AccessRoles</c> name, to a user.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "UserRole")]
    public class UserRole : EntityObject
    {
        private long userId;
        private string role;
        private DateTime createdAt;

        /// <summary>
        /// Identifier of the user.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public long UserId
        {
            get { return this.userId; }
            set { this.ReportPropertyChanging("UserId"); this.userId = value; this.ReportPropertyChanged("UserId"); }
        }

        /// <summary>
        /// Name of the granted <c>AccessRoles</c> value.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public string Role
        {
            get { return this.role; }
            set { this.ReportPropertyChanging("Role"); this.role = value; this.ReportPropertyChanged("Role"); }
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
