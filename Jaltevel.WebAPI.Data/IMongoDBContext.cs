/*
 * Abstraction that returns a typed MongoDB collection looked up by name.
 */
using MongoDB.Driver;

namespace Jaltevel.WebAPI.Data
{
    public interface IMongoDBContext
    {
        IMongoCollection<TDocument> GetCollection<TDocument>(string id);
    }
}
