/*
 * Removes a customer from a room by loading the room, finding that customer's entry among the
 * room's customers and handing both to the repository to leave the room. A missing room, or a
 * customer who is not in the room, throws NotFoundException, which ExceptionHandlingMiddleware
 * maps to 404.
 */
using Jaltevel.WebAPI.Host.Mediator.Rooms.Commands;
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Host.Exceptions;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Chat.Handlers;

public class RemoveUserFromGroupHandler : IRequestHandler<RemoveUserFromGroupCommand>
{
    private readonly IRoomRepository _roomRepository;
    public RemoveUserFromGroupHandler(IRoomRepository roomRepository)
    {
        _roomRepository = roomRepository;
    }
    
    public async Task<Unit> Handle(RemoveUserFromGroupCommand request, CancellationToken cancellationToken)
    {
        var room = await _roomRepository.GetByIdAsync(request.RoomId);
        if (room == null)
        {
            throw new NotFoundException("Room is not found");
        }

        var userConnection = room.Customers.FirstOrDefault(x => x.CustomerId == request.UserId);
        if (userConnection == null)
        {
            throw new NotFoundException("User connection is not found");
        }

        await _roomRepository.LeaveChatRoom(room, userConnection);
        return default;
    }
}
