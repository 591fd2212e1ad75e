/*
 * Holds two MongoDB settings whose property names also serve as configuration keys.
 */
namespace Jaltevel.WebAPI.Data
{
    public class WebApiDatabaseSettings
    {
        public string ConnectionString { get; set; }
        public string DatabaseName { get; set; }
    }
}
