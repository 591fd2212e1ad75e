/*
 * Carries the room id and the customer id that the removal handler looks up before leaving the
 * room.
 */
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Rooms.Commands;

public class RemoveUserFromGroupCommand : IRequest
{
    public string RoomId { get; }
    public string UserId { get; }

    public RemoveUserFromGroupCommand(string roomId, string userId)
    {
        RoomId = roomId;
        UserId = userId;
    }
}
