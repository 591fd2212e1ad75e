using Jaltevel.WebAPI.Host.Middlewares;
using Microsoft.AspNetCore.Mvc;

namespace Jaltevel.WebAPI.Host.Extensions;

public static class ModelValidationMiddlewareConfiguration
{
    /// <summary>
    /// Controllers with ModelValidationMiddleware as a filter; the automatic 400 of [ApiController]
    /// is off, so that the filter answers invalid models.
    /// </summary>
    public static void ConfigureValidationMiddleware(WebApplicationBuilder builder)
    {
        builder.Services.AddControllers(options => options.Filters.Add<ModelValidationMiddleware>());
        builder.Services.Configure<ApiBehaviorOptions>(options => options.SuppressModelStateInvalidFilter = true);
    }
}
