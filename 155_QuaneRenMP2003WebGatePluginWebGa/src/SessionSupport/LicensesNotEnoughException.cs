using System;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SessionSupport
{
    /// <summary>
    /// Исключение, сигнализирующее о недостаточности
    /// лицензий для подключения к системе.
    /// </summary>
    class LicensesNotEnoughException :
        Exception
    {
        #region Public ctor
        public LicensesNotEnoughException()
        { }
        #endregion
    }
}
