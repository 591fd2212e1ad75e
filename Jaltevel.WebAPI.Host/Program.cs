/*
 * Builds and runs the web host. It calls setup helpers for data, services and validation, then
 * sets up the request pipeline, controller routes and the two SignalR hub endpoints.
 */
using Jaltevel.WebAPI.Host.Extensions;
using Jaltevel.WebAPI.Host.Hubs;
using Jaltevel.WebAPI.Host.Middlewares;

namespace Jaltevel.WebAPI.Host;
class Program
{
    private static void Main (string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        
        WebAppBuilder.ConfigureData(builder, builder.Configuration);

        IServiceCollection services = builder.Services;
        
        ApiConfiguration.ConfigureServices(services);
        
        ModelValidationMiddlewareConfiguration.ConfigureValidationMiddleware(builder);
        
        var app = builder.Build();
        
        // Registered first so that it wraps the components added after it and turns their
        // exceptions into error responses.
        app.UseMiddleware<ExceptionHandlingMiddleware>();

        app.UseCors("ClientPermission");
        
        app.MapControllers();
        
        app.UseAuthentication();

        app.UseAuthorization();

        app.SetupData();
        app.MapHub<ChatHub>("/chatHub");
        app.MapHub<ConnectionHub>("/statusHub");
        app.Run();
    }
}
