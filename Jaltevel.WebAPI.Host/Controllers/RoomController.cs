/*
 * Exposes versioned HTTP endpoints for chat rooms. Each action checks roles and, where needed, the
 * caller's identity, then wraps its input in a query or command and sends it through the injected
 * mediator. Reads are keyed by a customer or support id, and creation goes through a command.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Jaltevel.WebAPI.Business.Services;
using Jaltevel.WebAPI.Data.Entities;
using Jaltevel.WebAPI.Host.Mediator.Rooms.Commands;
using Jaltevel.WebAPI.Host.Mediator.Rooms.Queries;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Jaltevel.WebAPI.Host.Controllers
{
    [ApiVersion("1.0")]
    [ApiController]
    [Route("v{version:apiVersion}/[controller]")]
    [ExcludeFromCodeCoverage]
    public class RoomController : ControllerBase
    {
        private readonly IMediator _mediator;
        public RoomController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [Authorize(Roles = "Customer,Support")]
        [HttpGet("rooms-with-filtered-messages")]
        public async Task<ActionResult<List<Room>>> GetAllRoomsWithFilteredMessages(string customerId)
        {
            // A customer reads only their own messages; support staff may pass any customer's id.
            var caller = await HttpContext.RequestServices.GetRequiredService<AuthorizationService>().GetByUserName(User.Identity!.Name!);
            // For support callers the looked-up caller is not used; for everyone else, the string
            // form of the caller's Id must equal the customerId from the request.
            if (!User.IsInRole("Support") && caller?.Id.ToString() != customerId) return Forbid();
            List<Room> rooms = await _mediator.Send(new GetAllRoomsWithFilteredMessagesQuery(customerId));
            return rooms;

        }

        [HttpGet("support-rooms")]
        [Authorize(Roles = "Support")]
        public async Task<ActionResult<List<Room>>> GetSupportRooms(string supportId)
        {
            List<Room> rooms = await _mediator.Send(new GetRoomsWhichSupportCreatedQuery(supportId));
            return rooms;
        }

        [HttpPost]
        [Authorize(Roles = "Support")]
        public async Task<ActionResult<Room>> CreateChat(Room room)
        {
            await _mediator.Send(new CreateRoomCommand(room));
            // The response is the same room object that was posted, returned once the command has
            // been handled.
            return room;

        }
    }
}
