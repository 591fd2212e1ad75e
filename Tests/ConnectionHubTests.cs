/*
 * Checks that already connected clients on the status hub hear the userId of a client that
 * connects and later disconnects.
 */
using FluentAssertions;

namespace Tests;

[TestFixture]
public class ConnectionHubTests
{
    [Test]
    public async Task OtherClients_HearWhoConnectsAndWhoLeaves()
    {
        await using var first = await ProgramFixture.Connect("statusHub?userId=first");
        // Both handlers exist before the second client connects, so neither notice can be missed.
        var connected = ProgramFixture.Next<string>(first, "UserConnected");
        var disconnected = ProgramFixture.Next<string>(first, "UserDisconnected");

        var second = await ProgramFixture.Connect("statusHub?userId=second");
        (await connected).Should().Be("second");
        await second.DisposeAsync();

        (await disconnected).Should().Be("second");
    }
}
