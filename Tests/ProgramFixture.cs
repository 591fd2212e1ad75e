/*
 * Runs once around the tests in the Tests namespace. It picks a free loopback port, launches Node
 * with stubs/mongo/server.js on that port, points the program's MongoDB connection string there
 * and creates the WebApplicationFactory. The static helpers let tests mint JWTs from the program's
 * own JwtSettings, get authenticated clients, create and read rooms and users, open hub
 * connections and await one hub message. Stop disposes the factory before killing the Node
 * process.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Security.Claims;
using System.Text;
using Jaltevel.WebAPI.Data.Entities;
using Jaltevel.WebAPI.Host;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Tests;

/// <summary>
/// Starts the MongoDB stand-in on a free port and the program against it, once for all tests.
/// </summary>
[SetUpFixture]
public class ProgramFixture
{
    internal static WebApplicationFactory<Program> Factory;
    private static Process _mongo;

    [OneTimeSetUp]
    public void Start()
    {
        // Binding port 0 lets the OS choose a free port; the listener is stopped again so the Node
        // process can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Walks up from the test output folder to the directory holding stubs/mongo/server.js,
        // which then serves as Node's working directory for the relative script path.
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(root.FullName, "stubs", "mongo", "server.js"))) root = root.Parent;
        // Standard output is redirected so that its first line can be awaited next.
        _mongo = Process.Start(new ProcessStartInfo("node", $"stubs/mongo/server.js {port}")
            { WorkingDirectory = root.FullName, RedirectStandardOutput = true });
        _mongo.StandardOutput.ReadLine(); // it writes a line once it listens
        // The double underscore maps to the WebApiDB:ConnectionString key that ConfigureData
        // reads; it must be set before the factory builds the host.
        Environment.SetEnvironmentVariable("WebApiDB__ConnectionString", $"mongodb://127.0.0.1:{port}");
        // The host is built lazily, on first use of Services, Server or CreateClient.
        Factory = new WebApplicationFactory<Program>();
    }

    [OneTimeTearDown]
    public void Stop()
    {
        // The factory goes first, so the app shuts down while its database process is still
        // running.
        Factory.Dispose();
        _mongo.Kill();
    }

    internal static string Token(string userName, string role)
    {
        // Reading JwtSettings from the running program keeps issuer, audience and key equal to
        // what ApiConfiguration validates.
        var settings = Factory.Services.GetRequiredService<IConfiguration>().GetSection("JwtSettings");
        return new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Issuer = settings["validIssuer"],
            Audience = settings["validAudience"],
            Claims = new Dictionary<string, object> { [ClaimTypes.Name] = userName, [ClaimTypes.Role] = role },
            SigningCredentials = new SigningCredentials(
                new SymmetricSecurityKey(Encoding.UTF8.GetBytes(settings["jwtSecret"])), SecurityAlgorithms.HmacSha256)
        });
    }

    internal static HttpClient Client(string role, string userName = "tester")
    {
        var client = Factory.CreateClient();
        // Each call returns a new client whose bearer token carries the given role and user name.
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token(userName, role));
        return client;
    }

    internal static async Task<Room> CreateRoom(Room room)
    {
        // Creating a room requires the Support role; the returned room carries the Id the server
        // assigned.
        var response = await Client("Support").PostAsJsonAsync("/v1/Room", room);
        return await response.Content.ReadFromJsonAsync<Room>();
    }

    /// <summary>
    /// Lists the rooms a support id created; tests pass a fresh id so that exactly one room comes
    /// back.
    /// </summary>
    internal static Task<List<Room>> SupportRooms(string supportId) =>
        Client("Support").GetFromJsonAsync<List<Room>>($"/v1/Room/support-rooms?supportId={supportId}");

    internal static async Task<Customer> CreateUser()
    {
        // UserManager is scoped, so each helper opens its own scope.
        using var scope = Factory.Services.CreateScope();
        // The "N" format gives 32 hex digits without hyphens, which makes each user name unique.
        var user = new Customer { UserName = "user" + Guid.NewGuid().ToString("N") };
        await scope.ServiceProvider.GetRequiredService<UserManager<Customer>>().CreateAsync(user);
        return user;
    }

    internal static async Task<Customer> FindUser(Guid id)
    {
        using var scope = Factory.Services.CreateScope();
        // A new scope reads the stored user, so changes made through hub calls show up.
        return await scope.ServiceProvider.GetRequiredService<UserManager<Customer>>().FindByIdAsync(id.ToString());
    }

    /// <summary>
    /// A started hub connection over long polling on the test server.
    /// </summary>
    internal static async Task<HubConnection> Connect(string pathAndQuery)
    {
        var connection = new HubConnectionBuilder()
            .WithUrl(new Uri(Factory.Server.BaseAddress, pathAndQuery), options =>
            {
                // Long polling uses only HTTP requests, which the test server's in-memory handler
                // can carry.
                options.Transports = HttpTransportType.LongPolling;
                options.HttpMessageHandlerFactory = _ => Factory.Server.CreateHandler();
            })
            .Build();
        await connection.StartAsync();
        return connection;
    }

    /// <summary>
    /// The first call of the hub method, as a task; the time limit only keeps a broken run from hanging.
    /// </summary>
    internal static Task<T> Next<T>(HubConnection connection, string method)
    {
        // Continuations run asynchronously, so awaiting test code does not run inside the SignalR
        // client's callback.
        var received = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        // TrySetResult ignores later calls of the same method instead of throwing.
        connection.On<T>(method, value => received.TrySetResult(value));
        return received.Task.WaitAsync(TimeSpan.FromSeconds(30));
    }
}
