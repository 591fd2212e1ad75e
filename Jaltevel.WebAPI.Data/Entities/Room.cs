/*
 * Room document that embeds its member entries and its messages; IsOneToOne defaults to false and
 * CreatedBy holds an identifier.
 */
using Jaltevel.WebAPI.Data.HelperModels;

namespace Jaltevel.WebAPI.Data.Entities
{
    public class Room : BaseMongo
    {
        public string Name { get; set; }
        public List<CustomerDTO> Customers { get; set; } = new List<CustomerDTO>();
        public List<Message> Messages { get; set; } = new List<Message>();
        public bool IsOneToOne { get; set; } = false;
        public string CreatedBy { get; set; }
    }
}
