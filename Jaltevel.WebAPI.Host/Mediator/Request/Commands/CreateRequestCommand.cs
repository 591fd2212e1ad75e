using Jaltevel.WebAPI.Host.DTOs.Request;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Request.Commands;

/// <summary>
/// Carries the join request as the customer sent it.
/// </summary>
public class CreateRequestCommand : IRequest<Data.Entities.Request>
{
    public RequestCreateDTO Dto { get; }

    public CreateRequestCommand(RequestCreateDTO dto)
    {
        Dto = dto;
    }
}
