/*
 * Sends only the assistant barcode inherited from BaseAssistantParams.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class TestReceiptParams : BaseAssistantParams
   {
       
   }
}
