/*
 * Internal log event types, each pinned to a fixed value from 0 to 4.
 */
namespace Caldavex.Integration.ClientSDK.Logger {
    
    
    /// <summary>
    /// Тип события журнала.
    /// </summary>
    internal enum EventType {
        Debug = 0,
        
        Fatal = 1,
        
        Warning = 2,
        
        Error = 3,
        
        Info = 4,
    }
}
