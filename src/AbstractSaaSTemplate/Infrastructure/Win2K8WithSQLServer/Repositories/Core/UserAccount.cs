/*
 * Maps a user-to-account link row for the Entity Framework object context: UserId and AccountId
 * together form the entity key, so one pair is one link, and each setter reports its change so the
 * context tracks it.
 */
using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// Links a user to an account.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "UserAccount")]
    public class UserAccount : EntityObject
    {
        private long userId;
        private long accountId;

        /// <summary>
        /// Identifier of the user.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public long UserId
        {
            get { return this.userId; }
            // The name passed to ReportPropertyChanging and ReportPropertyChanged must equal the
            // property's own name, because the context finds the member by that name.
            set { this.ReportPropertyChanging("UserId"); this.userId = value; this.ReportPropertyChanged("UserId"); }
        }

        /// <summary>
        /// Identifier of the account.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public long AccountId
        {
            get { return this.accountId; }
            set { this.ReportPropertyChanging("AccountId"); this.accountId = value; this.ReportPropertyChanged("AccountId"); }
        }
    }
}
