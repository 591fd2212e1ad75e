/*
 * All registrations run once at startup. The JWT options are configured lazily: the "JwtSettings"
 * section is read when the bearer handler first needs its options, not when ConfigureServices
 * runs.
 */
using System.Text;
using Jaltevel.WebAPI.Host.Middlewares;
using MediatR;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.SignalR;
using Microsoft.IdentityModel.Tokens;

namespace Jaltevel.WebAPI.Host.Extensions;

public static class ApiConfiguration
{
    /// <summary>
    /// MediatR, AutoMapper, API versioning, SignalR behind AuthorizationHubFilter, CORS and JWT bearer.
    /// </summary>
    public static void ConfigureServices(IServiceCollection services)
    {
        // Scans the assembly holding ApiConfiguration, which is how handlers such as
        // GetSendersForSpecificRequestRoomHandler are found.
        services.AddMediatR(typeof(ApiConfiguration));
        // Same scan for profiles, which picks up RequestMappingProfile.
        services.AddAutoMapper(typeof(ApiConfiguration));
        services.AddApiVersioning();
        // A filter added in the global SignalR options runs around every hub method call on every
        // hub.
        services.AddSignalR(options => options.AddFilter<AuthorizationHubFilter>());
        // The policy has effect only where the pipeline applies it by the name "ClientPermission".
        services.AddCors(options => options.AddPolicy("ClientPermission",
            policy => policy.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod()));
        services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer();
        // Tokens are checked with the same "JwtSettings" that AuthorizationHubFilter reads.
        services.AddOptions<JwtBearerOptions>(JwtBearerDefaults.AuthenticationScheme)
            .Configure<IConfiguration>((options, configuration) =>
            {
                var jwtSettings = configuration.GetSection("JwtSettings");
                // ProgramFixture.Token signs test tokens with these same three settings, so they
                // must stay in step.
                options.TokenValidationParameters = new TokenValidationParameters
                {
                    ValidIssuer = jwtSettings["validIssuer"],
                    ValidAudience = jwtSettings["validAudience"],
                    IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(jwtSettings["jwtSecret"]!))
                };
            });
    }
}
