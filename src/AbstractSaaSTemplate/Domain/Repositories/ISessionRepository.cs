/*
 * Session storage contract exposing the active session plus insert-or-update and delete
 * operations.
 */
using AbstractSaaSTemplate.Domain.Models.Entities;
namespace AbstractSaaSTemplate.Domain.Repositories
{
    public interface ISessionRepository : IRepository
    {
        Session ActiveSession { get; }
        void AddOrUpdateSession(Session entity);
        void DeleteSession(Session entity);
    }
}
