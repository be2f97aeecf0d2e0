/*
 * Carries only the inherited ResultType and declares no fields of its own.
 */
namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class VoidReceiptResult : BaseResult
   {
   }
}
