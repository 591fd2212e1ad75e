namespace Jaltevel.WebAPI.Host.Hubs;

public class TypingMessage
{
}
