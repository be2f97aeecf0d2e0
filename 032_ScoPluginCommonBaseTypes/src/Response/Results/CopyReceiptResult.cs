/*
 * Empty result type that carries only the inherited ResultType.
 */
namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class CopyReceiptResult : BaseResult
   {
   }
}
