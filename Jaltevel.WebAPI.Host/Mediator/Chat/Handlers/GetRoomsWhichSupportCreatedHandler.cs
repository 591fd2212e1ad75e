/*
 * Answers the query for rooms created by one support user by passing its support id to the room
 * repository and returning that list unchanged. The handler adds no filtering or checks of its
 * own.
 */
using System.Diagnostics.CodeAnalysis;
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Host.Mediator.Rooms.Queries;
using Jaltevel.WebAPI.Data.Entities;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Chat.Handlers;
[ExcludeFromCodeCoverage]
public class GetRoomsWhichSupportCreatedHandler : IRequestHandler<GetRoomsWhichSupportCreatedQuery,List<Room>>
{
    private readonly IRoomRepository _roomRepository;

    public GetRoomsWhichSupportCreatedHandler(IRoomRepository roomRepository)
    {
        _roomRepository = roomRepository;
    }

    public async Task<List<Room>> Handle(GetRoomsWhichSupportCreatedQuery request, CancellationToken cancellationToken)
    {
        return await _roomRepository.GetRoomsWhichSupportCreated(request.SupportId);
    }
}
