/*
 * Storage contract for customers' join requests: create, list, fetch or delete by id, and find one
 * by sender and room.
 */
using Jaltevel.WebAPI.Data.Entities;

namespace Jaltevel.WebAPI.Business.Interfaces
{
    public interface IRequestRepository
    {
        Task CreateAsync(Request request);
        Task<List<Request>> GetAsync();
        Task<Request> GetByIdAsync(string id);
        Task<Request> FindRequestAsync(string customerId, string roomId);
        Task RemoveAsync(string id);
    }
}
