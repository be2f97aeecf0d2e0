/*
 * Same shape as the phone number response, reporting the code length.
 */
namespace Caldavex.Dto
{
    public class ResetPasswordStartResponse : PhoneNumberResponse
    {
    }
}
