/*
 * Integration tests for the room endpoints, driven through ProgramFixture, which creates rooms and
 * users and opens HTTP clients signed in with a role and a user name. Each test makes its own Guid
 * ids for support users and customers, so its checks only match the rooms it created.
 */
using System.Net;
using System.Net.Http.Json;
using FluentAssertions;
using Jaltevel.WebAPI.Data.Entities;
using Jaltevel.WebAPI.Data.HelperModels;

namespace Tests;

[TestFixture]
public class RoomControllerTests
{
    [Test]
    public async Task CreateChat_StoresTheRoomAndAnswersItWithItsId()
    {
        var supportId = Guid.NewGuid().ToString();

        var room = await ProgramFixture.CreateRoom(new Room { Name = "Billing", CreatedBy = supportId });

        // A 24-character lowercase hex string is the text form of a MongoDB ObjectId, so the room
        // comes back with the id that the store assigned.
        room.Id.Should().MatchRegex("^[0-9a-f]{24}$");
        (await ProgramFixture.SupportRooms(supportId)).Should().ContainSingle(r => r.Id == room.Id && r.Name == "Billing");
    }

    [Test]
    public async Task GetSupportRooms_ListsOnlyTheRoomsThatSupportCreated()
    {
        var supportId = Guid.NewGuid().ToString();
        var mine = await ProgramFixture.CreateRoom(new Room { Name = "Mine", CreatedBy = supportId });
        // This room has a different random creator and must not be listed; Equal with one id also
        // checks that exactly one room is returned.
        await ProgramFixture.CreateRoom(new Room { Name = "Theirs", CreatedBy = Guid.NewGuid().ToString() });

        var rooms = await ProgramFixture.SupportRooms(supportId);

        rooms.Select(r => r.Id).Should().Equal(mine.Id);
    }

    [Test]
    public async Task GetAllRoomsWithFilteredMessages_KeepsMessagesFromTheCustomersJoinTimeOn()
    {
        var customer = await ProgramFixture.CreateUser();
        var customerId = customer.Id.ToString();
        // Messages sit one second before, exactly at and one second after the join time. The join
        // time is inclusive, so "at" is kept and only "before" is dropped.
        var joined = new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc);
        Message At(string content, int seconds) => new() { Content = content, CreatedAtUtc = joined.AddSeconds(seconds) };
        var room = await ProgramFixture.CreateRoom(new Room
        {
            Name = "Joined",
            Customers = { new CustomerDTO { CustomerId = customerId, DateOfEnteringRoom = joined } },
            Messages = { At("before", -1), At("at", 0), At("after", 1) }
        });
        // The customer has no entry in this room, so even its later message is filtered out and
        // the room comes back with no messages.
        var other = await ProgramFixture.CreateRoom(new Room { Name = "Not joined", Messages = { At("after", 1) } });

        // The client is signed in as this customer, so the same query with another customer's id
        // is expected to be refused with 403 Forbidden.
        var client = ProgramFixture.Client("Customer", customer.UserName);
        var rooms = await client.GetFromJsonAsync<List<Room>>($"/v1/Room/rooms-with-filtered-messages?customerId={customerId}");

        rooms.Single(r => r.Id == room.Id).Messages.Select(m => m.Content).Should().Equal("at", "after");
        rooms.Single(r => r.Id == other.Id).Messages.Should().BeEmpty();
        (await client.GetAsync($"/v1/Room/rooms-with-filtered-messages?customerId={Guid.NewGuid()}"))
            .StatusCode.Should().Be(HttpStatusCode.Forbidden);
    }
}
