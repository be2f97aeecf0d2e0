/*
 * Carries a non-null info text. Unlike the other shown subclasses, it lets the caller choose its
 * MessageType, so one class can report any category.
 */
using System;

namespace QuaneRen.MP2003.MobileDataServer.ServiceEvents
{
    public sealed class SynchronizationServiceEventArgs : ServiceEventArgs
    {
        private string info;

        internal SynchronizationServiceEventArgs(string info, MessageType messageType)
            : base(messageType)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            this.info = info;
        }

        public string Info
        {
            get { return info; }
        }
    }
}
