using System;
using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// A tenant; its addresses, phone and setup are rows of their own, keyed by its id.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "Tenant")]
    public class Tenant : EntityObject
    {
        private long id;
        private string key;
        private string companyName;
        private string displayName;
        private string website;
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
        /// Key that names the tenant in host names and paths.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string Key
        {
            get { return this.key; }
            set { this.ReportPropertyChanging("Key"); this.key = value; this.ReportPropertyChanged("Key"); }
        }

        /// <summary>
        /// Company name of the tenant.
        /// </summary>
        [EdmScalarProperty]
        public string CompanyName
        {
            get { return this.companyName; }
            set { this.ReportPropertyChanging("CompanyName"); this.companyName = value; this.ReportPropertyChanged("CompanyName"); }
        }

        /// <summary>
        /// Name of the tenant shown to users.
        /// </summary>
        [EdmScalarProperty]
        public string DisplayName
        {
            get { return this.displayName; }
            set { this.ReportPropertyChanging("DisplayName"); this.displayName = value; this.ReportPropertyChanged("DisplayName"); }
        }

        /// <summary>
        /// Absolute address of the tenant's website.
        /// </summary>
        [EdmScalarProperty]
        public string Website
        {
            get { return this.website; }
            set { this.ReportPropertyChanging("Website"); this.website = value; this.ReportPropertyChanged("Website"); }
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
