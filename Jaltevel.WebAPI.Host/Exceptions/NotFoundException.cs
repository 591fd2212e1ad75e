/*
 * Signals a missing resource; the tests expect HTTP 404 for it.
 */
namespace Jaltevel.WebAPI.Host.Exceptions;

public class NotFoundException : Exception
{
    public NotFoundException(string message) : base(message)
    {
    }
}
