/*
 * Methods the server calls on chat clients: messages, user-and-room notifications and typing
 * updates.
 */
using System.Threading.Tasks;

namespace Jaltevel.WebAPI.Host.Hubs
{
    public interface IChatClient
    {
        Task ReceiveMessage(ChatMessage message);

        Task ReceiveNotifications(string userId, string roomId);

        Task ViewTyping(TypingMessage message);
    }
}
