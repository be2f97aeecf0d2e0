/*
 * Base for the service event arguments. The category is fixed at construction, and the internal
 * constructor keeps subclasses inside this assembly.
 */
using System;

namespace QuaneRen.MP2003.MobileDataServer.ServiceEvents
{
    public abstract class ServiceEventArgs : EventArgs
    {
        private MessageType messageType;

        internal ServiceEventArgs(MessageType messageType)
        {
            this.messageType = messageType;
        }

        public MessageType MessageType
        {
            get { return messageType; }
        }
    }
}
