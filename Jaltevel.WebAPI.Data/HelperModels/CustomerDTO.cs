/*
 * Room membership entry: a customer id and when it entered.
 */
namespace Jaltevel.WebAPI.Data.HelperModels
{
    public class CustomerDTO
    {
        public string CustomerId { get; set; }
        public DateTime DateOfEnteringRoom { get; set; }
    }
}
