/*
 * A typing notice for a room; the tests expect Username to be filled with the sender's name.
 */
namespace Jaltevel.WebAPI.Host.Hubs;

public class TypingMessage
{
    public string RoomId { get; set; } = "";
    public string? Username { get; set; }
}
