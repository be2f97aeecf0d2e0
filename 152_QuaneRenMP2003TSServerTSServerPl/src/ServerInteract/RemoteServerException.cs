using System;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract
{
    /// <summary>
    /// Ошибка обращения к удалённому узлу управления (серверу терминальных устройств).
    /// </summary>
    internal class RemoteServerException : Exception
    {
        public RemoteServerException(string message)
            : base(message)
        {
        }

        public RemoteServerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
