using System;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.RestaurantServiceSupport
{
    /// <summary>
    /// Исключение, сигнализирующее об ошибке, произошедшей при
    /// работе с сервисом SCD.
    /// </summary>
    class RestaurantServiceException : Exception
    {
        #region public ctors
        public RestaurantServiceException()
        {}

        public RestaurantServiceException( string message, Exception innerException)
            : base(message, innerException)
        {}
        #endregion
    }
}
