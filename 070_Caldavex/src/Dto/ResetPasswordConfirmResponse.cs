/*
 * Same shape as the phone confirmation response, including the "confirmCode" mapping.
 */
namespace Caldavex.Dto
{
    public class ResetPasswordConfirmResponse : PhoneNumberConfirmResponse
    {
    }
}
