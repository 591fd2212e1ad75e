/*
 * Document pairing a room id with a count, embedded in Customer.
 */
namespace Jaltevel.WebAPI.Data.Entities
{
    public class Notification : BaseMongo
    {
        public string RoomId { get; set; }
        public int Count { get; set; }
    }
}
