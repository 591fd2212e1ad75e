/*
 * Returns every stored request exactly as the request repository lists them, with no filtering,
 * paging or mapping done here. The query object carries no data, so every call asks for the same
 * full list.
 */
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Data.Entities;
using Jaltevel.WebAPI.Host.Mediator.Request.Queries;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Request.Handlers;

public class GetAllRequestHandler : IRequestHandler<GetAllRequestsQuery,List<Data.Entities.Request>>
{
    private readonly IRequestRepository _requestRepository;

    public GetAllRequestHandler(IRequestRepository requestRepository)
    {
        _requestRepository = requestRepository;
    }

    public async Task<List<Data.Entities.Request>> Handle(GetAllRequestsQuery request, CancellationToken cancellationToken)
    {
        return await _requestRepository.GetAsync();
    }
}
