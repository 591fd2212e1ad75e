using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Business.Services;
using Jaltevel.WebAPI.Data.Entities;
using Jaltevel.WebAPI.Host.Exceptions;
using Jaltevel.WebAPI.Host.Mediator.Rooms.Commands;
using Jaltevel.WebAPI.Host.Middlewares;
using MediatR;
using Microsoft.AspNetCore.SignalR;

namespace Jaltevel.WebAPI.Host.Hubs;

/// <summary>
/// Each room is a SignalR group named by the room id; the caller is the user that
/// AuthorizationHubFilter leaves in HttpContext.Items["User"].
/// </summary>
public class ChatHub : Hub<IChatClient>
{
    private readonly IMediator _mediator;
    private readonly IRoomRepository _roomRepository;
    private readonly CustomerService _customerService;

    public ChatHub(IMediator mediator, IRoomRepository roomRepository, CustomerService customerService)
    {
        _mediator = mediator;
        _roomRepository = roomRepository;
        _customerService = customerService;
    }

    private Customer Caller => (Customer) Context.GetHttpContext()!.Items["User"]!;

    [AuthorizationHubFilter(Roles = "Customer,Support")]
    public Task JoinRoom(string roomId) => Groups.AddToGroupAsync(Context.ConnectionId, roomId);

    /// <summary>
    /// Stores the message in the room, sends it to the room's group, and raises every other
    /// member's unread count for the room.
    /// </summary>
    [AuthorizationHubFilter(Roles = "Customer,Support")]
    public async Task SendMessage(ChatMessage message)
    {
        var room = await _roomRepository.GetByIdAsync(message.RoomId) ?? throw new NotFoundException("Room is not found");
        message.SenderId = Caller.Id.ToString();
        message.Username = Caller.UserName;
        await _roomRepository.AddMessageToRoom(room,
            new Message { Content = message.Content, SenderId = message.SenderId, Username = message.Username });
        await Clients.Group(room.Id).ReceiveMessage(message);
        foreach (var member in room.Customers.Where(c => c.CustomerId != message.SenderId))
        {
            await _customerService.AddNotification(member.CustomerId, room.Id);
            // Sent to every client, so that members outside the room's group hear of it too.
            await Clients.All.ReceiveNotifications(member.CustomerId, room.Id);
        }
    }

    [AuthorizationHubFilter(Roles = "Customer,Support")]
    public Task Typing(TypingMessage message)
    {
        message.Username = Caller.UserName;
        return Clients.OthersInGroup(message.RoomId).ViewTyping(message);
    }

    [AuthorizationHubFilter(Roles = "Customer,Support")]
    public Task<bool> ReadMessages(string roomId) => _customerService.DeleteNotification(Caller.Id.ToString(), roomId);

    [AuthorizationHubFilter(Roles = "Customer,Support")]
    public async Task LeaveRoom(string roomId)
    {
        await _mediator.Send(new RemoveUserFromGroupCommand(roomId, Caller.Id.ToString()));
        await Groups.RemoveFromGroupAsync(Context.ConnectionId, roomId);
    }
}
