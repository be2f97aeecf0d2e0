/*
 * Empty common base for the request DTOs; it carries no fields itself.
 */
namespace QuataRa.ApiDto
{
    public class BaseRequestDto
    {
        public BaseRequestDto()
        {
        }
    }
}
