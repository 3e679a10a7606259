/*
 * Phone number kept as three strings; each new Tenant starts with an empty one.
 */
namespace AbstractSaaSTemplate.Domain.Models.ValueObjects
{
    public class PhoneNumber : ValueObjectBase
    {
        public string AreaCode { get; set; }
        public string Number { get; set; }
        public string Extension { get; set; }
    }
}
