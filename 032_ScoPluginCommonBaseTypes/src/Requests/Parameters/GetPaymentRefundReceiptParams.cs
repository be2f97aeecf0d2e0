/*
 * Refund counterpart of GetPaymentParams: assistant barcode, payment key and cancel flag, but no
 * AddParam.
 */
using System;

namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class GetPaymentRefundReceiptParams : BaseAssistantParams
   {
      /// <summary>
      /// RequestKey в PaymentParams
      /// </summary>
      public Guid PaymentKey { get; set; }

      public bool IsCancel { get; set; }
   }
}
