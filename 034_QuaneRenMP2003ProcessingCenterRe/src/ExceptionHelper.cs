/*
 * Builds RemoteServiceException objects from a message and, if given, an exception chain. Each
 * exception in that chain is rebuilt as a plain Exception that keeps only its message.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase
{
    public static class ExceptionHelper
    {
        public static RemoteServiceException CreateException(string message, Exception exception)
        {
            return new RemoteServiceException(message, GetException(exception));
        }
        public static RemoteServiceException CreateException(string message)
        {
            return new RemoteServiceException(message);
        }
        /// <summary>
        /// Recurses down InnerException, so a chain A→B becomes Exception(A.Message,
        /// Exception(B.Message)), and the original types, stack traces and data are dropped.
        /// </summary>
        static Exception GetException(Exception exception)
        {
            if (exception.InnerException == null)
            {
                return new Exception(exception.Message);
            }
            return new Exception(exception.Message, GetException(exception.InnerException));
        }
    }
}
