using System;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.ServerInteract
{
    /// <summary>
    /// Ошибка подключения к удалённому серверу
    /// </summary>
    sealed class RemoteServerTimeoutException : Exception
    {
        /// <summary>
        /// Конструктор 
        /// </summary>
        public RemoteServerTimeoutException()
            : base(CultureStrings.RemoteServerTimeout)
        { }
    }
}
