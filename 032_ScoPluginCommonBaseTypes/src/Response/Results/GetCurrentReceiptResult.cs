/*
 * Wraps a full Receipt, with its items, payments and totals, in a result.
 */
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class GetCurrentReceiptResult : BaseResult
   {
      public Receipt Receipt { get; set; }
   }
}
