/*
 * Loads every room and trims each room's message list to what one customer may see. In a room the
 * customer joined, only messages from the moment they entered onward are kept; in a room they
 * never joined, the list is emptied. The room objects returned by the repository are changed in
 * place and returned.
 */
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Data.Entities;
using Jaltevel.WebAPI.Host.Mediator.Rooms.Queries;
using MediatR;

namespace Jaltevel.WebAPI.Host.Mediator.Chat.Handlers;

public class GetAllRoomsWithFilteredMessagesHandler:IRequestHandler<GetAllRoomsWithFilteredMessagesQuery, List<Room>>
{
    private readonly IRoomRepository _roomRepository;

    public GetAllRoomsWithFilteredMessagesHandler(IRoomRepository roomRepository)
    {
        _roomRepository = roomRepository;
    }

    public async Task<List<Room>> Handle(GetAllRoomsWithFilteredMessagesQuery request, CancellationToken cancellationToken)
    {
        var rooms = await _roomRepository.GetAsync();

        foreach (var room in rooms)
        {
            var msg = new List<Message>();
            var customer = room.Customers.Where(c => c.CustomerId == request.CustomerId).FirstOrDefault();
            if (customer != null)
            {
                foreach (var message in room.Messages)
                {
                    // The bound is inclusive: with entry at 10:00, a message at 10:00 is kept and
                    // one at 09:59 is dropped.
                    if (message.CreatedAtUtc >= customer.DateOfEnteringRoom)
                        msg.Add(message);
                }

                room.Messages = msg;
            }
            else
            {
                room.Messages = new List<Message>();
            }
        }

        return rooms;
    }
}
