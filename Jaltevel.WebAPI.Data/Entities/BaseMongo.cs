/*
 * Common base for MongoDB documents: a string Id stored as an ObjectId, plus UTC timestamps.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace Jaltevel.WebAPI.Data.Entities
{
    public class BaseMongo
    {
        [BsonId]
        [BsonRepresentation(BsonType.ObjectId)]
        public string Id { get; set; }
        public DateTime? UpdatedAtUtc { get; set; }
        /// <summary>
        /// Defaults to the moment the object is constructed.
        /// </summary>
        public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;
        public DateTime? DeletedAtUtc { get; set; }
    }
}
