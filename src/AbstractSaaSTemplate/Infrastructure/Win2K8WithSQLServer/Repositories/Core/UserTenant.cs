/*
 * Maps a user-to-tenant link row for the Entity Framework object context: UserId and TenantId
 * together are the key, so a user has at most one row per tenant, and CreatedAt records when the
 * link was made.
 */
using System;
using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// Links a user to a tenant.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "UserTenant")]
    public class UserTenant : EntityObject
    {
        private long userId;
        private long tenantId;
        /// <summary>
        /// An unset value is DateTime.MinValue, and that value would be saved as it stands, since
        /// the property is not nullable.
        /// </summary>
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
        /// Identifier of the tenant.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public long TenantId
        {
            get { return this.tenantId; }
            // Both report calls fire on each assignment, even of an equal value, and must name the
            // property itself so the context can mark that member as modified.
            set { this.ReportPropertyChanging("TenantId"); this.tenantId = value; this.ReportPropertyChanged("TenantId"); }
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
