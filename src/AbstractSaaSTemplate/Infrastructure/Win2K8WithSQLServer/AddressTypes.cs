/*
 * Single-letter codes that mark an address as billing or contact.
 */
namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer
{
    public static class AddressTypes
    {
        public const string Billing = "B";
        public const string Contact = "C";
    }
}
