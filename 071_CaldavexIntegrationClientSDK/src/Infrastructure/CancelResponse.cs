namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    /// <summary>
    /// Ответ на запрос о системного этапа операции.
    /// </summary>
    public class CancelResponse : MessageResponse
    {
    }
}
