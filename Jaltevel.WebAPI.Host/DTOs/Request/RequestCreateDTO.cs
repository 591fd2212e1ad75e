/*
 * Body of a new join request; only SenderId and RoomId are required.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaltevel.WebAPI.Host.DTOs.Request;

public class RequestCreateDTO
{
    public string? Title { get; set; }
    [Required]
    public string? SenderId { get; set; }
    public string? SenderUsername { get; set; }
    [Required]
    public string? RoomId { get; set; }
    public string? RoomName { get; set; }
}
