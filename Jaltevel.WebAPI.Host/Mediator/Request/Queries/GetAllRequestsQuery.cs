/*
 * Carries no data; sending it asks for every stored request.
 */
using Jaltevel.WebAPI.Data.Entities;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Request.Queries;

public class GetAllRequestsQuery: IRequest<List<Data.Entities.Request>>
{}
