/*
 * Payment status holding a message, a QR code string and an optional response-side key and name
 * AddParam.
 */
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class GetPaymentResult : BaseResult
   {
      public string Message { get; set; }

      public string QrCode { get; set; }

      public AddParam AddParameter { get; set; }
   }
}
