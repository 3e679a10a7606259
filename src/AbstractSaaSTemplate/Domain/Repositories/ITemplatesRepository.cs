/*
 * Template storage contract with untyped and typed save overloads. Lookups by key take a
 * custom-data type argument, return the base Template, and can be narrowed to one tenant by id.
 */
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
namespace AbstractSaaSTemplate.Domain.Repositories
{
    public interface ITemplatesRepository : IRepository
    {
        void AddOrUpdateTemplate(Template entity);
        void AddOrUpdateTemplate<TCustomData>(Template<TCustomData> entity) where TCustomData : MessageCustomData;
        Template GetTemplateByKey<TCustomData>(string key) where TCustomData : MessageCustomData;
        Template GetTemplateByKey<TCustomData>(long tenantId, string key) where TCustomData : MessageCustomData;
    }
}
