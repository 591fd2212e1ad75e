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

        /// <summary>
        /// Raises the user's unread count for the room by one.
        /// </summary>
        public async Task AddNotification(string userId, string roomId)
        {
            var user = await _userManager.FindByIdAsync(userId);
            if (user == null) return;
            var notification = user.Notifications.FirstOrDefault(n => n.RoomId == roomId);
            if (notification == null) user.Notifications.Add(new Notification { RoomId = roomId, Count = 1 });
            else notification.Count++;
            await _userManager.UpdateAsync(user);
        }
    }
}
