/*
 * Keeps tenants in a static in-memory table obtained from InMemoryRepositoryHelper, so every
 * instance of this repository reads and writes the same rows. Construction stores the membership
 * repository and seeds two sample tenants. AddOrUpdateTenant matches incoming tenants by Id, keeps
 * Key unique without regard to case, assigns new Ids and copies the data into the stored row. The
 * lookup methods query the same table and return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AbstractSaaSTemplate.Domain.Exceptions;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Infrastructure.Mocks.Repositories.Core;

using Ninject;

namespace AbstractSaaSTemplate.Infrastructure.Mocks.Repositories
{
    public sealed class TenancyRepository : ITenancyRepository
    {
        public TenancyRepository(IMembershipRepository repositoryForMemberships)
        {
            RepositoryForMemberships = repositoryForMemberships;

            // Seeding runs on every construction while the shared table holds fewer than two rows,
            // so the first repository created fills it and later ones skip this.
            if (TenantsTable.Count < 2)
            {
                // Inicializar a tabela de empresas
                TenantsTable.Add(
                    new Tenant()
                    {
                        Id = 1,
                        Key = "tenant-alpha",
                        CompanyName = "Tenant Alpha Ltda.",
                        DisplayName = "Alpha",
                        Culture = System.Globalization.CultureInfo.GetCultureInfo("pt-BR"),
                        InstanceSetup = new InstanceInfo()
                        {
                            LayoutName = "Default",
                            ThemeName = "Default"
                        }
                    });

                TenantsTable.Add(
                    new Tenant()
                    {
                        Id = 2,
                        Key = "tenant-beta",
                        CompanyName = "Tenant Beta Ltda.",
                        DisplayName = "Beta",
                        Culture = System.Globalization.CultureInfo.GetCultureInfo("en-US"),
                        InstanceSetup = new InstanceInfo()
                        {
                            LayoutName = "Default",
                            ThemeName = "Default"
                        }
                    });
            }
        }

        private IMembershipRepository _repositoryForMemberships;
        public IMembershipRepository RepositoryForMemberships
        {
            get { return _repositoryForMemberships; }
            private set { _repositoryForMemberships = value; }
        }

        public IEnumerable<Tenant> Tenants
        {
            // ToArray returns a snapshot, so callers enumerating it cannot add or remove rows in
            // the shared table.
            get { return TenantsTable.ToArray(); }
        }

        /// <summary>
        /// Static, so the table is shared by all instances rather than owned by one.
        /// </summary>
        private static IList<Tenant> TenantsTable
        {
            get
            {
                return InMemoryRepositoryHelper.GetTable<Tenant>();
            }
        }

        public void AddOrUpdateTenant(Tenant entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            else
            {
                // Matching is by Id only; an entity whose Id is not in the table is treated as
                // new, whatever its Id.
                var targetEntity = TenantsTable
                    .Where(d => d.Id == entity.Id)
                    .FirstOrDefault();

                // The Key property is found by reflection so that the duplicate-key exception can
                // name the offending property.
                var uniqueKeyProperty = entity.GetType().GetProperty("Key");

                // This key comparison ignores case, like GetTenantByKey.
                if (targetEntity == null &&
                    Tenants.Any(d => String.Compare(d.Key, entity.Key, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    throw new AttemptToPersistEntityWithDuplicatedUniqueKeyException(uniqueKeyProperty);
                }

                if (targetEntity != null)
                {
                    // On update, a key may be kept by its own row but not taken from a different
                    // row; changing tenant 2's key to "TENANT-ALPHA" throws because tenant 1
                    // already holds it.
                    var otherEntityWithUniqueKey = Tenants
                        .Where(d => String.Compare(d.Key, entity.Key, StringComparison.OrdinalIgnoreCase) == 0)
                        .FirstOrDefault();

                    if (otherEntityWithUniqueKey != null &&
                        otherEntityWithUniqueKey.Id != targetEntity.Id)
                    {
                        throw new AttemptToPersistEntityWithDuplicatedUniqueKeyException(uniqueKeyProperty);
                    }
                }

                if (targetEntity == null)
                {
                    // Inserir um registro como novo
                    targetEntity = new Tenant();
                    TenantsTable.Add(targetEntity);
                    // The new row is added before Max runs, so Max also sees the blank row; with
                    // stored Ids 1 and 2 the new tenant gets 3.
                    long newId = 0;
                    if (TenantsTable.Count != 0)
                    {
                        newId = TenantsTable.Max(d => d.Id);
                    }
                    targetEntity.Id = newId + 1;
                    targetEntity.Key = entity.Key;
                }

                // Copiar os dados
                InMemoryRepositoryHelper.CopyDataAcrossEntity<Tenant>(entity, targetEntity);

                // Writing the Id back lets a caller that inserted a tenant read its assigned Id
                // from the same object.
                entity.Id = targetEntity.Id;
            }
        }

        /// <summary>
        /// Returns null when no tenant has this Id.
        /// </summary>
        public Tenant GetTenantById(long id)
        {
            var result = TenantsTable
                .Where(d => d.Id == id)
                .FirstOrDefault();

            return result;
        }

        /// <summary>
        /// The key comparison ignores case, so "Tenant-Alpha" finds "tenant-alpha"; returns null
        /// when none matches.
        /// </summary>
        public Tenant GetTenantByKey(string key)
        {
            var result = TenantsTable
                .Where(d => String.Compare(d.Key, key, StringComparison.OrdinalIgnoreCase) == 0)
                .FirstOrDefault();

            return result;
        }
    }
}
