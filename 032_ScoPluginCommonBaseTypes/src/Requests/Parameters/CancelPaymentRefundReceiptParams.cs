/*
 * Holds only the assistant barcode inherited from BaseAssistantParams, with nothing
 * refund-specific.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class CancelPaymentRefundReceiptParams : BaseAssistantParams
   {
   }
}
