/*
 * Exception type with no message, for a failed connection check.
 */
using System;

namespace AlriLia.Exceptions
{
    internal class CheckConnectionException : Exception
    {
        public CheckConnectionException()
        {
        }
    }
}
