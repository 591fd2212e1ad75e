/*
 * Identity user with Guid keys in the Customer collection, holding a first and last name and an
 * embedded Notification list.
 */
using AspNetCore.Identity.MongoDbCore.Models;
using MongoDbGenericRepository.Attributes;

namespace Jaltevel.WebAPI.Data.Entities
{
    [CollectionName("Customer")]
    public class Customer : MongoIdentityUser<Guid>
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public List<Notification> Notifications { get; set; } = new List<Notification>();
    }
}
