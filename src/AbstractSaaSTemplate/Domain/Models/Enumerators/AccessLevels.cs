using System;
namespace AbstractSaaSTemplate.Domain.Models.Enumerators
{
    /// <summary>
    /// Represent an enumerator containing all possible levels within the application.
    /// This enumerator is marked with the FlagsAttribute for bitwise operations in order to simplify queries on the RoleFeature repository.
    /// </summary>
    [Flags()]
    public enum AccessLevels
    {
        /// <summary>
        /// None is zero, so testing (value &amp; None) never matches; compare with None directly.
        /// </summary>
        None = 0 << 0,
        Distributor = 1 << 0,
        Tenant = 1 << 1,
        /// <summary>
        /// Each level takes one bit, so Tenant | Account is 6.
        /// </summary>
        Account = 1 << 2
    }
}
