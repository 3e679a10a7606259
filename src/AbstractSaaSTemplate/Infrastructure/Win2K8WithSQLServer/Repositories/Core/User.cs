using System;
using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// A user; its login and password are kept apart, as <see cref="Credential"/> rows.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "User")]
    public class User : EntityObject
    {
        private long id;
        private string firstName;
        private string lastName;
        private string emailAddress;
        private string cultureName;
        private string accessLevel;
        private bool isDisabled;
        private DateTime? activatedAt;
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
        /// First name.
        /// </summary>
        [EdmScalarProperty]
        public string FirstName
        {
            get { return this.firstName; }
            set { this.ReportPropertyChanging("FirstName"); this.firstName = value; this.ReportPropertyChanged("FirstName"); }
        }

        /// <summary>
        /// Last name.
        /// </summary>
        [EdmScalarProperty]
        public string LastName
        {
            get { return this.lastName; }
            set { this.ReportPropertyChanging("LastName"); this.lastName = value; this.ReportPropertyChanged("LastName"); }
        }

        /// <summary>
        /// E-mail address.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string EmailAddress
        {
            get { return this.emailAddress; }
            set { this.ReportPropertyChanging("EmailAddress"); this.emailAddress = value; this.ReportPropertyChanged("EmailAddress"); }
        }

        /// <summary>
        /// Name of the user's culture, such as <c>pt-BR</c>.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string CultureName
        {
            get { return this.cultureName; }
            set { this.ReportPropertyChanging("CultureName"); this.cultureName = value; this.ReportPropertyChanged("CultureName"); }
        }

        /// <summary>
        /// Name of the user's <c>AccessLevels</c> value.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string AccessLevel
        {
            get { return this.accessLevel; }
            set { this.ReportPropertyChanging("AccessLevel"); this.accessLevel = value; this.ReportPropertyChanged("AccessLevel"); }
        }

        /// <summary>
        /// Whether the user is disabled.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public bool IsDisabled
        {
            get { return this.isDisabled; }
            set { this.ReportPropertyChanging("IsDisabled"); this.isDisabled = value; this.ReportPropertyChanged("IsDisabled"); }
        }

        /// <summary>
        /// When the user was activated.
        /// </summary>
        [EdmScalarProperty]
        public DateTime? ActivatedAt
        {
            get { return this.activatedAt; }
            set { this.ReportPropertyChanging("ActivatedAt"); this.activatedAt = value; this.ReportPropertyChanged("ActivatedAt"); }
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

        /// <summary>
        /// Every credential row of the user, revoked ones included; loaded on first use.
        /// </summary>
        [EdmRelationshipNavigationProperty("ConnectorForSQL2K8Model", "FK_Credentials_Users", "Credential")]
        public EntityCollection<Credential> Credentials
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager
                    .GetRelatedCollection<Credential>("ConnectorForSQL2K8Model.FK_Credentials_Users", "Credential");
            }
        }
    }
}
