/*
 * Lists the rooms that have at least one pending request, mapped to RequestRoomReadDTO. It loads
 * all requests and all rooms, matches them by room id and keeps each matching room once, in the
 * order its first request appears.
 */
using AutoMapper;
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Host.DTOs.Request;
using Jaltevel.WebAPI.Host.Mediator.Request.Queries;
using Jaltevel.WebAPI.Data.Entities;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Request.Handlers;

public class GetRoomsForWhichRequestExistHandler : IRequestHandler<GetRoomsForWhichRequestExistQuery,List<RequestRoomReadDTO>>
{
    private readonly IRequestRepository _requestService;
    private readonly IRoomRepository _roomRepository;
    private readonly IMapper _mapper;
    public GetRoomsForWhichRequestExistHandler(IRequestRepository requestService, IMapper mapper, IRoomRepository roomRepository)
    {
        _requestService = requestService;
        _mapper = mapper;
        _roomRepository = roomRepository;
    }
    
    public async Task<List<RequestRoomReadDTO>> Handle(GetRoomsForWhichRequestExistQuery request, CancellationToken cancellationToken)
    {
        var requests = await _requestService.GetAsync();
        var rooms = await _roomRepository.GetAsync();
        var temp = new List<Data.Entities.Room>();
        foreach (var req in requests)
        {
            foreach (var room in rooms)
            {
                if (req.RoomId == room.Id)
                {
                    // Requests for rooms A, A and B give [A, B], because this check stops the
                    // second A request from adding A again. A request whose room id matches no
                    // room adds nothing.
                    if (!temp.Contains(room))
                    {
                        temp.Add(room);
                    }
                }
            }
        }

        return _mapper.Map<List<RequestRoomReadDTO>>(temp);
    }
}
