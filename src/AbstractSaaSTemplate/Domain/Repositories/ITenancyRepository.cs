/*
 * Tenant storage contract offering insert-or-update, lookup by numeric id or by string key, and a
 * Tenants sequence.
 */
using System.Collections.Generic;
using AbstractSaaSTemplate.Domain.Models.Entities;
namespace AbstractSaaSTemplate.Domain.Repositories
{
    public interface ITenancyRepository : IRepository
    {
        void AddOrUpdateTenant(Tenant entity);
        Tenant GetTenantById(long id);
        Tenant GetTenantByKey(string key);
        IEnumerable<Tenant> Tenants { get; }
    }
}
