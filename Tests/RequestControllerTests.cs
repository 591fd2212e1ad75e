/*
 * Drives the join-request endpoints over HTTP: customers create requests through SendRequest, and
 * a Support client reads and accepts them. The database is shared by all tests and never cleared.
 * Where exact results matter, tests use fresh ids from ObjectId.GenerateNewId or Guid. Elsewhere
 * they assert with Contain-style checks, because requests from earlier tests may remain.
 */
using System.Net;
using System.Net.Http.Json;
using FluentAssertions;
using Jaltevel.WebAPI.Data.Entities;
using Jaltevel.WebAPI.Host.DTOs.Customer;
using Jaltevel.WebAPI.Host.DTOs.Request;
using Jaltevel.WebAPI.Host.Exceptions;
using MongoDB.Bson;

namespace Tests;

[TestFixture]
public class RequestControllerTests
{
    /// <summary>
    /// One Support client per fixture instance, built from the fixture's factory.
    /// </summary>
    private readonly HttpClient _support = ProgramFixture.Client("Support");

    /// <summary>
    /// SenderUsername is derived from senderId, so c1 gives name-c1; the response body is the
    /// stored request with its Id.
    /// </summary>
    private static async Task<Request> SendRequest(string senderId, string roomId)
    {
        var response = await ProgramFixture.Client("Customer").PostAsJsonAsync("/v1/Request",
            new RequestCreateDTO { SenderId = senderId, SenderUsername = "name-" + senderId, RoomId = roomId });
        return await response.Content.ReadFromJsonAsync<Request>();
    }

    /// <summary>
    /// The anonymous object serializes as roomId and customerId, the names
    /// AcceptCustomerRequestCommand's constructor takes.
    /// </summary>
    private Task<HttpResponseMessage> Accept(string roomId, string customerId) =>
        _support.PostAsJsonAsync("/v1/Request/accept", new { roomId, customerId });

    [Test]
    public async Task CreateRequest_StoresTheJoinRequestAndAnswersIt()
    {
        // r1 is not an existing room; the test expects the request to be stored anyway.
        var request = await SendRequest("c1", "r1");

        var stored = await _support.GetFromJsonAsync<Request>($"/v1/Request/{request.Id}");

        stored.Should().BeEquivalentTo(new { request.Id, SenderId = "c1", SenderUsername = "name-c1", RoomId = "r1" });
    }

    [Test]
    public async Task GetAllRequests_ListsEveryStoredRequest()
    {
        var first = await SendRequest("c1", "r2");
        var second = await SendRequest("c2", "r2");

        var all = await _support.GetFromJsonAsync<List<Request>>("/v1/Request");

        // Contain rather than Equal, because requests from other tests stay in the database.
        all.Select(r => r.Id).Should().Contain(new[] { first.Id, second.Id });
    }

    [Test]
    public async Task GetRequest_UnknownId_AnswersNotFoundWithErrorDetails()
    {
        // A fresh, well-formed ObjectId that no stored request has.
        var response = await _support.GetAsync($"/v1/Request/{ObjectId.GenerateNewId()}");

        response.StatusCode.Should().Be(HttpStatusCode.NotFound);
        (await response.Content.ReadFromJsonAsync<ErrorDetails>()).Should()
            .BeEquivalentTo(new ErrorDetails { StatusCode = 404, Message = "Request not found" });
    }

    [Test]
    public async Task GetRoomsForWhichRequestExist_ListsEachRequestedRoomOnce()
    {
        // One room gets two requests and the other gets none.
        var requested = await ProgramFixture.CreateRoom(new Room { Name = "Requested" });
        var quiet = await ProgramFixture.CreateRoom(new Room { Name = "Quiet" });
        await SendRequest("c1", requested.Id);
        await SendRequest("c2", requested.Id);

        var rooms = await _support.GetFromJsonAsync<List<RequestRoomReadDTO>>("/v1/Request/rooms");

        // A room with two requests must be listed once, with its name; a room without requests
        // must be absent.
        rooms.Should().ContainSingle(r => r.Id == requested.Id && r.Name == "Requested");
        rooms.Should().NotContain(r => r.Id == quiet.Id);
    }

    [Test]
    public async Task GetSenders_ListsTheSendersOfThatRoomOnly()
    {
        // A fresh room id keeps requests stored by other tests out of the result.
        var roomId = ObjectId.GenerateNewId().ToString();
        await SendRequest("c1", roomId);
        await SendRequest("c2", roomId);
        // c3's request targets another room and must be filtered out.
        await SendRequest("c3", ObjectId.GenerateNewId().ToString());

        var senders = await _support.GetFromJsonAsync<List<CustomerRequestRoomReadDTO>>($"/v1/Request/senders?roomId={roomId}");

        senders.Select(s => s.SenderId).Should().BeEquivalentTo("c1", "c2");
    }

    [Test]
    public async Task AcceptCustomerRequest_JoinsTheCustomerAndRemovesTheRequest()
    {
        // A fresh creator id lets SupportRooms return only this room.
        var supportId = Guid.NewGuid().ToString();
        var room = await ProgramFixture.CreateRoom(new Room { Name = "Billing", CreatedBy = supportId });
        var request = await SendRequest("c1", room.Id);

        // The accept call should return the request's id and add the customer with an entry time
        // from the last minute. The request itself should be gone afterwards.
        var response = await Accept(room.Id, "c1");

        (await response.Content.ReadAsStringAsync()).Should().Be(request.Id);
        (await ProgramFixture.SupportRooms(supportId)).Single().Customers.Should().ContainSingle(c =>
            c.CustomerId == "c1" && c.DateOfEnteringRoom > DateTime.UtcNow.AddMinutes(-1));
        (await _support.GetAsync($"/v1/Request/{request.Id}")).StatusCode.Should().Be(HttpStatusCode.NotFound);
    }

    [Test]
    public async Task AcceptCustomerRequest_UnknownRoomOrRequest_AnswersNotFoundAndLeavesTheRoom()
    {
        var supportId = Guid.NewGuid().ToString();
        var room = await ProgramFixture.CreateRoom(new Room { Name = "Billing", CreatedBy = supportId });
        var request = await SendRequest("c1", room.Id);

        // Unknown room, with a sender who did send a request.
        var unknownRoom = await Accept(ObjectId.GenerateNewId().ToString(), "c1");
        // Known room, but c2 sent no request for it.
        var unknownRequest = await Accept(room.Id, "c2");

        // Both calls must fail with 404 and change nothing: the room keeps no customers and the
        // request stays readable.
        unknownRoom.StatusCode.Should().Be(HttpStatusCode.NotFound);
        unknownRequest.StatusCode.Should().Be(HttpStatusCode.NotFound);
        (await ProgramFixture.SupportRooms(supportId)).Single().Customers.Should().BeEmpty();
        (await _support.GetAsync($"/v1/Request/{request.Id}")).StatusCode.Should().Be(HttpStatusCode.OK);
    }
}
