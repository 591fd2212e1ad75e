/*
 * Guards SignalR hub methods by role. It runs around each hub invocation and lets methods without
 * this attribute through. For marked methods, it validates the JWT from the access_token query
 * value against the JwtSettings configuration section and requires one of the token's role-claim
 * values to appear in Roles. It then stores the user found by the name claim in
 * HttpContext.Items["User"] before the method runs, and any failure throws instead.
 */
using System.Diagnostics.CodeAnalysis;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Text;
using System.Web.Http;
using Jaltevel.WebAPI.Business.Services;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;

namespace Jaltevel.WebAPI.Host.Middlewares;

[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Method)]
public class AuthorizationHubFilter : Attribute, IHubFilter
{
    /// <summary>
    /// Comma-separated role names, split without trimming, so a space after a comma becomes part of
    /// the next name.
    /// </summary>
    public string? Roles;
    public async ValueTask<object?> InvokeMethodAsync(
        HubInvocationContext invocationContext, 
        Func<HubInvocationContext, ValueTask<object?>> next)
    {
        var type = typeof(AuthorizationHubFilter);
        // Finds this attribute on the invoked method by comparing type ids as strings; without it,
        // no token check happens.
        var attributes = Attribute.GetCustomAttributes(invocationContext.HubMethod)
            .Where(k => k.TypeId.ToString() == type.ToString()).ToList();
        if (!attributes.Any()) return await next(invocationContext);
        var roles = Attribute.GetCustomAttribute(invocationContext.HubMethod, attributes[0].GetType());
        if (roles == null) throw new NullReferenceException();
        var arrayOfRoles = ((AuthorizationHubFilter) roles).Roles!.Split(",");
        var context = invocationContext.Context.GetHttpContext();
        if (context == null) throw new NullReferenceException();
        // A missing access_token value makes validation fail, which ends as Forbidden.
        var token = context.Request.Query["access_token"];

        await AttachUserToContext(context, token!, arrayOfRoles);
        return await next(invocationContext);
    }
    
    private static async Task AttachUserToContext(HttpContext context, string token, string[] roles)
    {
        // The catch block reads this flag: failures before a role matches become Forbidden, and
        // later ones, such as the user lookup, become UnauthorizedAccessException.
        var contain = false;
        try
        {
            var authorizationService = context.RequestServices.GetService(typeof(AuthorizationService));
            var configuration = context.RequestServices.GetService(typeof(IConfiguration));
            if (authorizationService == null || configuration == null) throw new NullReferenceException();
            var tokenHandler = new JwtSecurityTokenHandler();
            var jwtSettings = ((IConfiguration) configuration).GetSection("JwtSettings");
            var issuer = jwtSettings["validIssuer"];
            var audience = jwtSettings["validAudience"];
            var key = Encoding.UTF8.GetBytes(jwtSettings["jwtSecret"]);
            // Checks the signature with the configured symmetric key, along with issuer, audience
            // and expiry; any mismatch throws into the catch.
            tokenHandler.ValidateToken(token, new TokenValidationParameters()
            {
                ValidateIssuerSigningKey = true,
                IssuerSigningKey = new SymmetricSecurityKey(key),
                ValidIssuer = issuer,
                ValidAudience = audience,
                ValidateIssuer = true,
                ValidateAudience = true,
                ValidateLifetime = true
            }, out var validatedToken);
            

            var jwtToken = (JwtSecurityToken) validatedToken;
            var userName = jwtToken.Payload["http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name"].ToString();
            var rl = jwtToken.Payload["http://schemas.microsoft.com/ws/2008/06/identity/claims/role"].ToString();
            if (rl == null) throw new Exception();
            // A role claim of "Support" checked against Roles "Admin,Support" matches the second
            // entry.
            var rlArray = rl.Split(",");
            foreach (var t in rlArray)
            {
                if (!roles.Contains(t)) continue;
                contain = true;
                break;
            }
            if (!contain)
            {
                throw new Exception();
            }
            if (userName != null)
                context.Items["User"] =
                    await ((AuthorizationService) authorizationService).GetByUserName(userName);
        }
        catch
        {
            if (!contain)
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden);    
            }
            throw new UnauthorizedAccessException();
        }
    }
}
