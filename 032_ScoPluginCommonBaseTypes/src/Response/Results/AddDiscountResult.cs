/*
 * A result holding only the inherited ResultType status.
 */
namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class AddDiscountResult : BaseResult
   {
   }
}
