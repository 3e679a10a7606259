using System;
using System.Globalization;
using System.Reflection;

namespace AbstractSaaSTemplate.Domain.Exceptions
{
    /// <summary>
    /// Raised when an entity is stored with a unique key value another stored entity already holds.
    /// </summary>
    [Serializable]
    public class AttemptToPersistEntityWithDuplicatedUniqueKeyException : ApplicationException
    {
        public AttemptToPersistEntityWithDuplicatedUniqueKeyException(PropertyInfo uniqueKeyProperty)
            : base(string.Format(
                CultureInfo.InvariantCulture,
                "Another {0} already holds this value of the unique key {1}.",
                uniqueKeyProperty.ReflectedType.Name,
                uniqueKeyProperty.Name))
        {
        }
    }
}
