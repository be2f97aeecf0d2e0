using System;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating
{
    /// <summary>
    /// Ошибка обращения к удалённому узлу управления (службе заявок).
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
