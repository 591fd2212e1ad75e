/*
 * Handles a room creation command by passing the command's room straight to the room repository,
 * then completes with MediatR's empty Unit result.
 */
using System.Diagnostics.CodeAnalysis;
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Host.Mediator.Rooms.Commands;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Chat.Handlers;

[ExcludeFromCodeCoverage]
public class CreateRoomHandler: IRequestHandler<CreateRoomCommand>
{
    private readonly IRoomRepository _roomRepository;

    public CreateRoomHandler(IRoomRepository roomRepository)
    {
        _roomRepository = roomRepository;
    }

    public async Task<Unit> Handle(CreateRoomCommand request, CancellationToken cancellationToken)
    {
        await _roomRepository.CreateAsync(request.Room);
        // The default of Unit is its single value, so this signals completion and carries no
        // payload.
        return default;
    }
}
