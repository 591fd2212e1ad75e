/*
 * Carries the customer id whose room entry times decide which messages each returned room keeps.
 */
using Jaltevel.WebAPI.Data.Entities;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Rooms.Queries;

public class GetAllRoomsWithFilteredMessagesQuery:IRequest<List<Room>>
{
    public string CustomerId { get; }

    public GetAllRoomsWithFilteredMessagesQuery(string customerId)
    {
        CustomerId = customerId;
    }
}
