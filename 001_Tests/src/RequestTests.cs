using Jaltevel.WebAPI.Host.Controllers;
using Jaltevel.WebAPI.Host.Filters;
using Jaltevel.WebAPI.Data.Enums;
using Jaltevel.WebAPI.Host.Exceptions;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Jaltevel.WebAPI.Host.Mediator.Request.Commands;
using NUnit.Framework.Legacy;

namespace Tests;

[TestFixture]
public class RequestTests
{
  [SetUp]
  public void Setup()
  {}

  [Test]
  public async Task CreateRequest_ObjectIsNull_ThrowsBadHttpRequestException()
  {
    // Set before the controller is built; the flag is static, so it stays set for every later test
    // in the run.
    InstanceCreationFilter.itIsTest = true;
    // A null delegate means an empty title and content must be rejected before the delegate is
    // called; otherwise the test would fault on null instead of throwing the expected exception.
    var controller = new TrackRequestController(null!);
    var command = new CreateRequestCommand(){ Audience = Audiences.ALL, CompletionTime = TimeSpan.FromHours(1), Content = "", Title = "", Type = Types.DEBUG, UserId = Guid.Empty};
    var exception = Assert.ThrowsAsync<BadHttpRequestException>(() => controller.CreateRequest(command));
    // The exact Russian message text is asserted, so any change to the controller's wording breaks
    // this test.
    ClassicAssert.AreEqual("Не удалось создать происшествие", exception!.Message);
  }

  [Test]
  public async Task CreateRequest_ObjectIsNotNull_ReturnsObject()
  {
        
        InstanceCreationFilter.itIsTest = true;

        var request = new Jaltevel.WebAPI.Data.Entities.Request
        {
            ID = 1,
            Status = Statuses.CANCELED,
            Type = Types.DEBUG,
            Audience = Audiences.SECURITY,
            Title = "TTTTTTTTTT",
            Content = "fdfdfdfd",
            CompletionTime = TimeSpan.FromHours(10),
            UserId = Guid.Empty,
        };
        // The stub ignores the command and always returns the prepared entity, so the test checks
        // only that the controller passes the delegate's result through unchanged.
        var controller = new TrackRequestController((request1, cancellationToken) =>
        {
            return Task.FromResult(request);
        });
       var result = await controller.CreateRequest(new CreateRequestCommand()
        {
            Audience = Audiences.SECURITY,
            CompletionTime = TimeSpan.FromHours(10),
            Content = "fdfdfdfd",
            Title = "TTTTTTTTTT",
            Type = Types.DEBUG,
            UserId = Guid.Empty
        });
       // AreEqual compares with Equals, which here means the same instance unless Request
       // overrides it.
       ClassicAssert.AreEqual(request, result);
  }
}
