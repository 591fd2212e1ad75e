using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Request.Commands;

/// <summary>
/// Identifies the room and the customer whose join request is accepted.
/// </summary>
public class AcceptCustomerRequestCommand : IRequest<string>
{
    public string RoomId { get; }
    public string CustomerId { get; }

    public AcceptCustomerRequestCommand(string roomId, string customerId)
    {
        RoomId = roomId;
        CustomerId = customerId;
    }
}
