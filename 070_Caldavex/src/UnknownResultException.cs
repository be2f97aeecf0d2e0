/*
 * Exception for a response whose result is not recognized, with an optional wrapped inner
 * exception.
 */
using System;

namespace Caldavex
{
    public class UnknownResultException : Exception
    {
        public UnknownResultException(string message) : base(message)
        {
        }
        public UnknownResultException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
