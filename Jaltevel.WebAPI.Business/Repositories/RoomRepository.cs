/*
 * Room storage: a creator filter plus three in-place array updates on the inherited collection.
 * Each update matches the stored room by Id only, so the passed Room supplies just its Id and the
 * object itself is not changed.
 */
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Data;
using Jaltevel.WebAPI.Data.Entities;
using Jaltevel.WebAPI.Data.HelperModels;
using MongoDB.Driver;

namespace Jaltevel.WebAPI.Business.Repositories
{
    public class RoomRepository : MongoRepository<Room>, IRoomRepository
    {
        public RoomRepository(IMongoDBContext context) : base(context)
        {
        }

        public Task<List<Room>> GetRoomsWhichSupportCreated(string supportId) =>
            Collection.Find(x => x.CreatedBy == supportId).ToListAsync();

        /// <summary>
        /// Appends a member stamped with the current UTC time; Push does not deduplicate, so two
        /// calls for one customer add two entries.
        /// </summary>
        public Task AddCustomerToRoom(Room room, string customerId) =>
            Collection.UpdateOneAsync(x => x.Id == room.Id, Builders<Room>.Update.Push(x => x.Customers,
                new CustomerDTO { CustomerId = customerId, DateOfEnteringRoom = DateTime.UtcNow }));

        /// <summary>
        /// Pulls the matching CustomerDTO out of the room's Customers array.
        /// </summary>
        public Task LeaveChatRoom(Room room, CustomerDTO customer) =>
            Collection.UpdateOneAsync(x => x.Id == room.Id, Builders<Room>.Update.Pull(x => x.Customers, customer));

        public Task AddMessageToRoom(Room room, Message message) =>
            Collection.UpdateOneAsync(x => x.Id == room.Id, Builders<Room>.Update.Push(x => x.Messages, message));
    }
}
