/*
 * Exception that passes a message and an inner exception straight to the base Exception.
 */
using System;

namespace AlriLia.Exceptions
{
    internal class PosUdpException : Exception
    {
        internal PosUdpException(string message, Exception ex)
            : base(message, ex)
        {

        }
    }
}
