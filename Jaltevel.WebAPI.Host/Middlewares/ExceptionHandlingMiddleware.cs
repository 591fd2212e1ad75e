/*
 * Catches any exception thrown further down the request pipeline and turns it into an error
 * response. It picks a status code from the exception type, logs the message and writes an
 * ErrorDetails body carrying that code and message.
 */
using System.Security.Authentication;
using Jaltevel.WebAPI.Host.Exceptions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;

namespace Jaltevel.WebAPI.Host.Middlewares;

public class ExceptionHandlingMiddleware
{
    private readonly RequestDelegate _next;
    private readonly ILogger<ExceptionHandlingMiddleware> _logger;

    public ExceptionHandlingMiddleware(RequestDelegate next, ILogger<ExceptionHandlingMiddleware> logger)
    {
        _next = next;
        _logger = logger;
    }

    public async Task InvokeAsync(HttpContext httpContext)
    {
        try
        {
            // Exceptions from any later middleware, controller or handler surface here.
            await _next(httpContext);
        }
        catch (Exception ex)
        {
            await HandleExceptionAsync(httpContext, ex);
        }
    }

    private async Task HandleExceptionAsync(HttpContext context, Exception ex)
    {
        context.Response.ContentType = "application/json";
        // Only NotFoundException and KeyNotFoundException give 404, and only
        // BadHttpRequestException gives 400. Every other listed type shares the 500 of the default
        // arm, so removing those arms would change no result.
        context.Response.StatusCode = ex switch
        {
            NotFoundException => StatusCodes.Status404NotFound,
            KeyNotFoundException => StatusCodes.Status404NotFound,
            BadHttpRequestException => StatusCodes.Status400BadRequest,
            SecurityTokenValidationException => StatusCodes.Status500InternalServerError,
            AuthenticationException => StatusCodes.Status500InternalServerError,
            UnauthorizedAccessException => StatusCodes.Status500InternalServerError,
            ArgumentNullException => StatusCodes.Status500InternalServerError,
            _ => StatusCodes.Status500InternalServerError,
        };
        _logger.LogError(ex.Message);
        await context.Response.WriteAsync(new ErrorDetails
        {
            StatusCode = context.Response.StatusCode,
            Message = ex.Message,
        }.ToString());
    }
}
