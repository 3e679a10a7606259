using System;
using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// A login and encrypted password of a user; a password change revokes the active row and adds a new one.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "Credential")]
    public class Credential : EntityObject
    {
        private Guid id;
        private long? userId;
        private string login;
        private byte[] password;
        private DateTime createdAt;
        private DateTime? revokedAt;

        /// <summary>
        /// Identifier of the row.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public Guid Id
        {
            get { return this.id; }
            set { this.ReportPropertyChanging("Id"); this.id = value; this.ReportPropertyChanged("Id"); }
        }

        /// <summary>
        /// Identifier of the user the credential belongs to.
        /// </summary>
        [EdmScalarProperty]
        public long? UserId
        {
            get { return this.userId; }
            set { this.ReportPropertyChanging("UserId"); this.userId = value; this.ReportPropertyChanged("UserId"); }
        }

        /// <summary>
        /// Login.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string Login
        {
            get { return this.login; }
            set { this.ReportPropertyChanging("Login"); this.login = value; this.ReportPropertyChanged("Login"); }
        }

        /// <summary>
        /// Password, as the bytes <c>Cypher.Encrypt</c> gives.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public byte[] Password
        {
            get { return this.password; }
            set { this.ReportPropertyChanging("Password"); this.password = value; this.ReportPropertyChanged("Password"); }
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
        /// When the credential was revoked; null while it is active.
        /// </summary>
        [EdmScalarProperty]
        public DateTime? RevokedAt
        {
            get { return this.revokedAt; }
            set { this.ReportPropertyChanging("RevokedAt"); this.revokedAt = value; this.ReportPropertyChanged("RevokedAt"); }
        }
    }
}
