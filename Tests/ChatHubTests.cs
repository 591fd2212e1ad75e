/*
 * Exercises the chat hub end to end over SignalR. Each test starts with a fresh support id, two
 * new users and a room that lists both users as customers. The reader connects with the Customer
 * role and the writer with the Support role. Tests register client handlers before making server
 * calls, then check what the reader receives and what the fixture reads back from the stored rooms
 * and users.
 */
using FluentAssertions;
using Jaltevel.WebAPI.Data.Entities;
using Jaltevel.WebAPI.Data.HelperModels;
using Jaltevel.WebAPI.Host.Hubs;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;

namespace Tests;

[TestFixture]
public class ChatHubTests
{
    /// <summary>
    /// A new id per test, so SupportRooms(_supportId) returns exactly this test's room.
    /// </summary>
    private string _supportId;
    private Room _room;
    private Customer _reader, _writer;
    private HubConnection _readerConnection, _writerConnection;

    [SetUp]
    public async Task TwoMembersConnect()
    {
        _supportId = Guid.NewGuid().ToString();
        (_reader, _writer) = (await ProgramFixture.CreateUser(), await ProgramFixture.CreateUser());
        // Both users are in the room's Customers from the start; the notification tests never call
        // JoinRoom.
        _room = await ProgramFixture.CreateRoom(new Room
        {
            Name = "Chat",
            CreatedBy = _supportId,
            Customers = { new CustomerDTO { CustomerId = _reader.Id.ToString() }, new CustomerDTO { CustomerId = _writer.Id.ToString() } }
        });
        // The token's name claim is the identity the tests expect back as SenderId and Username.
        _readerConnection = await Connect(_reader.UserName, "Customer");
        _writerConnection = await Connect(_writer.UserName, "Support");
    }

    [TearDown]
    public async Task Disconnect()
    {
        // Disposing both connections lets the next SetUp start from new ones.
        await _readerConnection.DisposeAsync();
        await _writerConnection.DisposeAsync();
    }

    /// <summary>
    /// The token travels in the access_token query parameter of the hub URL.
    /// </summary>
    private static Task<HubConnection> Connect(string userName, string role) =>
        ProgramFixture.Connect($"chatHub?access_token={ProgramFixture.Token(userName, role)}");

    /// <summary>
    /// SenderId and Username are left unset; the tests expect them filled in from the writer's
    /// identity.
    /// </summary>
    private Task Send(string content) =>
        _writerConnection.InvokeAsync("SendMessage", new ChatMessage { RoomId = _room.Id, Content = content });

    [Test]
    public async Task JoinRoom_TheConnectionReceivesTheRoomsMessages()
    {
        // Registered before JoinRoom and Send, so the message cannot arrive before a handler
        // exists.
        var received = ProgramFixture.Next<ChatMessage>(_readerConnection, "ReceiveMessage");
        await _readerConnection.InvokeAsync("JoinRoom", _room.Id);

        await Send("hello");

        (await received).Should().BeEquivalentTo(new { Content = "hello", SenderId = _writer.Id.ToString(), Username = _writer.UserName });
    }

    [Test]
    public async Task SendMessage_StoresItAndRaisesTheOtherMembersUnreadCount()
    {
        // Filled from the callback; the second arrival completes the wait.
        var notified = new List<string>();
        var second = new TaskCompletionSource();
        _readerConnection.On<string, string>("ReceiveNotifications", (userId, roomId) =>
        {
            notified.Add($"{userId} {roomId}");
            if (notified.Count == 2) second.SetResult();
        });

        await Send("one");
        await Send("two");
        // Waits at most 30 seconds for both notices.
        await second.Task.WaitAsync(TimeSpan.FromSeconds(30));

        // Two sends should give two notices for the reader and this room, and a stored count of 2:
        // the first adds an entry with Count 1 and the second raises it. The writer, as sender,
        // gets no entry.
        notified.Should().Equal(Enumerable.Repeat($"{_reader.Id} {_room.Id}", 2));
        (await ProgramFixture.SupportRooms(_supportId)).Single().Messages.Should().BeEquivalentTo(new[]
        {
            new { Content = "one", SenderId = _writer.Id.ToString(), Username = _writer.UserName },
            new { Content = "two", SenderId = _writer.Id.ToString(), Username = _writer.UserName }
        });
        (await ProgramFixture.FindUser(_reader.Id)).Notifications.Should().ContainSingle(n => n.RoomId == _room.Id && n.Count == 2);
        (await ProgramFixture.FindUser(_writer.Id)).Notifications.Should().BeEmpty();
    }

    [Test]
    public async Task Typing_ReachesTheOthersInTheRoom()
    {
        var typing = ProgramFixture.Next<TypingMessage>(_readerConnection, "ViewTyping");
        await _readerConnection.InvokeAsync("JoinRoom", _room.Id);
        // Both connections join, because the reader should receive the writer's typing notice in
        // the room.
        await _writerConnection.InvokeAsync("JoinRoom", _room.Id);

        // No Username is sent; the reader should still see the writer's name.
        await _writerConnection.InvokeAsync("Typing", new TypingMessage { RoomId = _room.Id });

        (await typing).Username.Should().Be(_writer.UserName);
    }

    [Test]
    public async Task ReadMessages_ClearsTheCallersUnreadCount()
    {
        // Leaves the reader with one unread entry for the room.
        await Send("unread");

        // True is expected, the result when an unread entry existed and was removed.
        var read = await _readerConnection.InvokeAsync<bool>("ReadMessages", _room.Id);

        read.Should().BeTrue();
        (await ProgramFixture.FindUser(_reader.Id)).Notifications.Should().BeEmpty();
    }

    [Test]
    public async Task LeaveRoom_TakesTheMemberOutOfTheRoom()
    {
        // Afterwards only the writer should remain among the room's customers.
        await _readerConnection.InvokeAsync("LeaveRoom", _room.Id);

        (await ProgramFixture.SupportRooms(_supportId)).Single().Customers.Select(c => c.CustomerId)
            .Should().Equal(_writer.Id.ToString());
    }

    [Test]
    public async Task Calls_WithABadTokenOrAnotherRole_AreRefused()
    {
        // Starting the connection succeeds; the refusal is expected on each hub call, surfacing as
        // a HubException on the client.
        await using var badToken = await ProgramFixture.Connect("chatHub?access_token=not-a-token");
        // A validly signed token whose role is neither Customer nor Support.
        await using var guest = await Connect(_reader.UserName, "Guest");

        await badToken.Invoking(c => c.InvokeAsync("JoinRoom", _room.Id)).Should().ThrowAsync<HubException>();
        await guest.Invoking(c => c.InvokeAsync("JoinRoom", _room.Id)).Should().ThrowAsync<HubException>();
    }

    [Test]
    public async Task AuthorizationHubFilter_OneOfSeveralRolesInTheClaimIsEnough()
    {
        // The role claim holds a comma-separated list; one allowed entry is expected to be enough.
        await using var guestAndSupport = await Connect(_reader.UserName, "Guest,Support");

        await guestAndSupport.Invoking(c => c.InvokeAsync("JoinRoom", _room.Id)).Should().NotThrowAsync();
    }
}
