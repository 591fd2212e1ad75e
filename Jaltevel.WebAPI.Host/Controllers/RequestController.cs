/*
 * HTTP endpoints for join requests under v1/Request. Each action wraps its input in a MediatR
 * command or query and returns the handler's result, which becomes a 200 body through
 * ActionResult's implicit conversion. Customers may only create requests. Listing, reading and
 * accepting require the Support role, and a Customer token on those actions gets 403.
 */
using Jaltevel.WebAPI.Host.DTOs.Customer;
using Jaltevel.WebAPI.Host.DTOs.Request;
using Jaltevel.WebAPI.Host.Mediator.Request.Commands;
using Jaltevel.WebAPI.Host.Mediator.Request.Queries;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Jaltevel.WebAPI.Host.Controllers
{
    [ApiVersion("1.0")]
    [ApiController]
    [Route("v{version:apiVersion}/[controller]")]
    public class RequestController : ControllerBase
    {
        private readonly IMediator _mediator;
        public RequestController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpPost]
        [Authorize(Roles = "Customer")]
        public async Task<ActionResult<Data.Entities.Request>> CreateRequest(RequestCreateDTO request)
        {
            return await _mediator.Send(new CreateRequestCommand(request));
        }

        [HttpGet]
        [Authorize(Roles = "Support")]
        public async Task<ActionResult<List<Data.Entities.Request>>> GetAllRequests()
        {
            return await _mediator.Send(new GetAllRequestsQuery());
        }

        [HttpGet("{id}")]
        [Authorize(Roles = "Support")]
        public async Task<ActionResult<Data.Entities.Request>> GetRequest(string id)
        {
            // The tests expect 404 with the message "Request not found" for an unknown id.
            return await _mediator.Send(new GetRequestQuery(id));
        }

        [HttpGet("rooms")]
        [Authorize(Roles = "Support")]
        public async Task<ActionResult<List<RequestRoomReadDTO>>> GetRoomsForWhichRequestExist()
        {
            return await _mediator.Send(new GetRoomsForWhichRequestExistQuery());
        }

        [HttpGet("senders")]
        [Authorize(Roles = "Support")]
        public async Task<ActionResult<List<CustomerRequestRoomReadDTO>>> GetSenders(string roomId)
        {
            // roomId has no route segment, so it binds from the query string, as in
            // senders?roomId=...
            return await _mediator.Send(new GetSendersForSpecificRequestRoomQuery(roomId));
        }

        [HttpPost("accept")]
        [Authorize(Roles = "Support")]
        public async Task<ActionResult<string>> AcceptCustomerRequest(AcceptCustomerRequestCommand command)
        {
            // The command binds from the JSON body; its properties are get-only, so the roomId and
            // customerId fields reach it through its constructor.
            return await _mediator.Send(command);
        }
    }
}
