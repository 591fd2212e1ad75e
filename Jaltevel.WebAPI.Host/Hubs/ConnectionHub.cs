using Microsoft.AspNetCore.SignalR;

namespace Jaltevel.WebAPI.Host.Hubs;

/// <summary>
/// Tells the other clients who connects and who leaves, by the "userId" query parameter.
/// </summary>
public class ConnectionHub : Hub
{
    private string? UserId => Context.GetHttpContext()?.Request.Query["userId"];

    public override async Task OnConnectedAsync()
    {
        await Clients.Others.SendAsync("UserConnected", UserId);
        await base.OnConnectedAsync();
    }

    public override async Task OnDisconnectedAsync(Exception? exception)
    {
        await Clients.Others.SendAsync("UserDisconnected", UserId);
        await base.OnDisconnectedAsync(exception);
    }
}
