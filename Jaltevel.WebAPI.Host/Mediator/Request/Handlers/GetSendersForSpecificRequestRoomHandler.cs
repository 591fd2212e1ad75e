/*
 * Answers the senders query by loading every stored request. It then filters and deduplicates them
 * in memory before AutoMapper projects each one to its sender view.
 */
using AutoMapper;
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Host.DTOs.Customer;
using Jaltevel.WebAPI.Host.Mediator.Request.Queries;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Request.Handlers;

public class GetSendersForSpecificRequestRoomHandler : IRequestHandler<GetSendersForSpecificRequestRoomQuery, List<CustomerRequestRoomReadDTO>>
{
    private readonly IRequestRepository _requestRepository;
    private readonly IMapper _mapper;

    public GetSendersForSpecificRequestRoomHandler(IRequestRepository requestRepository, IMapper mapper)
    {
        _requestRepository = requestRepository;
        _mapper = mapper;
    }

    /// <summary>
    /// Each sender of a request for the room, once.
    /// </summary>
    public async Task<List<CustomerRequestRoomReadDTO>> Handle(GetSendersForSpecificRequestRoomQuery request, CancellationToken cancellationToken)
    {
        var requests = await _requestRepository.GetAsync();
        // DistinctBy keeps the first request per SenderId; for example, requests (c1,r), (c1,r),
        // (c2,r) and (c3,x) give senders c1 and c2 for room r.
        return _mapper.Map<List<CustomerRequestRoomReadDTO>>(requests.Where(r => r.RoomId == request.RoomId).DistinctBy(r => r.SenderId));
    }
}
