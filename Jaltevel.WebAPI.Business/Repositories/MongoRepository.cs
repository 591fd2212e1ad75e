/*
 * Generic MongoDB base that RequestRepository and RoomRepository extend. The constructor binds one
 * collection, and every method and subclass query goes through the protected Collection field.
 */
using Jaltevel.WebAPI.Data;
using Jaltevel.WebAPI.Data.Entities;
using MongoDB.Driver;

namespace Jaltevel.WebAPI.Business.Repositories
{
    /// <summary>
    /// Keeps each entity type in the collection named after it.
    /// </summary>
    public class MongoRepository<T> where T : BaseMongo
    {
        protected readonly IMongoCollection<T> Collection;

        public MongoRepository(IMongoDBContext context)
        {
            Collection = context.GetCollection<T>(typeof(T).Name);
        }

        public Task CreateAsync(T item) => Collection.InsertOneAsync(item);

        public Task<List<T>> GetAsync() => Collection.Find(_ => true).ToListAsync();

        /// <summary>
        /// FirstOrDefaultAsync yields null when no document has the id, so callers must check for
        /// null.
        /// </summary>
        public async Task<T> GetByIdAsync(string id) => await Collection.Find(x => x.Id == id).FirstOrDefaultAsync();

        public Task RemoveAsync(string id) => Collection.DeleteOneAsync(x => x.Id == id);
    }
}
