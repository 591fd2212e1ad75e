/*
 * Identity role with Guid keys, stored in the Roles collection.
 */
using AspNetCore.Identity.MongoDbCore.Models;
using MongoDbGenericRepository.Attributes;

namespace Jaltevel.WebAPI.Data.Entities
{
    [CollectionName("Roles")]
    public class Roles : MongoIdentityRole<Guid>
    {
    }
}
