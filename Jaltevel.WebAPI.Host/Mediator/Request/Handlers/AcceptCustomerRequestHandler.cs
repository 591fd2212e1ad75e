/*
 * Accepts a customer's pending join request for a room. It checks that the room and the matching
 * request exist, adds the customer to the room, deletes the request and returns the deleted
 * request's id. Either failed lookup throws NotFoundException before anything is written.
 */
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Host.Exceptions;
using Jaltevel.WebAPI.Host.Mediator.Request.Commands;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Request.Handlers;

public class AcceptCustomerRequestHandler:IRequestHandler<AcceptCustomerRequestCommand,string>
{
    private readonly IRequestRepository _requestRepository;
    private readonly IRoomRepository _roomRepository;

    public AcceptCustomerRequestHandler(IRequestRepository requestRepository, IRoomRepository roomRepository)
    {
        _requestRepository = requestRepository;
        _roomRepository = roomRepository;
    }

    public async Task<string> Handle(AcceptCustomerRequestCommand request, CancellationToken cancellationToken)
    {
        var room = await _roomRepository.GetByIdAsync(request.RoomId);
        if (room == null)
        {
            throw new NotFoundException("Room are not found");
        }

        // The request is checked before the customer is added, so a missing request throws 404
        // and leaves the room as it was.
        var req = await _requestRepository.FindRequestAsync(request.CustomerId, request.RoomId);
        if (req == null) throw new NotFoundException("Request are not found");
        // The customer is added before the request is removed, so a failure in RemoveAsync comes
        // after AddCustomerToRoom has already run.
        await _roomRepository.AddCustomerToRoom(room, request.CustomerId);

        await _requestRepository.RemoveAsync(req.Id);
        return req.Id;

    }
}
