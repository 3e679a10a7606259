using System;
using System.Data; 
using System.Linq;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories
{
    /// <summary>
    /// Service layer implementation to interface with repository for templates
    /// </summary>
    public sealed class TemplatesRepository : SQLServerConnectedRepositoryBase, ITemplatesRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatesRepository" /> class.
        /// </summary>
        /// <param name="loaderForConnectionString">The loader for connection string.</param>
        public TemplatesRepository(Func<string> loaderForConnectionString)
            : base(loaderForConnectionString)
        { 
        }

        /// <summary>
        /// Adds or updates a template under a current tenant scope 
        /// </summary>
        /// <param name="entity">
        /// The entity implementing desired template
        /// </param>
        /// <remarks>
        /// If entity with key exists, it will be updated
        /// </remarks>
        public void AddOrUpdateTemplate(Template entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            using (var db = NewContext())
            {
                // The lookup is by key only, with no tenant filter here, so which tenant's row
                // matches depends on how the context is scoped.
                var destination = db.Templates.Where(d => d.Key == entity.Key).FirstOrDefault();
                if (destination == null)
                {
                    // A new row gets its key here, and CopyFromDomainToEF4 fills in the other
                    // fields. An existing row keeps its key and has its other fields overwritten.
                    destination = new Core.Template();
                    destination.Key = entity.Key;
                    db.Templates.AddObject(destination);
                }

                CopyFromDomainToEF4(entity, destination);  
                // Custom data is stored as XML without a type name; readers must supply the type
                // through the generic argument when reading it back.
                destination.CustomData = entity.CustomData.ToXml();

                db.SaveChanges();
            } 
        }

        /// <summary>
        /// Adds or updates a template under a current tenant scope
        /// </summary>
        /// <typeparam name="TCustomData">Type of custom data for the template</typeparam>
        /// <param name="entity">
        /// The entity implementing desired template
        /// </param>
        /// <remarks>
        /// If entity with key exists, it will be updated
        /// </remarks>
        public void AddOrUpdateTemplate<TCustomData>(Template<TCustomData> entity) 
            where TCustomData : MessageCustomData
        {
            // The generic overload only forwards to the non-generic one, so both store templates
            // the same way.
            AddOrUpdateTemplate((Template)entity);
        }

        /// <summary>
        /// Gets template by the given key under a current tenant scope 
        /// </summary>
        /// <typeparam name="TCustomData">Type of custom data for the template</typeparam>
        /// <param name="key">Unique key for template</param>
        /// <returns>Template singleton (if found)</returns>
        public Template GetTemplateByKey<TCustomData>(string key) where TCustomData : MessageCustomData
        {
            using (var db = NewContext())
            {
                // Like the save, this looks up by key alone. The overload below filters by tenant
                // explicitly.
                var result = db.Templates.Where(d => d.Key == key)
                    .FirstOrDefault();

                if (result == null)
                {
                    return null;
                }

                var entity = new Template<TCustomData>();
                entity.Key = result.Key;
                CopyFromEF4ToDomain<Core.Template, Template>(result, entity);
                // The XML is deserialized as TCustomData, so the caller must request the same
                // custom data type that was saved under this key.
                entity.CustomData = result.CustomData.FromXml<TCustomData>();
                return entity;
            }
        }

        /// <summary>
        /// Gets template by the given key under a tenant scope indicated by tenant id parameter
        /// </summary>
        /// <typeparam name="TCustomData">Type of custom data for the template</typeparam>
        /// <param name="tenantId">Identifier of tenant the template belongs to</param>
        /// <param name="key">Unique key for template</param>
        /// <returns>Template singleton (if found)</returns>
        public Template GetTemplateByKey<TCustomData>(long tenantId,  string key) where TCustomData : MessageCustomData
        {
            using (var db = NewContext())
            {
                // Both the tenant id and the key must match, so a key used by another tenant is
                // never returned from here.
                var result = db.Templates.Where(d => d.TenantId == tenantId && d.Key == key)
                    .FirstOrDefault();

                if (result == null)
                {
                    return null;
                }

                var entity = new Template<TCustomData>();
                entity.Key = result.Key;
                CopyFromEF4ToDomain<Core.Template, Template>(result, entity);
                entity.CustomData = result.CustomData.FromXml<TCustomData>();
                return entity;
            }
        }
    }
}
