/*
 * Adds nothing to BaseResult beyond the inherited ResultType.
 */
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class CancelPaymentResult : BaseResult
   {
   }
}
