/*
 * Wraps an error text tagged MessageType.ErrorInfo. The constructor's message becomes the Error
 * property, and a null message is rejected, so Error is never null.
 */
using System;

namespace QuaneRen.MP2003.MobileDataServer.ServiceEvents
{
    public sealed class GeneralErrorEventArgs : ServiceEventArgs
    {
        private string error;

        internal GeneralErrorEventArgs(string message)
            : base(MessageType.ErrorInfo)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            this.error = message;
        }

        public string Error
        {
            get { return error; }
        }
    }
}
