/*
 * Carries one room id and asks for a list of CustomerRequestRoomReadDTO values for that room.
 */
using Jaltevel.WebAPI.Host.DTOs.Customer;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Request.Queries;

public class GetSendersForSpecificRequestRoomQuery : IRequest<List<CustomerRequestRoomReadDTO>>
{
    public GetSendersForSpecificRequestRoomQuery(string roomId)
    {
        RoomId = roomId;
    }

    public string RoomId { get; }
}
