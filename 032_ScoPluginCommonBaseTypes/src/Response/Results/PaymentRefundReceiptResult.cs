/*
 * Returns a Guid under the same PaymetRequestKey name that PaymentResult uses.
 */
using System;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class PaymentRefundReceiptResult : BaseResult
   {
      public Guid PaymetRequestKey { get; set; }
   }
}
