/*
 * Carries a message about one connection, tagged MessageType.ConnectionInfo. Only this assembly
 * can create it or change its Error flag, which starts false.
 */
using System;

using QuaneRen.MP2003.MobileDataServer.Settings.Connections;

namespace QuaneRen.MP2003.MobileDataServer.ServiceEvents
{
    public sealed class ConnectionServiceEventArgs : ServiceEventArgs
    {
        private BaseConnectionSettings connection;
        private string message;
        private bool error;

        internal ConnectionServiceEventArgs(BaseConnectionSettings connection, string message)
            : base(MessageType.ConnectionInfo)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            // A null connection raises ArgumentOutOfRangeException, so a handler that catches
            // ArgumentNullException alone does not catch this case.
            if (connection == null)
                throw new ArgumentOutOfRangeException("connection");

            this.message = message;
            this.connection = connection;
        }

        public BaseConnectionSettings Connection
        {
            get { return connection; }
        }

        public string Message
        {
            get { return message; }
        }

        public bool Error
        {
            get { return error; }
            internal set 
            {
                // Assigning the current value returns early and changes nothing.
                if (error == value)
                    return;

                error = value;
            }
        }
    }
}
