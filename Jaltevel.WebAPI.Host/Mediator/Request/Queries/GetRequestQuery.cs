/*
 * Carries the id of the one request to fetch.
 */
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Request.Queries;

public class GetRequestQuery : IRequest<Data.Entities.Request>
{
    public string Id { get; }

    public GetRequestQuery(string id)
    {
        Id = id;
    }
}
