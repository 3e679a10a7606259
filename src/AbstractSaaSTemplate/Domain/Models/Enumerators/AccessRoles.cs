using System;
namespace AbstractSaaSTemplate.Domain.Models.Enumerators
{
    /// <summary>
    /// Represent an enumerator containing all possible roles within the application.
    /// This enumerator is marked with the FlagsAttribute for bitwise operations in order to simplify queries on the RoleFeature repository.
    /// </summary>
    [Flags()]
    public enum AccessRoles
    {
        /// <summary>
        /// Operator uses bit 7, so Administrator | Operator is 129.
        /// </summary>
        None = 0 << 0,
        Administrator = 1 << 0,
        /// <summary>
        /// Role of the staff administrator that the install wizard creates.
        /// </summary>
        StaffAdmin = 1 << 1,
        Operator = 1 << 7
    }
}
