using System.Globalization;
using AbstractSaaSTemplate.Domain.Models.Attributes;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
namespace AbstractSaaSTemplate.Domain.Models.Entities
{
    public class Tenant : PersistentEntityBase
    {
        /// <summary>
        /// A new tenant starts with empty addresses and phone, ready to be filled in.
        /// </summary>
        public Tenant()
            : base()
        {
            this.BillingAddress = new Address();
            this.ContactAddress = new Address();
            this.ContactPhone = new PhoneNumber();
        }

        /// <summary>
        /// Assigned by the repository when the tenant is first stored, and never copied over.
        /// </summary>
        [PrimaryKey()]
        public long Id { get; set; }
        /// <summary>
        /// Names the tenant in host names and paths; set when the tenant is created and never
        /// copied over afterwards.
        /// </summary>
        [UniqueKey()]
        public string Key { get; set; }
        public string CompanyName { get; set; }
        public string DisplayName { get; set; }
        public string Website { get; set; }
        public CultureInfo Culture { get; set; }
        public InstanceInfo InstanceSetup { get; set; }
        public Address BillingAddress { get; set; }
        public Address ContactAddress { get; set; }
        public PhoneNumber ContactPhone { get; set; }
    }
}
