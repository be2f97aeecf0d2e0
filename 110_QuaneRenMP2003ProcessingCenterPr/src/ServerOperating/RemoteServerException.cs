/*
 * Exception for failed calls to the remote processing server, carrying a message and, through the
 * second constructor, the original exception as inner cause.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating
{
    /// <summary>
    /// Ошибка обращения к удалённому серверу обработки.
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
