/*
 * A room that has join requests, by id and name.
 */
namespace Jaltevel.WebAPI.Host.DTOs.Request;

public class RequestRoomReadDTO
{
    public string? Id { get; set; }
    public string? Name { get; set; }
}
