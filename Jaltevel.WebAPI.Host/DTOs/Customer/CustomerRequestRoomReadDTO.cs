/*
 * The sender of a join request, as listed for one room.
 */
namespace Jaltevel.WebAPI.Host.DTOs.Customer;

public class CustomerRequestRoomReadDTO
{
    public string? SenderId { get; set; }
    public string? SenderUsername { get; set; }
}
