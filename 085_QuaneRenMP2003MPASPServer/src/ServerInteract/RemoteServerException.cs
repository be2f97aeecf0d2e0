/*
 * Exception type that carries a message together with the underlying cause; its only constructor
 * requires both.
 */
using System;

namespace QuaneRen.MP2003.MPASPServer.ServerInteract
{
    /// <summary>
    /// Ошибка обращения к веб-серверу.
    /// </summary>
    internal class RemoteServerException : Exception
    {
        public RemoteServerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
