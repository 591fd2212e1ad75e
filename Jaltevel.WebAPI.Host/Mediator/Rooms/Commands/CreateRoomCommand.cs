/*
 * Carries the room entity to create; handling it returns nothing beyond completion.
 */
using Jaltevel.WebAPI.Data.Entities;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Rooms.Commands;

public class CreateRoomCommand : IRequest
{
    public Room Room { get; }

    public CreateRoomCommand(Room room)
    {
        Room = room;
    }
}
