/*
 * Looks up Identity customers by user name through the scoped UserManager; an unknown name yields
 * null.
 */
using Jaltevel.WebAPI.Data.Entities;
using Microsoft.AspNetCore.Identity;

namespace Jaltevel.WebAPI.Business.Services
{
    public class AuthorizationService
    {
        private readonly UserManager<Customer> _userManager;

        public AuthorizationService(UserManager<Customer> userManager)
        {
            _userManager = userManager;
        }

        public Task<Customer> GetByUserName(string userName) => _userManager.FindByNameAsync(userName);
    }
}
