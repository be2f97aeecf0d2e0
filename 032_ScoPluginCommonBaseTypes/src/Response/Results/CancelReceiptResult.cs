/*
 * Empty result type; the outcome is read from ResultType alone.
 */
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class CancelReceiptResult : BaseResult
   {
   }
}
