using AbstractSaaSTemplate.Domain.Models.Attributes;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
namespace AbstractSaaSTemplate.Domain.Models.Entities
{
    /// <summary>
    /// A message template found by its key, and optionally scoped to one tenant;
    /// Template&lt;TCustomData&gt; gives typed access to its custom data.
    /// </summary>
    public class Template : PersistentEntityBase
    {
        public Template()
            : base()
        {
        }

        /// <summary>
        /// Set when the template is created and never copied over afterwards.
        /// </summary>
        [UniqueKey()]
        public string Key { get; set; }
        /// <summary>
        /// Null for a template shared by every tenant.
        /// </summary>
        public long? TenantId { get; set; }
        public MessageCustomData CustomData { get; set; }
    }
}
