using System;


namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   /// <summary>
   /// PaymetRequestKey is then sent as GetPaymentParams.PaymentKey to poll the outcome.
   /// </summary>
   public class PaymentResult : BaseResult
   {

      /// <summary>
      /// RequestKey от GetPayment
      /// </summary>
      public Guid PaymetRequestKey { get; set; }
   }
}
