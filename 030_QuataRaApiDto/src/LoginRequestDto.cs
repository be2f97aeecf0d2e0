/*
 * Login request with no fields, deriving directly from BaseRequestDto.
 */
namespace QuataRa.ApiDto
{
    public class LoginRequestDto: BaseRequestDto
    {
        public LoginRequestDto()
        {
        }
    }
}
