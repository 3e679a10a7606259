using System;
namespace AbstractSaaSTemplate.Domain.Models.Enumerators
{
    /// <summary>
    /// Represent an enumerator containing all features which are controlled in managed at the various levels provided by AccessLevels.
    /// This enumerator is marked with the FlagsAttribute for bitwise operations in order to simplify queries on the RoleFeature repository.
    /// </summary>
    [Flags()]
    public enum ControlledFeatures
    {
        /// <summary>
        /// Powers of two let one value hold several features, e.g. Dashboard | UsersManagement is
        /// 5.
        /// </summary>
        None = 0 << 0,
        Dashboard = 1 << 0,
        TenantsManagement = 1 << 1,
        UsersManagement = 1 << 2,
        /// <summary>
        /// A new feature needs the next unused bit, 1 &lt;&lt; 4, to stay combinable.
        /// </summary>
        RolesFeaturesManagement = 1 << 3
    }
}
