namespace Caldavex.Integration.ClientSDK.OfflineMode {
    
    
    /// <summary>
    /// How an operation behaves when the platform cannot be reached. Default has the value 0, so a
    /// field that is never set comes out as Default.
    /// </summary>
    public enum OfflinePolicy {
        
        /// <summary>
        /// По умолчанию.
        /// </summary>
        Default = 0,
        
        /// <summary>
        /// Принудительно выполнить оперцию на платформе. При возникновении отказа платформы не выполнять операцию локальными средствами.
        /// </summary>
        ForceOnline = 1,
        
        /// <summary>
        /// Попытаться выполнить расчет на платформе. При отказе платформы выполнить расчеты локально.
        /// </summary>
        CalculateOnline = 2,
    }
    
    /// <summary>
    /// Состояние выполнения.
    /// </summary>
    internal enum State {
        /// <summary>
        /// Success is 0, so a State that is never set reads as Success.
        /// </summary>
        Success = 0,
        
        Failed = 1,
    }
}
