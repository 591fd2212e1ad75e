/*
 * Message with its content and the sender's id and username, embedded in Room.
 */
namespace Jaltevel.WebAPI.Data.Entities
{
    public class Message : BaseMongo
    {
        public string Content { get; set; }
        public string SenderId { get; set; }
        public string Username { get; set; }  
    }
}
