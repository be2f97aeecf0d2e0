/*
 * Common base type for every request body in this namespace.
 */
namespace Caldavex.Dto
{
    public abstract class BaseRequest
    {
    }
}
