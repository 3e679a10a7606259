using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// An account, the grouping that users below tenant level belong to.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "Account")]
    public class Account : EntityObject
    {
        private long id;
        private string name;
        private string displayName;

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
        /// Company name of the account.
        /// </summary>
        [EdmScalarProperty]
        public string Name
        {
            get { return this.name; }
            set { this.ReportPropertyChanging("Name"); this.name = value; this.ReportPropertyChanged("Name"); }
        }

        /// <summary>
        /// Name of the account shown to users.
        /// </summary>
        [EdmScalarProperty]
        public string DisplayName
        {
            get { return this.displayName; }
            set { this.ReportPropertyChanging("DisplayName"); this.displayName = value; this.ReportPropertyChanged("DisplayName"); }
        }
    }
}
