using Microsoft.AspNetCore.SignalR;

namespace Jaltevel.WebAPI.Host.Hubs;

public class ConnectionHub : Hub
{
}
