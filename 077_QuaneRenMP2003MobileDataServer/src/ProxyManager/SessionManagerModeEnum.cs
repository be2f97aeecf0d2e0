namespace QuaneRen.MP2003.MobileDataServer.ProxyManager
{   
    /// <summary>
    /// Defines the working mode of the session
    /// </summary>
    public enum SessionManagerModeEnum
    {
        /// <summary>
        /// SessionManager work in Mobile Data Server mode.
        /// </summary>
        eMobileDataServer = 0,
        /// <summary>
        /// SessionManager work in Mobile Proxy mode.
        /// </summary>
        eMobileProxy = 1,
    }
}
