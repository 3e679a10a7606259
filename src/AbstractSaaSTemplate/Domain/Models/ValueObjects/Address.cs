namespace AbstractSaaSTemplate.Domain.Models.ValueObjects
{
    /// <summary>
    /// Postal address; CountryCode is the ISO 3166 alpha-3 code.
    /// </summary>
    public class Address : ValueObjectBase
    {
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string Line3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string CountryCode { get; set; }
        public string PostalCode { get; set; }
    }
}
