using System;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract
{
    /// <summary>
    /// Исключительная ситуация, в момент истечения времени ожидания ответа от сервера.
    /// </summary>
    internal sealed class RemoteServerTimeoutException : Exception
    {
        /// <summary>
        /// Создает новый экземпляр исключения.
        /// </summary>
        public RemoteServerTimeoutException()
            : base(CultureStrings.RemoteServerTimeout)
        {
        }
    }
}
