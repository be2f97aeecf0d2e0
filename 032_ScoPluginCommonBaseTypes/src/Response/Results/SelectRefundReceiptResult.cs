/*
 * Adds nothing to BaseResult; the outcome is read from ResultType.
 */
namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class SelectRefundReceiptResult : BaseResult
   {
   }
}
