using System;
using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// A message template found by its key, optionally scoped to a tenant; its custom data is stored as XML.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "Template")]
    public class Template : EntityObject
    {
        private long id;
        private string key;
        private long? tenantId;
        private string customData;
        private DateTime createdAt;

        /// <summary>
        /// Identity given by the database.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public long Id
        {
            get { return this.id; }
            set { this.ReportPropertyChanging("Id"); this.id = value; this.ReportPropertyChanged("Id"); }
        }

        /// <summary>
        /// Key the template is found by.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string Key
        {
            get { return this.key; }
            set { this.ReportPropertyChanging("Key"); this.key = value; this.ReportPropertyChanged("Key"); }
        }

        /// <summary>
        /// Identifier of the tenant; null for a template shared by every tenant.
        /// </summary>
        [EdmScalarProperty]
        public long? TenantId
        {
            get { return this.tenantId; }
            set { this.ReportPropertyChanging("TenantId"); this.tenantId = value; this.ReportPropertyChanged("TenantId"); }
        }

        /// <summary>
        /// Custom data, as XML.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string CustomData
        {
            get { return this.customData; }
            set { this.ReportPropertyChanging("CustomData"); this.customData = value; this.ReportPropertyChanged("CustomData"); }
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
