/*
 * Property attribute derived from ReadOnlyAttribute, so reflection lookups for ReadOnlyAttribute
 * also return properties marked with it.
 */
using System;

namespace AbstractSaaSTemplate.Domain.Models.Attributes
{
    [AttributeUsage(System.AttributeTargets.Property, Inherited = true, AllowMultiple = true)]
    public class UniqueKeyAttribute :
        ReadOnlyAttribute
    {
        public UniqueKeyAttribute()
            : base()
        {
        }
    }
}
