/*
 * Holds only the inherited assistant barcode, with no refund-specific fields.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class GetCurrentRefundReceiptParams : BaseAssistantParams
   {

   }
}
