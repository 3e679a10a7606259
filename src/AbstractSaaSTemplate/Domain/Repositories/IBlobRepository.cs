/*
 * Blob storage contract that saves a blob by insert-or-update and fetches one by its Guid id.
 */
using System;
using AbstractSaaSTemplate.Domain.Models.Entities;
namespace AbstractSaaSTemplate.Domain.Repositories
{
    public interface IBlobRepository : IRepository
    {
        void AddOrUpdateBlob(Blob entity);
        Blob GetBlobById(Guid id);
    }
}
