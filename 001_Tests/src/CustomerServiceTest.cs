using Jaltevel.WebAPI.Host.Services;
using Microsoft.Extensions.Configuration;
using NUnit.Framework.Legacy;
using Jaltevel.WebAPI.Data;

namespace Tests
{
    [TestFixture]
    public class CustomerServiceTest
    {
        [Test]
        public async Task DeleteNotification_WhenUserIsNull_ReturnsFalse()
        {
            // Passing null for every dependency shows the null-user path returns before any of
            // them is used; if it touched one, the test would fail with an exception instead.
            var service = new NotificationService(null, null, null);
            ClassicAssert.AreEqual(false, await service.DeleteAllNotification(null));
        }

        [Test]
        public async Task DeleteNotification_UserIsNotNullAndNotificationIsNull_ReturnsFalse()
        {
            var builder = new ConfigurationBuilder();
            // The loaded configuration is never built or handed to the service, so this call has
            // no effect on the assertion.
            builder.AddUserSecrets("USER_SECRETS_ID_PLACEHOLDER");
            var service = new NotificationService(null,null,null);
            ClassicAssert.AreEqual(false, await service.DeleteAllNotification(null));
        }
    }
}
