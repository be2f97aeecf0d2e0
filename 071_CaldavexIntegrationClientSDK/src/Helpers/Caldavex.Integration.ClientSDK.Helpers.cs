namespace Caldavex.Integration.ClientSDK.Helpers {
    /// <summary>
    /// Указывает протоколы безопасности, поддерживаемые ServicePointManager.
    /// </summary>
    /// <filterpriority>2</filterpriority>
    public enum ExtendedSecurityProtocolType {
        /// <summary>
        /// The values match the System.Net.SecurityProtocolType bit flags, so they can be cast
        /// across and combined with a bitwise OR.
        /// </summary>
        Default = 0,
        
        Ssl3 = 48,
        
        Tls = 192,
        
        Tls11 = 768,
        
        /// <summary>
        /// 3072 is defined here even though older framework targets have no named member for it.
        /// </summary>
        Tls12 = 3072,
    }
}
