/*
 * Carries the support user's id, passed unchanged to the repository to select the rooms that user
 * created.
 */
using Jaltevel.WebAPI.Data.Entities;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Rooms.Queries;

public class GetRoomsWhichSupportCreatedQuery:IRequest<List<Room>>
{
    public string SupportId { get; }

    public GetRoomsWhichSupportCreatedQuery(string supportId)
    {
        SupportId = supportId;
    }
}
