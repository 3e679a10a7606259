using System.Data.EntityClient;
using System.Data.Metadata.Edm;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core;

// The entity classes are mapped by their attributes rather than by their names: the domain has
// classes of the same names and shapes (Account, Tenant, UserTenant, UserAccount) in this very
// assembly, which name-based mapping would find ambiguous.
[assembly: EdmSchema]
[assembly: EdmRelationship("ConnectorForSQL2K8Model", "FK_Credentials_Users",
    "User", RelationshipMultiplicity.ZeroOrOne, typeof(User),
    "Credential", RelationshipMultiplicity.Many, typeof(Credential), true)]

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// Entity Framework 4 context over the SQL Server 2008 database. Its model is embedded as
    /// ConnectorForSQL2K8.csdl, .ssdl and .msl, so an entity connection string names it with
    /// <c>metadata=res://*/ConnectorForSQL2K8.csdl|res://*/ConnectorForSQL2K8.ssdl|res://*/ConnectorForSQL2K8.msl</c>.
    /// </summary>
    public class ConnectorForSQL2K8 : ObjectContext
    {
        #region Constants

        /// <summary>
        /// Name of the entity container, and of the connection string the parameterless
        /// constructor reads from the application configuration.
        /// </summary>
        private const string ContainerName = "ConnectorForSQL2K8";

        #endregion

        #region Ctors

        /// <summary>
        /// Initializes a new context with the connection string named ConnectorForSQL2K8 in the
        /// application configuration.
        /// </summary>
        public ConnectorForSQL2K8()
            : base("name=" + ContainerName, ContainerName)
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Initializes a new context over the given entity connection.
        /// </summary>
        /// <param name="connection">An entity connection whose metadata is this model.</param>
        public ConnectorForSQL2K8(EntityConnection connection)
            : base(connection, ContainerName)
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        #endregion

        #region Entity sets

        private ObjectSet<Account> accounts;
        private ObjectSet<User> users;
        private ObjectSet<Credential> credentials;
        private ObjectSet<Tenant> tenants;
        private ObjectSet<UserRole> userRoles;
        private ObjectSet<UserTenant> userTenants;
        private ObjectSet<UserAccount> userAccounts;
        private ObjectSet<RoleFeature> roleFeatures;
        private ObjectSet<Blob> blobs;
        private ObjectSet<Message> messages;
        private ObjectSet<Template> templates;
        private ObjectSet<Address> addresses;
        private ObjectSet<Phone> phones;
        private ObjectSet<InstanceSetup> instanceSetups;

        /// <summary>
        /// The Accounts table.
        /// </summary>
        public ObjectSet<Account> Accounts
        {
            get { return this.accounts ?? (this.accounts = this.CreateObjectSet<Account>("Accounts")); }
        }

        /// <summary>
        /// The Users table.
        /// </summary>
        public ObjectSet<User> Users
        {
            get { return this.users ?? (this.users = this.CreateObjectSet<User>("Users")); }
        }

        /// <summary>
        /// The Credentials table.
        /// </summary>
        public ObjectSet<Credential> Credentials
        {
            get { return this.credentials ?? (this.credentials = this.CreateObjectSet<Credential>("Credentials")); }
        }

        /// <summary>
        /// The Tenants table.
        /// </summary>
        public ObjectSet<Tenant> Tenants
        {
            get { return this.tenants ?? (this.tenants = this.CreateObjectSet<Tenant>("Tenants")); }
        }

        /// <summary>
        /// The UserRoles table.
        /// </summary>
        public ObjectSet<UserRole> UserRoles
        {
            get { return this.userRoles ?? (this.userRoles = this.CreateObjectSet<UserRole>("UserRoles")); }
        }

        /// <summary>
        /// The UserTenants table.
        /// </summary>
        public ObjectSet<UserTenant> UserTenants
        {
            get { return this.userTenants ?? (this.userTenants = this.CreateObjectSet<UserTenant>("UserTenants")); }
        }

        /// <summary>
        /// The UserAccounts table.
        /// </summary>
        public ObjectSet<UserAccount> UserAccounts
        {
            get { return this.userAccounts ?? (this.userAccounts = this.CreateObjectSet<UserAccount>("UserAccounts")); }
        }

        /// <summary>
        /// The RoleFeatures table.
        /// </summary>
        public ObjectSet<RoleFeature> RoleFeatures
        {
            get { return this.roleFeatures ?? (this.roleFeatures = this.CreateObjectSet<RoleFeature>("RoleFeatures")); }
        }

        /// <summary>
        /// The Blobs table.
        /// </summary>
        public ObjectSet<Blob> Blobs
        {
            get { return this.blobs ?? (this.blobs = this.CreateObjectSet<Blob>("Blobs")); }
        }

        /// <summary>
        /// The Messages table.
        /// </summary>
        public ObjectSet<Message> Messages
        {
            get { return this.messages ?? (this.messages = this.CreateObjectSet<Message>("Messages")); }
        }

        /// <summary>
        /// The Templates table.
        /// </summary>
        public ObjectSet<Template> Templates
        {
            get { return this.templates ?? (this.templates = this.CreateObjectSet<Template>("Templates")); }
        }

        /// <summary>
        /// The Addresses table.
        /// </summary>
        public ObjectSet<Address> Addresses
        {
            get { return this.addresses ?? (this.addresses = this.CreateObjectSet<Address>("Addresses")); }
        }

        /// <summary>
        /// The Phones table.
        /// </summary>
        public ObjectSet<Phone> Phones
        {
            get { return this.phones ?? (this.phones = this.CreateObjectSet<Phone>("Phones")); }
        }

        /// <summary>
        /// The InstanceSetups table.
        /// </summary>
        public ObjectSet<InstanceSetup> InstanceSetups
        {
            get { return this.instanceSetups ?? (this.instanceSetups = this.CreateObjectSet<InstanceSetup>("InstanceSetups")); }
        }

        #endregion
    }
}
