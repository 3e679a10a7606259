/*
 * Contract for handing a single message entity over for sending.
 */
using AbstractSaaSTemplate.Domain.Models.Entities;
namespace AbstractSaaSTemplate.Domain.Repositories
{
    public interface IMessagingRepository : IRepository
    {
        void SendMessage(Message entry);
    }
}
