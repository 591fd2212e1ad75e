/*
 * Stops actions whose model state is invalid before they run, answering 400 with each failing
 * field's first error message joined into one ErrorDetails message.
 */
using Jaltevel.WebAPI.Host.Exceptions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Jaltevel.WebAPI.Host.Middlewares;

public class ModelValidationMiddleware : IActionFilter
{
    public void OnActionExecuted(ActionExecutedContext context)
    {
    }

    public void OnActionExecuting(ActionExecutingContext context)
    {
        if (context.ModelState.IsValid) return;
        var result = context.ModelState
            .Where(x => x.Value is {Errors.Count: > 0})
            .Select(x => new {Key = x.Key, Value = x.Value!.Errors.Select(e => e.ErrorMessage).First()}).ToList();

        // Fields with errors "Name is required" and "Age out of range" give "Name is required. Age
        // out of range. ", trailing space included.
        var msg = "";
        result.ForEach(n => {
            msg += n.Value + ". ";
        });
        
        var responseObj = new ErrorDetails()
        {
            StatusCode = StatusCodes.Status400BadRequest,
            Message = msg
        };

        context.Result = new BadRequestObjectResult(responseObj);
    }
}
