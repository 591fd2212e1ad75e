/*
 * Carries no data; it asks for the rooms that have pending requests.
 */
using Jaltevel.WebAPI.Host.DTOs.Request;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Request.Queries;

public class GetRoomsForWhichRequestExistQuery : IRequest<List<RequestRoomReadDTO>>
{
    
}
