/*
 * Opens one MongoDB client and database at construction from the WebApiDB configuration section,
 * then hands out typed collections from that database by name. The ConnectionString and
 * DatabaseName keys are read using the WebApiDatabaseSettings property names.
 */
using Jaltevel.WebAPI.Data.Entities;
using Microsoft.Extensions.Configuration;
using MongoDB.Driver;

namespace Jaltevel.WebAPI.Data
{
    public class MongoDBContext : IMongoDBContext
    {
        private readonly IConfiguration _configuration;

        private IMongoDatabase _db { get; set; }
        private MongoClient _mongoClient { get; set; }
        public IClientSessionHandle Session { get; set; }
                
        public MongoDBContext(IConfiguration configuration)
        {
            _configuration = configuration;  

            var configurationSection = _configuration.GetSection("WebApiDB");

            // nameof ties the configuration keys to the settings property names, so renaming
            // either property changes which key is read.
            _mongoClient = new MongoClient(configurationSection[nameof(WebApiDatabaseSettings.ConnectionString)]);
            _db = _mongoClient.GetDatabase(configurationSection[nameof(WebApiDatabaseSettings.DatabaseName)]);
        }
        
        /// <summary>
        /// Any document type can be requested by collection name (the id argument).
        /// </summary>
        public IMongoCollection<TDocument> GetCollection<TDocument>(string id)
        {
            return _db.GetCollection<TDocument>(id);
        }
    }
}
