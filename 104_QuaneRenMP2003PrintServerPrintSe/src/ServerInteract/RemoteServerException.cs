using System;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.ServerInteract
{
    /// <summary>
    /// Ошибка обращения к серверу печати.
    /// </summary>
    internal class RemoteServerException : Exception
    {
        public RemoteServerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
