/*
 * Join-request storage: it inherits the generic MongoDB operations and adds a lookup by sender and
 * room.
 */
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Data;
using Jaltevel.WebAPI.Data.Entities;
using MongoDB.Driver;

namespace Jaltevel.WebAPI.Business.Repositories
{
    public class RequestRepository : MongoRepository<Request>, IRequestRepository
    {
        public RequestRepository(IMongoDBContext context) : base(context)
        {
        }

        /// <summary>
        /// Returns the first match, or null when that customer has no request for the room.
        /// </summary>
        public async Task<Request> FindRequestAsync(string customerId, string roomId) =>
            await Collection.Find(x => x.SenderId == customerId && x.RoomId == roomId).FirstOrDefaultAsync();
    }
}
