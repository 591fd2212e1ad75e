/*
 * Turns a join request DTO into a Request entity with AutoMapper, stores it through the request
 * repository and returns that same entity object.
 */
using AutoMapper;
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Host.DTOs.Request;
using Jaltevel.WebAPI.Host.Mediator.Request.Commands;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Request.Handlers;

public class CreateRequestHandler : IRequestHandler<CreateRequestCommand,Data.Entities.Request>
{
    private readonly IMapper _mapper;
    private readonly IRequestRepository _requestService;

    public CreateRequestHandler(IMapper mapper, IRequestRepository requestService)
    {
        _mapper = mapper;
        _requestService = requestService;
    }

    public async Task<Data.Entities.Request> Handle(CreateRequestCommand request, CancellationToken cancellationToken)
    {
        // A null DTO throws BadHttpRequestException, which the exception middleware reports as
        // 400, before any mapping or storage happens.
        if (request.Dto == null) throw new BadHttpRequestException("The join request is missing");
        var createdRequest = _mapper.Map<Data.Entities.Request>(request.Dto);
        await _requestService.CreateAsync(createdRequest);

        return createdRequest;
    }
}
