/*
 * Document storing a sender's id and username and a target room's id and name.
 */
namespace Jaltevel.WebAPI.Data.Entities
{
    public class Request : BaseMongo
    {
        public string SenderId { get; set; }
        public string SenderUsername { get; set; }
        public string RoomId { get; set; }
        public string RoomName { get; set; }
    }
}
