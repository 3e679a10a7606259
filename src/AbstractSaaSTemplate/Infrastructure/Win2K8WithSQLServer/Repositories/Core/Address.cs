/*
 * Maps one row of the Addresses entity set of ConnectorForSQL2K8 onto an Entity Framework entity
 * object, matched by its EdmEntityType attribute. Each property keeps a private field, and each
 * setter wraps the assignment in ReportPropertyChanging and ReportPropertyChanged so the context's
 * change tracker marks that column modified and SaveChanges writes it. Nothing here creates
 * values: callers fill Id, Type and CreatedAt before adding the row.
 */
using System;
using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// A billing ("B") or contact ("C") address of a tenant.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "Address")]
    public class Address : EntityObject
    {
        /// <summary>
        /// Entity key; the class never generates it, so callers assign a distinct value before
        /// adding the object to the context.
        /// </summary>
        private Guid id;
        /// <summary>
        /// Nullable, so an address can be stored with no tenant; it is a plain value with no
        /// navigation property, so reaching the tenant means querying Tenants by it.
        /// </summary>
        private long? tenantId;
        /// <summary>
        /// Mapped as non-nullable: saving with null fails, but any other string, not only B or C,
        /// is stored as given.
        /// </summary>
        private string type;
        private string line1;
        private string line2;
        private string line3;
        private string city;
        private string state;
        private string countryCode;
        private string postalCode;
        /// <summary>
        /// Mapped as non-nullable, and nothing here sets it, so it keeps the DateTime default
        /// unless the caller assigns it.
        /// </summary>
        private DateTime createdAt;

        /// <summary>
        /// Identifier of the row.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public Guid Id
        {
            get { return this.id; }
            // Entity Framework throws when the key of a tracked entity not in the Added state
            // changes, so assign Id before AddObject.
            set { this.ReportPropertyChanging("Id"); this.id = value; this.ReportPropertyChanged("Id"); }
        }

        /// <summary>
        /// Identifier of the tenant it belongs to.
        /// </summary>
        [EdmScalarProperty]
        public long? TenantId
        {
            get { return this.tenantId; }
            // The string passed to both report calls must equal the property name exactly, since
            // the tracker looks the property up by that name; a rename has to change all three.
            set { this.ReportPropertyChanging("TenantId"); this.tenantId = value; this.ReportPropertyChanged("TenantId"); }
        }

        /// <summary>
        /// <c>B</c> for billing, <c>C</c> for contact.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string Type
        {
            get { return this.type; }
            set { this.ReportPropertyChanging("Type"); this.type = value; this.ReportPropertyChanged("Type"); }
        }

        /// <summary>
        /// First address line.
        /// </summary>
        [EdmScalarProperty]
        public string Line1
        {
            get { return this.line1; }
            set { this.ReportPropertyChanging("Line1"); this.line1 = value; this.ReportPropertyChanged("Line1"); }
        }

        /// <summary>
        /// Second address line.
        /// </summary>
        [EdmScalarProperty]
        public string Line2
        {
            get { return this.line2; }
            set { this.ReportPropertyChanging("Line2"); this.line2 = value; this.ReportPropertyChanged("Line2"); }
        }

        /// <summary>
        /// Third address line.
        /// </summary>
        [EdmScalarProperty]
        public string Line3
        {
            get { return this.line3; }
            set { this.ReportPropertyChanging("Line3"); this.line3 = value; this.ReportPropertyChanged("Line3"); }
        }

        /// <summary>
        /// City.
        /// </summary>
        [EdmScalarProperty]
        public string City
        {
            get { return this.city; }
            set { this.ReportPropertyChanging("City"); this.city = value; this.ReportPropertyChanged("City"); }
        }

        /// <summary>
        /// State.
        /// </summary>
        [EdmScalarProperty]
        public string State
        {
            get { return this.state; }
            set { this.ReportPropertyChanging("State"); this.state = value; this.ReportPropertyChanged("State"); }
        }

        /// <summary>
        /// ISO 3166 alpha-3 country code.
        /// </summary>
        [EdmScalarProperty]
        public string CountryCode
        {
            get { return this.countryCode; }
            set { this.ReportPropertyChanging("CountryCode"); this.countryCode = value; this.ReportPropertyChanged("CountryCode"); }
        }

        /// <summary>
        /// Postal code.
        /// </summary>
        [EdmScalarProperty]
        public string PostalCode
        {
            get { return this.postalCode; }
            set { this.ReportPropertyChanging("PostalCode"); this.postalCode = value; this.ReportPropertyChanged("PostalCode"); }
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
