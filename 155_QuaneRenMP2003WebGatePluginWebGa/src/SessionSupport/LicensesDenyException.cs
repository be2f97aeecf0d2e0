using System;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SessionSupport
{
    /// <summary>
    /// Исключение, сигнализирующее о том, что
    /// лицензия не позволяет подключаться к
    /// системе напрямую.
    /// </summary>
    class LicensesDenyException : 
        Exception
    {
        #region Public ctor

        public LicensesDenyException() 
        { }
        #endregion
    }
}
