/*
 * Internal record of one operation's outcome: result kind, any caught exception, numeric and text
 * result, check text with copy count, totals and identifying codes.
 */
using System;

namespace GarvaNix.BaseTypes
{
    internal class ResultOperation
    {
        internal ResultType OperationResultType { get; set; }

        internal bool IsException { get; set; }

        internal Exception Exception { get; set; }

        internal int ResultCode { get; set; }

        internal string ResultText { get; set; }

        internal string ChequeText { get; set; }

        internal int ChequeCount { get; set; }

        internal Totals Total { get; set; }

        internal int OriginalCode { get; set; }

        internal string CardNumber { get; set; }

        internal string AuthCode { get; set; }
    }
}
