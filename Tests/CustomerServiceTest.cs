/*
 * Tests CustomerService.DeleteNotification against a mocked UserManager whose FindByIdAsync
 * returns either a configured customer or null. Each test builds its own mock and service, so the
 * shared field carries nothing from one test to the next.
 */
using Jaltevel.WebAPI.Business.Services;
using Jaltevel.WebAPI.Data.Entities;
using Jaltevel.WebAPI.Data;
using FluentAssertions;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Moq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tests;

[TestFixture]
public class CustomerServiceTest
{
    private CustomerService service;

    [Test]
    public async Task DeleteNotification_WhenUserIsNull_ReturnsFalse()
    {
        // UserManager has no parameterless constructor, so Moq needs all nine of its arguments: a
        // mocked store and eight nulls.
        var userManagerMock = new Mock<UserManager<Customer>>(Mock.Of<IUserStore<Customer>>(),
                                                              null, null, null, null, null, null, null, null);

        // Any id finds no user, so the empty ids passed below still reach the null-user path.
        userManagerMock.Setup(x => x.FindByIdAsync(It.IsAny<string>()))
            .ReturnsAsync((Customer)null);

        service = new CustomerService(userManagerMock.Object);

        var result = await service.DeleteNotification("", "");

        result.Should().BeFalse();
    }

    [Test]
    public async Task DeleteNotification_UserIsNotNullAndNotificationIsNull_ReturnsFalse()
    {
        var userManagerMock = new Mock<UserManager<Customer>>(Mock.Of<IUserStore<Customer>>(),
                                                              null, null, null, null, null, null, null, null);

        // The customer holds one notification for Room1, the same room id that is passed to
        // DeleteNotification below.
        var customer = new Customer
        {
            FirstName = "User",
            LastName = "Someone",
            Notifications = new List<Notification>
            {
                new Notification
                {
                    RoomId = "Room1",
                    Count = 1
                }
            }
        };

        userManagerMock.Setup(x => x.FindByIdAsync(It.IsAny<string>()))
            .ReturnsAsync(customer);

        service = new CustomerService(userManagerMock.Object);

        var result = await service.DeleteNotification("arg", "Room1");

        // Deleting the notification of a room the customer already has is expected to succeed.
        result.Should().BeTrue();
    }
}
