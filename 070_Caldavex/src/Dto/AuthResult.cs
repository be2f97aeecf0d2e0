namespace Caldavex.Dto
{
    /// <summary>
    /// The "authResult" part of a registration reply; the till reads nothing of it.
    /// </summary>
    public class AuthResult
    {
    }
}
