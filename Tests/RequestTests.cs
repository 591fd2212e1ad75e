/*
 * Tests CreateRequestHandler with a real AutoMapper configuration built from RequestMappingProfile
 * and a mocked IRequestRepository. A null DTO must throw BadHttpRequestException. A filled DTO
 * must lead to exactly one CreateAsync call with a Request and must give a non-null result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Jaltevel.WebAPI.Business.Interfaces;
using Jaltevel.WebAPI.Data.Entities;
using Jaltevel.WebAPI.Host.DTOs.Request;
using Microsoft.AspNetCore.Http;
using Jaltevel.WebAPI.Host.Mediator.Request.Commands;
using Jaltevel.WebAPI.Host.Mediator.Request.Handlers;
using Jaltevel.WebAPI.Host.Mapper;
using Moq;
using NUnit.Framework;

namespace Tests;

[TestFixture]
public class RequestTests
{
    private Mock<IRequestRepository> _requestRepositoryMock;

    private CreateRequestHandler _handler;

    private IMapper _mapper;

    /// <summary>
    /// Runs before every test, so each test gets a new handler and a fresh repository mock, whose
    /// recorded calls the Verify below counts.
    /// </summary>
    [SetUp]
    public void Setup()
    {
        _requestRepositoryMock = new Mock<IRequestRepository>();

        var myProfile = new RequestMappingProfile();
        var configuration = new MapperConfiguration(cfg => cfg.AddProfile(myProfile));

        _mapper = new Mapper(configuration);
        _handler = new CreateRequestHandler(_mapper, _requestRepositoryMock.Object);
    }

    [Test]
    public async Task CreateRequest_ObjectIsNull_ThrowsBadHttpRequestException()
    {
        var command = new CreateRequestCommand(null);

        // The lambda is async, so NUnit awaits it and catches the exception thrown inside the
        // task.
        Assert.That(async () => await _handler.Handle(command, CancellationToken.None), 
            Throws.Exception.TypeOf<BadHttpRequestException>());
    }

    [Test]
    public async Task CreateRequest_ObjectIsNotNull_ReturnsObject()
    {
        var requestDto = new RequestCreateDTO {  Title = "Test Task" };
        var command = new CreateRequestCommand(requestDto);

        // CreateAsync returns an already completed task, so awaiting it finishes at once.
        _requestRepositoryMock.Setup(x => x.CreateAsync(It.IsAny<Request>()))
            .Returns(Task.CompletedTask);

        var result = await _handler.Handle(command, CancellationToken.None);

        _requestRepositoryMock.Verify(x => x.CreateAsync(It.IsAny<Request>()), Times.Once);

        Assert.That(result, Is.Not.Null, "Object is null!");
    }
}
