/*
 * Maps one row of the Phones entity set onto an Entity Framework entity object holding a tenant's
 * phone as separate area code, number and extension strings. Each setter brackets the assignment
 * with change reports so the context knows which columns were modified when SaveChanges runs.
 */
using System;
using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// The contact phone of a tenant.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "Phone")]
    public class Phone : EntityObject
    {
        private Guid id;
        /// <summary>
        /// Plain nullable key value linking the phone to a tenant; with no navigation property, the
        /// tenant is read from Tenants by this value.
        /// </summary>
        private long? tenantId;
        /// <summary>
        /// All three parts are nullable strings kept apart, so formatting the full number, and
        /// deciding what a missing extension means, happens outside this class.
        /// </summary>
        private string areaCode;
        private string number;
        private string extension;
        /// <summary>
        /// Only Id and CreatedAt are mapped non-nullable; CreatedAt is never assigned here, so
        /// callers set it.
        /// </summary>
        private DateTime createdAt;

        /// <summary>
        /// Identifier of the row.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public Guid Id
        {
            get { return this.id; }
            // Key changes on a tracked entity not in the Added state make Entity Framework throw,
            // so set Id before adding.
            set { this.ReportPropertyChanging("Id"); this.id = value; this.ReportPropertyChanged("Id"); }
        }

        /// <summary>
        /// Identifier of the tenant it belongs to.
        /// </summary>
        [EdmScalarProperty]
        public long? TenantId
        {
            get { return this.tenantId; }
            set { this.ReportPropertyChanging("TenantId"); this.tenantId = value; this.ReportPropertyChanged("TenantId"); }
        }

        /// <summary>
        /// Area code.
        /// </summary>
        [EdmScalarProperty]
        public string AreaCode
        {
            get { return this.areaCode; }
            set { this.ReportPropertyChanging("AreaCode"); this.areaCode = value; this.ReportPropertyChanged("AreaCode"); }
        }

        /// <summary>
        /// Number.
        /// </summary>
        [EdmScalarProperty]
        public string Number
        {
            get { return this.number; }
            set { this.ReportPropertyChanging("Number"); this.number = value; this.ReportPropertyChanged("Number"); }
        }

        /// <summary>
        /// Extension.
        /// </summary>
        [EdmScalarProperty]
        public string Extension
        {
            get { return this.extension; }
            set { this.ReportPropertyChanging("Extension"); this.extension = value; this.ReportPropertyChanged("Extension"); }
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
