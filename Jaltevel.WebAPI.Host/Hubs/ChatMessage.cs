namespace Jaltevel.WebAPI.Host.Hubs;

public class ChatMessage
{
    public string RoomId { get; set; } = "";
    public string? Content { get; set; }
    /// <summary>
    /// SenderId and Username are the caller's, whatever the client sent.
    /// </summary>
    public string? SenderId { get; set; }
    public string? Username { get; set; }
}
