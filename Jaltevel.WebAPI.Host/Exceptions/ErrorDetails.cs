using System.Text.Json;

namespace Jaltevel.WebAPI.Host.Exceptions;

public class ErrorDetails
{
    public int StatusCode { get; set; }
    public string? Message { get; set; }

    /// <summary>
    /// The JSON body, named as the controllers name their JSON.
    /// </summary>
    public override string ToString() => JsonSerializer.Serialize(this, new JsonSerializerOptions(JsonSerializerDefaults.Web));
}
