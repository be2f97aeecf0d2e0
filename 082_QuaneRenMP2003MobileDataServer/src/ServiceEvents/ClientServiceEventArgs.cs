/*
 * Carries a client-related message tagged MessageType.ClientInfo. The public constructor rejects a
 * null message but accepts a null client id. Error starts false, and any caller can set it
 * afterwards.
 */
using System;

namespace QuaneRen.MP2003.MobileDataServer.ServiceEvents
{
    public sealed class ClientServiceEventArgs : ServiceEventArgs
    {
        private string clientId;
        private bool error;
        private string message;

        public ClientServiceEventArgs( string clientId ,string message)
            : base(MessageType.ClientInfo)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            this.clientId = clientId;
            this.message = message;
        }

        public string ClientId
        {
            get { return clientId; }
        }

        public bool Error
        {
            get { return error; }
            set { error = value; }
        }

        public string Message
        {
            get { return message; }
        }
    }
}
