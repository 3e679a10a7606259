/*
 * Three values: no direction set, EF4 to domain, or domain to EF4.
 */
namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer
{
    internal enum ReplicationDirection
    {
	    NotSet,
	    EF4ToDomain,
	    DomainToEF4,
    }
}
