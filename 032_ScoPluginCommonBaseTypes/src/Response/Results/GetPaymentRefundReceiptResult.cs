/*
 * Refund payment status: the inherited ResultType plus a text message, without the QR code that
 * GetPaymentResult has.
 */
namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class GetPaymentRefundReceiptResult : BaseResult
   {
      public string Message { get; set; }
   }
}
