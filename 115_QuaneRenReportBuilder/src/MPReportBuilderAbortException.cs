/*
 * Declares a message-less exception type, recognizable only by its type.
 */
using System;

namespace QuaneRen.ReportBuilder
{
    class MPReportBuilderAbortException : Exception
    {
        /// <summary>
        /// The only constructor, so no message or inner exception can be attached.
        /// </summary>
        public MPReportBuilderAbortException() : base() { }
    }
}
