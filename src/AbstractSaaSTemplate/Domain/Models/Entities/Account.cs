using AbstractSaaSTemplate.Domain.Models.Attributes;
namespace AbstractSaaSTemplate.Domain.Models.Entities
{
    /// <summary>
    /// A customer account; Name is the company name and DisplayName the name shown to users.
    /// </summary>
    public class Account : PersistentEntityBase
    {
        [PrimaryKey()]
        public long Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
    }
}
