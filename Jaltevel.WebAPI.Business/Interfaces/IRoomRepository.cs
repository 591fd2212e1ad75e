/*
 * Storage contract for chat rooms: create and read rooms, list those one support user created, add
 * or remove members, and append messages in place.
 */
using Jaltevel.WebAPI.Data.Entities;
using Jaltevel.WebAPI.Data.HelperModels;

namespace Jaltevel.WebAPI.Business.Interfaces
{
    public interface IRoomRepository
    {
        Task CreateAsync(Room room);
        Task<List<Room>> GetAsync();
        Task<Room> GetByIdAsync(string id);
        Task<List<Room>> GetRoomsWhichSupportCreated(string supportId);
        Task AddCustomerToRoom(Room room, string customerId);
        Task LeaveChatRoom(Room room, CustomerDTO customer);
        Task AddMessageToRoom(Room room, Message message);
    }
}
