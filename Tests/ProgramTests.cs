/*
 * Checks program-wide behaviour: role seeding at start, the exception middleware's status and JSON
 * body, the validation answer for an invalid join request, and the difference between a missing
 * token and a wrong role.
 */
using System.Net;
using System.Net.Http.Json;
using FluentAssertions;
using Jaltevel.WebAPI.Data.Entities;
using Jaltevel.WebAPI.Host.Exceptions;
using Jaltevel.WebAPI.Host.Middlewares;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;

namespace Tests;

[TestFixture]
public class ProgramTests
{
    [Test]
    public async Task Start_CreatesTheCustomerAndSupportRoles()
    {
        // RoleManager is scoped, so it is resolved from a created scope.
        using var scope = ProgramFixture.Factory.Services.CreateScope();
        var roleManager = scope.ServiceProvider.GetRequiredService<RoleManager<Roles>>();

        (await roleManager.RoleExistsAsync("Customer")).Should().BeTrue();
        (await roleManager.RoleExistsAsync("Support")).Should().BeTrue();
    }

    /// <summary>
    /// NotFoundException should give 404, BadHttpRequestException 400, and any other exception 500.
    /// </summary>
    [TestCase(typeof(NotFoundException), 404)]
    [TestCase(typeof(BadHttpRequestException), 400)]
    [TestCase(typeof(UnauthorizedAccessException), 500)]
    public async Task ExceptionHandlingMiddleware_WritesErrorDetailsWithTheExceptionsStatus(Type exceptionType, int status)
    {
        // Each listed type has a constructor taking a message string.
        var exception = (Exception)Activator.CreateInstance(exceptionType, "went wrong");
        // The next delegate throws at once, so the middleware's catch path runs without a server.
        var middleware = new ExceptionHandlingMiddleware(_ => throw exception, NullLogger<ExceptionHandlingMiddleware>.Instance);
        // DefaultHttpContext discards writes to its default body, so a MemoryStream is set to read
        // the output back.
        var context = new DefaultHttpContext { Response = { Body = new MemoryStream() } };

        await middleware.InvokeAsync(context);

        context.Response.StatusCode.Should().Be(status);
        // The stream is rewound so the reader starts at the written body.
        context.Response.Body.Position = 0;
        // The names are camelCase, the shape that ErrorDetails.ToString produces with web
        // defaults.
        new StreamReader(context.Response.Body).ReadToEnd().Should().Be($"{{\"statusCode\":{status},\"message\":\"went wrong\"}}");
    }

    [Test]
    public async Task InvalidJoinRequest_AnswersBadRequestWithTheMessagesJoined()
    {
        // Only a title is sent, so both required ids fail validation.
        var response = await ProgramFixture.Client("Customer").PostAsJsonAsync("/v1/Request", new { title = "no ids" });

        // The expected message keeps each validation message's own period and appends ". ", which
        // gives ".." between entries and a trailing space.
        response.StatusCode.Should().Be(HttpStatusCode.BadRequest);
        (await response.Content.ReadFromJsonAsync<ErrorDetails>()).Message.Should()
            .Be("The RoomId field is required.. The SenderId field is required.. ");
    }

    [Test]
    public async Task Callers_WithoutATokenOrWithAnotherRole_AreRefused()
    {
        var anonymous = await ProgramFixture.Factory.CreateClient().GetAsync("/v1/Request");
        var customer = await ProgramFixture.Client("Customer").GetAsync("/v1/Request");

        // A missing token should give 401, and a valid Customer token on a Support-only action
        // 403.
        anonymous.StatusCode.Should().Be(HttpStatusCode.Unauthorized);
        customer.StatusCode.Should().Be(HttpStatusCode.Forbidden);
    }
}
