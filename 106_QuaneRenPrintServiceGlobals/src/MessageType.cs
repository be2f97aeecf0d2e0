/*
 * Enumerates two message kinds, ERROR and INFO.
 */
namespace QuaneRen.PrintService.Globals
{
    public enum MessageType
    {
        ERROR,
        INFO,
    }
}
