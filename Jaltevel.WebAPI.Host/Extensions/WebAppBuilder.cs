/*
 * Wires the data layer and seeds the roles. ConfigureData must run on the builder before the app
 * is built, because it registers the UserManager and RoleManager that SetupData and the Business
 * services resolve. SetupData runs on the built app in its own scope.
 */
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Business.Repositories;
using Jaltevel.WebAPI.Business.Services;
using Jaltevel.WebAPI.Data;
using Jaltevel.WebAPI.Data.Entities;
using Microsoft.AspNetCore.Identity;

namespace Jaltevel.WebAPI.Host.Extensions;

public static class WebAppBuilder
{
    /// <summary>
    /// The MongoDB context, the repositories, Identity over the "WebApiDB" database and the Business services.
    /// </summary>
    public static void ConfigureData(WebApplicationBuilder builder, IConfiguration configuration)
    {
        var services = builder.Services;
        // Supplies ConnectionString and DatabaseName; the tests override the first through the
        // WebApiDB__ConnectionString environment variable.
        var database = configuration.GetSection("WebApiDB");
        // One context for the whole app; the repositories are created per request and share it.
        services.AddSingleton<IMongoDBContext, MongoDBContext>();
        services.AddScoped<IRoomRepository, RoomRepository>();
        services.AddScoped<IRequestRepository, RequestRepository>();
        // Customer and Roles documents are keyed by Guid, which is why the tests look users up by
        // Guid.
        services.AddIdentityCore<Customer>().AddRoles<Roles>().AddMongoDbStores<Customer, Roles, Guid>(
            database[nameof(WebApiDatabaseSettings.ConnectionString)]!, database[nameof(WebApiDatabaseSettings.DatabaseName)]!);
        services.AddScoped<AuthorizationService>();
        services.AddScoped<CustomerService>();
    }

    /// <summary>
    /// Creates the roles that the controllers and hubs ask for, when missing.
    /// </summary>
    public static void SetupData(this WebApplication app)
    {
        // RoleManager is scoped, so it is resolved from a created scope rather than from the root
        // provider.
        using var scope = app.Services.CreateScope();
        var roleManager = scope.ServiceProvider.GetRequiredService<RoleManager<Roles>>();
        foreach (var role in new[] { "Customer", "Support" })
        {
            // Roles already present are skipped, so repeated starts create no duplicates; the
            // async calls are blocked on synchronously.
            if (!roleManager.RoleExistsAsync(role).GetAwaiter().GetResult())
                roleManager.CreateAsync(new Roles { Name = role }).GetAwaiter().GetResult();
        }
    }
}
