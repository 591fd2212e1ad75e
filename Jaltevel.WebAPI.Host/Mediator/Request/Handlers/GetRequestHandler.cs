/*
 * Fetches one request by the query's id and throws NotFoundException when the repository returns
 * null. Callers therefore get either the request or a 404 from the exception middleware, never a
 * null result.
 */
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Host.DTOs.Customer;
using Jaltevel.WebAPI.Host.Exceptions;
using Jaltevel.WebAPI.Host.Mediator.Request.Queries;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Request.Handlers;

public class GetRequestHandler : IRequestHandler<GetRequestQuery,Data.Entities.Request>
{
    private readonly IRequestRepository _requestService;

    public GetRequestHandler(IRequestRepository requestService)
    {
        _requestService = requestService;
    }
    
    public async Task<Data.Entities.Request> Handle(GetRequestQuery request, CancellationToken cancellationToken)
    {
        var req = await _requestService.GetByIdAsync(request.Id);
        if (req == null)
        {
            throw new NotFoundException("Request not found");
        }
        return req;
    }
}
