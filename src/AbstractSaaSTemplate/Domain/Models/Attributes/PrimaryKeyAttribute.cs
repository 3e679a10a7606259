using System;
namespace AbstractSaaSTemplate.Domain.Models.Attributes
{
    /// <summary>
    /// Represent an attribute that points to a given property as being a primary key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = true)]
    public sealed class PrimaryKeyAttribute : UniqueKeyAttribute
    {
        /// <summary>
        /// Derives from UniqueKeyAttribute, and several properties may carry it to form a composite
        /// key.
        /// </summary>
        public PrimaryKeyAttribute()
            : base()
        {
        }
    }
}
