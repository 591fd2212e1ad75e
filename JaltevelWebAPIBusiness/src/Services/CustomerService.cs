using Jaltevel.WebAPI.Data.Entities;
using Microsoft.AspNetCore.Identity;

namespace Jaltevel.WebAPI.Business.Services
{
    public class CustomerService
    {
        private readonly UserManager<Customer> _userManager;

        public CustomerService(UserManager<Customer> userManager)
        {
            _userManager = userManager;
        }

        /// <summary>
        /// Drops the user's unread count for the room; false when the user or the count is missing.
        /// </summary>
        public async Task<bool> DeleteNotification(string userId, string roomId)
        {
            var user = await _userManager.FindByIdAsync(userId);
            var notification = user?.Notifications.FirstOrDefault(n => n.RoomId == roomId);
            if (notification == null) return false;
            user.Notifications.Remove(notification);
            await _userManager.UpdateAsync(user);
            return true;
        }
    }
}
